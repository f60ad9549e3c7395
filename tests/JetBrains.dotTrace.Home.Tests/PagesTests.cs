/*
 * Drives the Settings, Tutorials and About pages and the Go to Action shortcut through a headless
 * TestHome with real key presses, clicks and rendering. Results are read back from view models or
 * visual trees, so both the bindings and the key handling are exercised. The tutorials test puts a
 * fake xdg-open first on PATH, so a link's address can be read from a file rather than opening a
 * browser.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using JetBrains.dotTrace.Home.GUI.Avalonia;
using JetBrains.dotTrace.Home.GUI.Avalonia.Resources;
using JetBrains.dotTrace.Home.Presentation.ContentMenu;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using Xunit;

namespace JetBrains.dotTrace.Home.Tests;

public class PagesTests
{
  [AvaloniaFact]
  public void SettingsShowTheirLabelsToggleTheCheckboxAndRecordTheLeaderKey()
  {
    using var home = new TestHome();
    var view = home.Open<DotTraceSettingsVm>();
    // Labels are gathered from the whole visual subtree, and Contains is used, so their order and
    // any extra labels do not matter.
    var labels = view.GetVisualDescendants().OfType<Label>().Select(e => e.Content).ToList();
    Assert.Contains("Url Feature Group", labels);
    Assert.Contains("Leader Key", labels);
    var checkBox = TestHome.Find<CheckBox>(view);
    Assert.Equal("Enable Sdp", checkBox.Content);
    TestHome.Click(home.Window, checkBox);
    Assert.True(home.Page<DotTraceSettingsVm>().UrlFilterationEnableSdp);

    var leaderKey = TestHome.Find<TextBlock>(view, "LeaderKey");
    // Pressing J before the text block is clicked must leave the placeholder, so recording starts
    // only after a click.
    home.Window.KeyPress(Key.J, RawInputModifiers.None);
    Assert.Equal("Leader Key Text", leaderKey.Text);
    // After the click, Control+K is pressed and released and then a plain J follows; the expected
    // text is "Control+K", so the chord is recorded and the later J does not replace it.
    TestHome.Click(home.Window, leaderKey);
    home.Window.KeyPress(Key.K, RawInputModifiers.Control);
    home.Window.KeyRelease(Key.K, RawInputModifiers.Control);
    home.Window.KeyPress(Key.J, RawInputModifiers.None);
    Assert.Equal("Control+K", leaderKey.Text);

    // A further click, then K as the leader key with no modifier, then Backspace in the Profile
    // page's path box. With "ab" and the caret at 2, the expected "a" shows the key after the
    // leader still reaches the focused box.
    TestHome.Click(home.Window, leaderKey);
    var path = TestHome.Find<TextBox>(home.Open<DotTraceModeSwitchMenuItem>(), "ApplicationPath");
    home.Window.KeyPress(Key.K, RawInputModifiers.None);
    home.Window.KeyRelease(Key.K, RawInputModifiers.None);
    path.Text = "ab";
    path.Focus();
    path.CaretIndex = 2;
    home.Window.KeyPress(Key.Back, RawInputModifiers.None);
    Assert.Equal("a", path.Text);
  }

  [AvaloniaFact]
  public async Task TutorialsHaveAnEntryPerProfilingTypeAndTheirLinksReachXdgOpen()
  {
    using var home = new TestHome();
    var bin = Directory.CreateDirectory(Path.Combine(home.TempFolder, "bin")).FullName;
    var opened = Path.Combine(home.TempFolder, "opened");
    File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$1\" > {opened}\n");
    // The script needs its execute bit; File.SetUnixFileMode throws on Windows, so this test runs
    // only on Unix.
    File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    var path = Environment.GetEnvironmentVariable("PATH");
    // The fake folder goes ahead of the existing entries with the Unix ":" separator, so this
    // xdg-open is found before any other.
    Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
    try
    {
      var types = home.Page<DotTraceModeSwitchMenuItem>().Options.ProfilingType.ProfilingTypes;
      var view = home.Open<DotTraceTutorialsVm>();
      var titles = view.GetVisualDescendants().OfType<ContentControl>().Where(e => e.Classes.Contains("header")).Select(e => e.Content);
      Assert.Equal(["Sampling", "Tracing", "Line-by-Line", "Timeline"], titles);
      Assert.Equal(types.Count, DotTraceTutorialsViewBindingSource.Instance.LearnPerTypes.Count);
      var link = view.GetVisualDescendants().OfType<Button>().Last();
      link.Command!.Execute(link.CommandParameter);
      // The link starts a separate process, so the file is polled up to 50 times at 100 ms, about
      // 5 seconds. If it never appears, ReadAllText below throws.
      for (var i = 0; i < 50 && !File.Exists(opened); i++)
        await Task.Delay(100);
      // Index 3 is the Timeline entry, matching the fourth header. Trim removes the newline that
      // echo appends after the address.
      Assert.Equal(DotTraceTutorialsViewBindingSource.Instance.LearnPerTypes[3].Links[0].Address, File.ReadAllText(opened).Trim());
    }
    finally
    {
      // PATH is process-wide, so it is restored in finally even when an assertion fails.
      Environment.SetEnvironmentVariable("PATH", path);
    }
  }

  [AvaloniaFact]
  public void AboutShowsTheVersionTheAnonymousInformationAndTheNotes()
  {
    using var home = new TestHome();
    var view = home.Open<DotTraceAboutVm>();
    Assert.Equal($"Version {System.Reflection.Assembly.GetEntryAssembly()!.GetName().Version}", TestHome.Find<TextBlock>(view, "Version").Text);
    // Only the wrapping TextBlocks count as information lines, and exactly five are expected. The
    // last is compared with the resource value, not a literal, so it follows whatever text the
    // resource gives.
    var lines = view.GetVisualDescendants().OfType<TextBlock>().Where(e => e.TextWrapping == Avalonia.Media.TextWrapping.Wrap).Select(e => e.Text).ToList();
    Assert.Equal(5, lines.Count);
    Assert.StartsWith("OS: ", lines[0]);
    Assert.Equal("changes to this list will be sent with next hit Help | Feedback, so we can view how it works", lines[3]);
    Assert.Equal(Strings.About_NotSentInfo, lines[4]);
  }

  [AvaloniaFact]
  public void ControlShiftAShowsTheActionListUnderItsText()
  {
    using var home = new TestHome();
    // Only the press is sent. Assert.Single fails if there are no owned windows or more than one.
    home.Window.KeyPress(Key.A, RawInputModifiers.Control | RawInputModifiers.Shift);
    var actions = Assert.Single(home.Window.OwnedWindows);
    Assert.Equal("Go to Action", actions.Title);
    Assert.Equal(["Go to Action"], TestHome.Find<ListBox>(actions).Items.Cast<string>());
  }
}
