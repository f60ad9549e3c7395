/*
 * Services the home scope wires in: a launcher that hands a profiling run to the sessions
 * collection and completes with the snapshot path, a configuration that puts snapshots in a folder
 * under the user's temp directory, and the list of home menu items. The launcher asks the
 * configuration provider for the folder on every call, so both must be bound in the scope.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.DotTrace.Sessions;
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;
using JetBrains.Profiler.Home.Presentation.Interface.Services;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Services;

namespace JetBrains.dotTrace.Home.Presentation.Services;

public interface IProfilingLauncher
{
  /// <summary>Profiles the application; completes with the snapshot's path when its session ends.</summary>
  Task<string> Launch(ProfileType profilingType, string applicationPath, string arguments);
}

public class DotTraceProfilingLauncher(SessionsCollection sessions, IProfileConfigurationProvider configuration) : IProfilingLauncher
{
  /// <summary>
  /// The profiling type reaches the sessions as its enum member name, so ProfileType.Timeline is
  /// passed as "Timeline".
  /// </summary>
  public Task<string> Launch(ProfileType profilingType, string applicationPath, string arguments) =>
    sessions.RunAsync(applicationPath, arguments, profilingType.ToString(), configuration.SnapshotFolder);
}

public class DotTraceProfilingSession : IProfilingSession;

public class DotTraceProfileConfigurationProvider : IProfileConfigurationProvider
{
  /// <summary>
  /// The path is rebuilt on each read, and nothing here creates the folder.
  /// </summary>
  public string SnapshotFolder => Path.Combine(Path.GetTempPath(), "ProfilerSnapshots");
}

/// <summary>The home menu: Profile, Snapshots, Settings, Tutorials, About.</summary>
public class DotTraceMenuProvider(IProfileItemScope profileItemScope, ISnapshotsItemScope snapshotsItemScope,
  DotTraceTutorialsVm tutorials, DotTraceAboutVm about) : IMenuProvider
{
  /// <summary>
  /// A new list is built on each call, and its order is the order the menu shows. The tutorials and
  /// about view models are menu items themselves.
  /// </summary>
  public IReadOnlyList<IContentMenuItem> GetMenuItems() =>
  [
    profileItemScope.CreateMenuItem(),
    snapshotsItemScope.CreateSnapshotsMenuItem(),
    snapshotsItemScope.CreateSettingsMenuItem(),
    tutorials,
    about
  ];
}
