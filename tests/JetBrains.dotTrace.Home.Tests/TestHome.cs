/*
 * Composes the real main window in a headless Avalonia app and gives tests helpers to open pages,
 * find controls, click and render. Each instance makes a fresh temp folder with a
 * ProfilerSnapshots subfolder and points TMPDIR at it. The window is built on first access to
 * Window. Dispose closes it, ends the lifetime and deletes the folder. Because TMPDIR is
 * process-wide, the assembly attribute runs the tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using JetBrains.dotTrace.Home.GUI.Avalonia;
using JetBrains.dotTrace.Home.Tests;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.GUI.Avalonia.Views;
using JetBrains.Profiler.Home.Presentation.Interface.ViewModels;
using JetBrains.Profiler.Home.Presentation.ViewModels.Interfaces;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TestHome))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JetBrains.dotTrace.Home.Tests;

/// <summary>
/// The home window as the start composes it, over a temp folder (TMPDIR) of the test's own.
/// </summary>
public sealed class TestHome : IDisposable
{
  /// <summary>
  /// Read once, before any instance changes TMPDIR, so each test folder sits under the original
  /// temp path rather than inside a previous test's folder.
  /// </summary>
  private static readonly string ourTemp = Path.GetTempPath();
  private readonly LifetimeDefinition myLifetime = new();
  private Window myWindow;

  public TestHome()
  {
    TempFolder = Path.Combine(ourTemp, "home-tests-" + Guid.NewGuid().ToString("N"));
    SnapshotFolder = Directory.CreateDirectory(Path.Combine(TempFolder, "ProfilerSnapshots")).FullName;
    // TMPDIR is set so that code reading the temp path uses this test's folder, which Dispose
    // removes.
    Environment.SetEnvironmentVariable("TMPDIR", TempFolder + "/");
  }

  public static AppBuilder BuildAvaloniaApp() =>
    AppBuilder.Configure<GUI.Avalonia.Xaml.Application>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

  public string TempFolder { get; }

  public string SnapshotFolder { get; }

  public Window Window
  {
    get
    {
      if (myWindow != null) return myWindow;
      // Created lazily under this instance's lifetime; tests that never touch Window get no
      // window, and Dispose allows for that.
      myWindow = Program.CreateMainWindow(myLifetime.Lifetime);
      myWindow.Show();
      Render(myWindow);
      return myWindow;
    }
  }

  public IMenuVm Menu => ((IMainHomeVm)((MainView)Window.Content)!.DataContext)!.Menu;

  public T Page<T>() => Menu.Items.OfType<T>().Single();

  /// <summary>Selects the page in the menu and gives its view.</summary>
  public Control Open<T>()
  {
    // Selecting the page's menu item and rendering lets the Page content control present that
    // page's view.
    Find<ListBox>(Window, "Menu").SelectedItem = Page<T>();
    Render(Window);
    return (Control)Find<ContentControl>(Window, "Page").Presenter!.Child;
  }

  public static void Render(TopLevel topLevel)
  {
    // Jobs run both before and after layout, so work queued by the layout pass is also done.
    Dispatcher.UIThread.RunJobs();
    topLevel.UpdateLayout();
    Dispatcher.UIThread.RunJobs();
  }

  public static T Find<T>(Visual root, string name = null) where T : Control =>
    root.GetVisualDescendants().OfType<T>().First(e => name == null || e.Name == name || e.Classes.Contains(name));

  public static void Click(TopLevel topLevel, Control control)
  {
    // Presses and releases at the control's centre, translated into the top level's coordinates,
    // then renders so queued work from the handlers runs.
    var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), topLevel)!.Value;
    topLevel.MouseDown(center, MouseButton.Left);
    topLevel.MouseUp(center, MouseButton.Left);
    Render(topLevel);
  }

  public void Dispose()
  {
    myWindow?.Close();
    // The window is closed before the lifetime ends, and the whole temp folder, snapshots
    // included, is deleted last.
    myLifetime.Terminate();
    Directory.Delete(TempFolder, true);
  }
}
