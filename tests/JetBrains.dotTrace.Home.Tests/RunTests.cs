/*
 * Tests running the profiler from the home window's run page and how the main window follows a
 * profiling session. The first two tests drive the fully composed home through TestHome: they fill
 * in the application path and arguments, click Run, and then read the window state, the error text
 * and the snapshot folder. The last two build the window host, minimize controller and state
 * service directly over plain headless windows. A stub sessions collection whose Has property is
 * set by hand stands in for a real process, so each reaction can be checked step by step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;
using JetBrains.dotTrace.Home.GUI.Avalonia.Services;
using JetBrains.dotTrace.Home.Presentation.ContentMenu;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.DotTrace.Sessions;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Avalonia.Shell;
using Xunit;
using HomeWindowState = JetBrains.Profiler.Home.Presentation.Services.WindowState;

namespace JetBrains.dotTrace.Home.Tests;

public class RunTests
{
  [AvaloniaFact]
  public async Task RunMinimizesTheWindowUntilTheProcessEndsAndLeavesASnapshot()
  {
    using var home = new TestHome();
    var view = home.Open<DotTraceModeSwitchMenuItem>();
    TestHome.Find<TextBox>(view, "ApplicationPath").Text = "/bin/sleep";
    TestHome.Find<TextBox>(view, "Arguments").Text = "1";
    // Click renders afterwards, so the window can be checked for Minimized straight after it
    // returns.
    TestHome.Click(home.Window, TestHome.Find<Button>(view, "Run"));
    Assert.Equal(WindowState.Minimized, home.Window.WindowState);

    // Polls up to 100 times at 100 ms, about ten seconds, for the one-second sleep to end. RunJobs
    // applies UI work queued meanwhile before the state is read again.
    for (var i = 0; i < 100 && home.Window.WindowState == WindowState.Minimized; i++)
    {
      await Task.Delay(100);
      Dispatcher.UIThread.RunJobs();
    }
    Assert.Equal(WindowState.Normal, home.Window.WindowState);
    var snapshot = Assert.Single(Directory.GetFiles(home.SnapshotFolder));
    var header = SnapshotHeader.Read(snapshot);
    Assert.Equal("Sampling", header.ProfilingType);
    // The lower bound follows from the one-second sleep; the upper bound matches the polling
    // limit.
    Assert.InRange(header.Duration, TimeSpan.FromSeconds(0.9), TimeSpan.FromSeconds(10));
    Assert.Equal(snapshot, Assert.Single(home.Page<DotTraceRecentSnapshotListVm>().Snapshots.Value).Path);
  }

  [AvaloniaFact]
  public void EmptyOrMissingApplicationIsRefusedWithItsMessage()
  {
    using var home = new TestHome();
    var view = home.Open<DotTraceModeSwitchMenuItem>();
    TestHome.Click(home.Window, TestHome.Find<Button>(view, "Run"));
    // With an empty path the click only shows the message; the second click then uses a path that
    // does not exist.
    Assert.Equal("Specify the application to profile", TestHome.Find<TextBlock>(view, "Error").Text);
    TestHome.Find<TextBox>(view, "ApplicationPath").Text = "/no/such/app";
    TestHome.Click(home.Window, TestHome.Find<Button>(view, "Run"));
    Assert.Equal("The application does not exist: /no/such/app", TestHome.Find<TextBlock>(view, "Error").Text);
    Assert.Equal(WindowState.Normal, home.Window.WindowState);
    Assert.Empty(Directory.GetFiles(home.SnapshotFolder));
  }

  [AvaloniaFact]
  public void WindowFollowsTheSessionOnlyAfterStartAndComesBackAsItWas()
  {
    // The stub starts with a session already present, so the check below shows that an existing
    // session alone does not minimize the window.
    var sessions = new Sessions(true);
    var host = new MainWindowHost();
    var first = Show(WindowState.Maximized);
    host.AvaloniaWindow.Value = first;
    var controller = new MainWindowMinimizeControllerComponent(Lifetime.Eternal, host);
    _ = new MinimizeAppWhileProfiling(Lifetime.Eternal, controller, sessions);
    Assert.Equal(WindowState.Maximized, first.WindowState);

    // Going false then true is a session start, which minimizes; ending it brings back Maximized,
    // the state the window had before.
    sessions.Has.Value = false;
    sessions.Has.Value = true;
    Assert.Equal(WindowState.Minimized, first.WindowState);
    sessions.Has.Value = false;
    Assert.Equal(WindowState.Maximized, first.WindowState);

    // A session starts and then the host switches windows: the old window comes back to its prior
    // state and the new one is minimized in its place.
    sessions.Has.Value = true;
    var second = Show(WindowState.Normal);
    host.AvaloniaWindow.Value = second;
    Assert.Equal(WindowState.Maximized, first.WindowState);
    Assert.Equal(WindowState.Minimized, second.WindowState);
    sessions.Has.Value = false;
    Assert.Equal(WindowState.Normal, second.WindowState);

    // The window is minimized here by the test, not by the controller, so the restore call leaves
    // it minimized.
    second.WindowState = WindowState.Minimized;
    controller.RestoreWindowIfSelfMinimized();
    Assert.Equal(WindowState.Minimized, second.WindowState);
  }

  [AvaloniaFact]
  public void StateServiceFollowsTheCurrentWindow()
  {
    var host = new MainWindowHost();
    var service = new DotTraceMainWindowStateService(host);
    var seen = new List<HomeWindowState>();
    // With executeNow false, seen collects only the values pushed after subscribing.
    service.WindowState.Subscribe(Lifetime.Eternal, seen.Add, executeNow: false);
    Assert.Equal(HomeWindowState.Normal, service.WindowState.Value);

    var first = Show(WindowState.Normal);
    host.AvaloniaWindow.Value = first;
    first.WindowState = WindowState.Maximized;
    Assert.Equal(HomeWindowState.Maximized, service.WindowState.Value);
    var second = Show(WindowState.Minimized);
    host.AvaloniaWindow.Value = second;
    // The first window is no longer current, so this change must not reach the service.
    first.WindowState = WindowState.Normal;
    Assert.Equal(HomeWindowState.Minimized, service.WindowState.Value);
    Assert.Equal([HomeWindowState.Normal, HomeWindowState.Maximized, HomeWindowState.Minimized], seen);
  }

  /// <summary>
  /// The state is set after Show, so it is applied to a window that is already open.
  /// </summary>
  private static Window Show(WindowState state)
  {
    var window = new Window();
    window.Show();
    window.WindowState = state;
    return window;
  }

  /// <summary>
  /// Has is public so tests can start and end a session by assigning it; HasProfilingSession
  /// exposes the same property as a data provider.
  /// </summary>
  private class Sessions(bool hasSession) : ISessionsCollection
  {
    public readonly Property<bool> Has = new("HasProfilingSession", hasSession);

    public IDataProvider<bool> HasProfilingSession => Has.ToDataProvider();
  }
}
