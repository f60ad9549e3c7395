/*
 * Profiling types; the per-OS configurations that map each supported type to its options view
 * model type and list the time meters; the support check derived from that map; and the snapshot
 * list. The keys of a configuration's OptionsTypes decide support: SupportedProfilingTypes answers
 * from them, ProfilingAdvancedOptionsVm creates options from them, and the macOS configuration is
 * the Unix one with Timeline removed. None of the shown configurations maps Monitoring, so each of
 * them reports it as unsupported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;
using JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes;
using JetBrains.dotTrace.Home.Presentation.Services;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.DotTrace.Sessions;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.Presentation.Interface.Models;
using JetBrains.Profiler.Home.Presentation.Interface.Services;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Windows.Info;

namespace JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes
{
  /// <summary>
  /// The member names appear in the text from GetDisableReason, for example "LineByLine profiling
  /// is not available on this OS".
  /// </summary>
  public enum ProfileType
  {
    Sampling,
    Tracing,
    LineByLine,
    Timeline,
    Monitoring
  }

  public static class NetUnixTimelineProfilingType
  {
    public const string ApiControlModeDisabled = "Control using the API is not available for timeline profiling on this OS";
  }
}

namespace JetBrains.dotTrace.Home.Presentation.Models.EntryPoint
{
  public record EntryPointDescriptor(ProfileType ProfilingType, string AccessKey);

  public class EntryPointModeOptions;

  public interface IEntryPointModeModel;

  public class EntryPointModeModel : IEntryPointModeModel;

  public class EntryPointModeProfilingTemplateFilterContainer : IProfilingTemplateFilterContainer;

  public class EntryPointStateFixer;

  public class SelectedEntryPointModeDescriptor;

  public class EntryPointRunningProcessCommand : IRunningProcessCommand;
}

namespace JetBrains.dotTrace.Home.Presentation.Models
{
  /// <summary>What this OS can profile: the options view model of each supported type, and the time meters.</summary>
  public interface IDotTraceProfilingConfiguration : IProfilingConfiguration
  {
    IReadOnlyDictionary<ProfileType, Type> OptionsTypes { get; }

    IReadOnlyList<MeterKind> MeterKinds { get; }
  }

  public class DotTraceWindowsProfilingConfiguration : IDotTraceProfilingConfiguration
  {
    public IReadOnlyDictionary<ProfileType, Type> OptionsTypes { get; } = new Dictionary<ProfileType, Type>
    {
      [ProfileType.Sampling] = typeof(SamplingWinProfilingTypeOptionsVm),
      [ProfileType.Tracing] = typeof(TracingWinProfilingTypeOptionsVm),
      [ProfileType.LineByLine] = typeof(LineByLineWinProfilingTypeOptionsVm),
      [ProfileType.Timeline] = typeof(TimelineWinProfilingTypeOptionsVm)
    };

    /// <summary>
    /// Every MeterKind value is offered on Windows in declaration order, and
    /// ProfilingAdvancedOptionsVm selects the first one by default.
    /// </summary>
    public IReadOnlyList<MeterKind> MeterKinds { get; } = Enum.GetValues<MeterKind>();
  }

  public class DotTraceUnixProfilingConfiguration : IDotTraceProfilingConfiguration
  {
    /// <summary>
    /// Virtual so that the macOS configuration can replace the map.
    /// </summary>
    public virtual IReadOnlyDictionary<ProfileType, Type> OptionsTypes { get; } = new Dictionary<ProfileType, Type>
    {
      [ProfileType.Sampling] = typeof(SamplingUnixProfilingTypeOptionsVm),
      [ProfileType.Tracing] = typeof(TracingUnixProfilingTypeOptionsVm),
      [ProfileType.LineByLine] = typeof(LineByLineUnixProfilingTypeOptionsVm),
      [ProfileType.Timeline] = typeof(TimelineUnixProfilingTypeOptionsVm)
    };

    /// <summary>
    /// Unix offers two meters, with RealTime first and therefore selected by default.
    /// </summary>
    public IReadOnlyList<MeterKind> MeterKinds { get; } = [MeterKind.RealTime, MeterKind.ProcessorTime];
  }

  /// <summary>As on Unix, without timeline profiling.</summary>
  public class DotTraceMacosProfilingConfiguration : DotTraceUnixProfilingConfiguration
  {
    /// <summary>
    /// The base field initializer has run before this constructor body, so base.OptionsTypes holds
    /// the full Unix map; filtering leaves Sampling, Tracing and LineByLine.
    /// </summary>
    public DotTraceMacosProfilingConfiguration() =>
      OptionsTypes = base.OptionsTypes.Where(e => e.Key != ProfileType.Timeline).ToDictionary();

    public override IReadOnlyDictionary<ProfileType, Type> OptionsTypes { get; }
  }

  public interface ISupportedProfilingTypes
  {
    /// <summary>Why this OS can't profile with the type, or null when it can.</summary>
    string GetDisableReason(ProfileType profilingType);
  }

  public class SupportedProfilingTypes(IDotTraceProfilingConfiguration configuration) : ISupportedProfilingTypes
  {
    /// <summary>
    /// A type is supported when it is a key in OptionsTypes; for example, on macOS Timeline gives
    /// "Timeline profiling is not available on this OS" and Sampling gives null.
    /// </summary>
    public string GetDisableReason(ProfileType profilingType) =>
      configuration.OptionsTypes.ContainsKey(profilingType) ? null : $"{profilingType} profiling is not available on this OS";
  }

  public class DotTraceProfilingUiState : IProfilingUiState;

  public class RunningProcessesModeController : IRunningProcessesModeController;

  public record SnapshotModel(ProfileType? ProfilingType, TimeSpan Duration);

  /// <summary>The snapshot files in the snapshot folder, read again when a profiling session ends.</summary>
  public class DotTraceSnapshotListModel : ISnapshotListModel
  {
    private readonly string myFolder;

    public DotTraceSnapshotListModel(Lifetime lifetime, DotTraceProfileConfigurationProvider configuration, ISessionsCollection sessions)
    {
      // The folder is read from the configuration once, here.
      myFolder = configuration.SnapshotFolder;
      Refresh();
      // executeNow is false because Refresh has just run; after that, each time
      // HasProfilingSession turns false the folder is scanned again, until the lifetime ends.
      sessions.HasProfilingSession.Subscribe(lifetime, hasSession =>
      {
        if (!hasSession) Refresh();
      }, executeNow: false);
    }

    public IProperty<IReadOnlyList<string>> Snapshots { get; } = new Property<IReadOnlyList<string>>("Snapshots", []);

    /// <summary>
    /// A missing folder gives an empty list. Only files directly in the folder whose extension is
    /// exactly .dtp or .dtt (compared case-sensitively) are kept, as full paths with the newest
    /// creation time first. The whole list is replaced at once, so listeners see a single change.
    /// </summary>
    public void Refresh() => Snapshots.Value = Directory.Exists(myFolder)
      ? Directory.GetFiles(myFolder).Where(e => Path.GetExtension(e) is ".dtp" or ".dtt").OrderByDescending(File.GetCreationTimeUtc).ToList()
      : [];
  }
}
