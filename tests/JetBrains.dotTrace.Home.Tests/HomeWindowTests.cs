/*
 * Checks the assembled home window through TestHome and the scope container it is built from. The
 * first test expects the menu to list five pages in a fixed order, each opening its own view type.
 * The second builds its own DotTraceHomeScope and expects these identities to hold: an interface
 * and its concrete type resolve to one instance, child scopes for a menu entry hand out the root
 * logger, and a scope returns the same menu item on every call.
 */
using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using JetBrains.dotTrace.Home.GUI.Avalonia;
using JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping;
using JetBrains.dotTrace.Home.GUI.Avalonia.Views;
using JetBrains.dotTrace.Home.Presentation.ContentMenu;
using JetBrains.dotTrace.Home.Presentation.Models;
using JetBrains.dotTrace.Home.Presentation.Models.EntryPoint;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.GUI.Avalonia.Views;
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Util;
using Xunit;

namespace JetBrains.dotTrace.Home.Tests;

public class HomeWindowTests
{
  [AvaloniaFact]
  public void MenuListsTheFivePagesAndEachOpensItsView()
  {
    using var home = new TestHome();
    // Assert.Equal compares the titles as a sequence, so renaming a page or moving one in the menu
    // fails the test, not just dropping one.
    Assert.Equal(["Profile", "Snapshots", "Settings", "Tutorials", "About"], home.Menu.Items.Select(e => e.Title));
    Assert.IsType<ProfilingView>(home.Open<DotTraceModeSwitchMenuItem>());
    Assert.IsType<DotTraceRecentSnapshotListView>(home.Open<DotTraceRecentSnapshotListVm>());
    Assert.IsType<DotTraceSettingsView>(home.Open<DotTraceSettingsVm>());
    Assert.IsType<DotTraceTutorialsView>(home.Open<DotTraceTutorialsVm>());
    Assert.IsType<DotTraceAboutView>(home.Open<DotTraceAboutVm>());
  }

  [AvaloniaFact]
  public void ScopesSeeTheHomeEntriesAndShareTheirSingletons()
  {
    using var home = new TestHome();
    // A parentless definition, so this scope ends only when the test terminates it below,
    // independently of the TestHome being disposed.
    var lifetime = new LifetimeDefinition();
    var scope = new DotTraceHomeScope(lifetime.Lifetime, new DotTraceHomeShell(new Window()));
    var profile = scope.Create<IProfileItemScope>();
    Assert.Same(scope.Create<DotTraceProfileItemScope>(), profile);
    // Expects the shared Logger.Root instance, not a fresh named logger such as GetLogger would
    // create on each call.
    Assert.Same(JetBrains.Util.Logging.Logger.Root, profile.Create<ILogger>());
    // Two calls must return one object, so the menu item is made once per scope and then reused.
    Assert.Same(profile.CreateMenuItem(), profile.CreateMenuItem());
    Assert.Same(scope.Create<EntryPointModeModel>(), scope.Create<IEntryPointModeModel>());
    var snapshots = scope.Create<ISnapshotsItemScope>();
    Assert.Same(snapshots.Create<DotTraceSnapshotListModel>(), snapshots.Create<ISnapshotListModel>());
    lifetime.Terminate();
  }
}
