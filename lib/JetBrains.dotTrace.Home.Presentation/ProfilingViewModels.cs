/*
 * The Profile page's options. ProfilingTypeSelectionVm builds the type list from the entry point
 * descriptors and disables the types the OS configuration lacks. ProfilingAdvancedOptionsVm
 * follows that selection and swaps in the selected type's options view model, which is created
 * through the view model factory on first use and cached per type. DotTraceProfileOptionsVm
 * gathers the selection, the advanced options, the control mode flags of ControlProfilingVm and
 * the process filters. The list editors open in dialogs through SymbolPathsVm, which edits the
 * owner's collection in place, so changes take effect at once and cannot be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using JetBrains.DataFlow;
using JetBrains.dotTrace.Home.Presentation.Models;
using JetBrains.dotTrace.Home.Presentation.Models.EntryPoint;
using JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.Presentation.Common.Controls.Dialogs;
using JetBrains.Profiler.Home.Presentation.Interface.Services;
using JetBrains.Profiler.Home.Presentation.ViewModels;
using JetBrains.Profiler.Windows.Info;

namespace JetBrains.dotTrace.Home.Presentation.ViewModels;

/// <summary>
/// One entry of the type list; IsEnabled and DisableReason are both set from the reason passed in,
/// and a null reason means enabled.
/// </summary>
public class ProfilingTypeItemVm(EntryPointDescriptor descriptor, string disableReason)
{
  public ProfileType Type { get; } = descriptor.ProfilingType;

  public string AccessKey { get; } = descriptor.AccessKey;

  public IProperty<bool> IsEnabled { get; } = new Property<bool>("IsEnabled", disableReason == null);

  public IProperty<string> DisableReason { get; } = new Property<string>("DisableReason", disableReason);
}

/// <summary>The profiling types; those this OS does not support are disabled with their reason.</summary>
public class ProfilingTypeSelectionVm
{
  public ProfilingTypeSelectionVm(EntryPointDescriptor[] descriptors, ISupportedProfilingTypes supportedProfilingTypes)
  {
    // Keeps the descriptor order and asks the support check once per descriptor.
    ProfilingTypes = descriptors.Select(e => new ProfilingTypeItemVm(e, supportedProfilingTypes.GetDisableReason(e.ProfilingType))).ToList();
    // Starts on the first enabled type; for example, if Sampling is unsupported and Tracing
    // follows it, Tracing is selected. With no type enabled, the selection is null.
    SelectedProfilingType = new Property<ProfilingTypeItemVm>("SelectedProfilingType", ProfilingTypes.FirstOrDefault(e => e.IsEnabled.Value));
  }

  public IReadOnlyList<ProfilingTypeItemVm> ProfilingTypes { get; }

  public IProperty<ProfilingTypeItemVm> SelectedProfilingType { get; }
}

public class ProcessFilterVm(string name, bool isDefault)
{
  public string Name { get; } = name;

  public bool IsDefault { get; } = isDefault;

  /// <summary>
  /// Starts empty; the edit dialog fills it in place.
  /// </summary>
  public ObservableCollection<string> Masks { get; } = new();
}

public class DotTraceProfileOptionsVm
{
  public DotTraceProfileOptionsVm(ProfilingTypeSelectionVm profilingType, ProfilingAdvancedOptionsVm advancedOptions,
    ControlProfilingVm controlProfiling, IDialogService dialogService)
  {
    ProfilingType = profilingType;
    AdvancedOptions = advancedOptions;
    // These are the same property instances as in ControlProfilingVm, so its mutual exclusion
    // applies to them too.
    IsManualMode = controlProfiling.IsManualMode;
    IsApiMode = controlProfiling.IsApiMode;
    // The first filter is the default one: it cannot be removed, and it is the initial selection.
    ProcessFilters = [new ProcessFilterVm("All processes", true), new ProcessFilterVm("Custom filter", false)];
    SelectedProcessFilter = new Property<ProcessFilterVm>("SelectedProcessFilter", ProcessFilters[0]);
    // The parameter must be a ProcessFilterVm; the dialog edits that filter's Masks directly and
    // uses the filter's name as its title.
    EditProcessFilterCommand = new DelegateCommand(e =>
      dialogService.ShowDialog(new SymbolPathsVm(((ProcessFilterVm)e).Masks), ((ProcessFilterVm)e).Name));
    RemoveProcessFilterCommand = new DelegateCommand(e => RemoveProcessFilter((ProcessFilterVm)e));
  }

  public ProfilingTypeSelectionVm ProfilingType { get; }

  public ProfilingAdvancedOptionsVm AdvancedOptions { get; }

  public ObservableCollection<ProcessFilterVm> ProcessFilters { get; }

  public IProperty<ProcessFilterVm> SelectedProcessFilter { get; }

  public IProperty<bool> IsProcessFiltersEnabled { get; } = new Property<bool>("IsProcessFiltersEnabled", true);

  public ICommand EditProcessFilterCommand { get; }

  public ICommand RemoveProcessFilterCommand { get; }

  public IProperty<bool> IsManualMode { get; }

  public IProperty<bool> IsApiMode { get; }

  public IProperty<bool> IsProfilingControlModeEnabled { get; } = new Property<bool>("IsProfilingControlModeEnabled", true);

  /// <summary>The default filter stays; removing the selected filter selects the default one.</summary>
  private void RemoveProcessFilter(ProcessFilterVm filter)
  {
    // For example, removing "Custom filter" while it is selected drops it and selects "All
    // processes"; removing the default filter does nothing.
    if (filter.IsDefault) return;
    var wasSelected = SelectedProcessFilter.Value == filter;
    ProcessFilters.Remove(filter);
    // First finds a match because RemoveProcessFilter never removes a default filter.
    if (wasSelected)
      SelectedProcessFilter.Value = ProcessFilters.First(e => e.IsDefault);
  }
}

/// <summary>The time meters, and the options view model of the selected profiling type for this OS.</summary>
public class ProfilingAdvancedOptionsVm
{
  /// <summary>
  /// Options view models keyed by their type, so switching back to a profiling type shows the same
  /// instance with the values already edited.
  /// </summary>
  private readonly Dictionary<Type, object> myOptions = new();

  public ProfilingAdvancedOptionsVm(Lifetime lifetime, ProfilingTypeSelectionVm profilingTypeSelection,
    IDotTraceProfilingConfiguration configuration, IViewModelFactory viewModelFactory)
  {
    MeterKinds = new Property<IReadOnlyList<MeterKind>>("MeterKinds", configuration.MeterKinds);
    // Takes the first meter as the default, which needs a non-empty MeterKinds list.
    SelectedMeterKind = new Property<MeterKind>("SelectedMeterKind", configuration.MeterKinds[0]);
    // Runs on each change of the selected profiling type until the lifetime ends.
    profilingTypeSelection.SelectedProfilingType.Change.Advise(lifetime, args =>
    {
      // A null selection means no options; otherwise the options type is looked up in the
      // configuration map by the selected ProfileType, and a type missing from the map throws
      // KeyNotFoundException.
      var type = args.New == null ? null : configuration.OptionsTypes[args.New.Type];
      // The factory is called only the first time a given options type is needed.
      if (type != null && !myOptions.ContainsKey(type))
        myOptions[type] = viewModelFactory.Create(type);
      ProfilingTypeOptions.Value = type == null ? null : myOptions[type];
    });
  }

  public IProperty<IReadOnlyList<MeterKind>> MeterKinds { get; }

  public IProperty<MeterKind> SelectedMeterKind { get; }

  public IProperty<object> ProfilingTypeOptions { get; } = new Property<object>("ProfilingTypeOptions");
}

/// <summary>Manual and API control are exclusive.</summary>
public class ControlProfilingVm
{
  public ControlProfilingVm(Lifetime lifetime)
  {
    // Turning one mode on turns the other off, but turning one off leaves the other alone, so both
    // can be off. For example, setting IsApiMode true sets IsManualMode false, whose handler sees
    // false and stops there.
    IsManualMode.Change.Advise(lifetime, args =>
    {
      if (args.New) IsApiMode.Value = false;
    });
    IsApiMode.Change.Advise(lifetime, args =>
    {
      if (args.New) IsManualMode.Value = false;
    });
  }

  /// <summary>
  /// Manual mode starts on and API mode starts off.
  /// </summary>
  public IProperty<bool> IsManualMode { get; } = new Property<bool>("IsManualMode", true);

  public IProperty<bool> IsApiMode { get; } = new Property<bool>("IsApiMode");
}

public class NativeAllocationsVm
{
  public IProperty<bool> IsCollectNativeAllocationsEnabled { get; } = new Property<bool>("IsCollectNativeAllocationsEnabled", true);

  public IProperty<string> IsCollectNativeAllocationsEnabledTooltip { get; } = new Property<string>("IsCollectNativeAllocationsEnabledTooltip");

  public IProperty<bool> CollectNativeAllocations { get; } = new Property<bool>("CollectNativeAllocations");

  public IProperty<bool> IsSampleAllocationsIn { get; } = new Property<bool>("IsSampleAllocationsIn");

  public IProperty<decimal?> SampleAllocationsIn { get; } = new Property<decimal?>("SampleAllocationsIn", 64);

  public IProperty<bool> CollectUnreleasedAllocations { get; } = new Property<bool>("CollectUnreleasedAllocations");
}

public class CollectMoreVm
{
  public IProperty<bool> CollectTPLEvents { get; } = new Property<bool>("CollectTPLEvents", true);

  public bool CollectTPLEventsEnabled => true;

  public IProperty<bool> CollectDebugOutput { get; } = new Property<bool>("CollectDebugOutput");
}

public class SymbolFilesVm
{
  /// <summary>
  /// The dialog edits SymbolPaths in place. Line-by-line options reuse this command, so their
  /// symbol search policy edits the SymbolPaths of the SymbolFilesVm they were given.
  /// </summary>
  public SymbolFilesVm(IDialogService dialogService) =>
    EditSymbolPathsCommand = new DelegateCommand(_ => dialogService.ShowDialog(new SymbolPathsVm(SymbolPaths), "Symbol File Locations"));

  public ObservableCollection<string> SymbolPaths { get; } = new();

  public ICommand EditSymbolPathsCommand { get; }
}

/// <summary>Edits a list of paths or masks in place.</summary>
public class SymbolPathsVm
{
  public SymbolPathsVm(ObservableCollection<string> paths)
  {
    // Keeps the caller's collection rather than a copy, so each add or remove shows in the owner
    // at once.
    Paths = paths;
    AddCommand = new DelegateCommand(_ =>
    {
      // Input is trimmed. Null, blank or already listed entries are ignored and NewPath is kept;
      // the duplicate check is case-sensitive. For example, "  *.dll " is added as "*.dll", and
      // the box is cleared for the next entry.
      var path = NewPath.Value?.Trim();
      if (string.IsNullOrEmpty(path) || Paths.Contains(path)) return;
      Paths.Add(path);
      NewPath.Value = "";
    });
    // With nothing selected, or with a value that is no longer listed, Remove changes nothing.
    RemoveCommand = new DelegateCommand(_ => Paths.Remove(SelectedPath.Value));
  }

  public ObservableCollection<string> Paths { get; }

  public IProperty<string> NewPath { get; } = new Property<string>("NewPath");

  public IProperty<string> SelectedPath { get; } = new Property<string>("SelectedPath");

  public ICommand AddCommand { get; }

  public ICommand RemoveCommand { get; }
}

/// <summary>
/// Each options view model keeps the ControlProfilingVm it was given.
/// </summary>
public abstract class ProfilingTypeOptionsVm(ControlProfilingVm controlProfiling)
{
  public ControlProfilingVm ControlProfiling { get; } = controlProfiling;
}

public class SamplingWinProfilingTypeOptionsVm(ControlProfilingVm controlProfiling) : ProfilingTypeOptionsVm(controlProfiling)
{
  public IProperty<bool> UseStackWalkSyncOnWindows { get; } = new Property<bool>("UseStackWalkSyncOnWindows");
}

public class SamplingUnixProfilingTypeOptionsVm(ControlProfilingVm controlProfiling) : ProfilingTypeOptionsVm(controlProfiling);

public abstract class TracingProfilingTypeOptionsVm(ControlProfilingVm controlProfiling) : ProfilingTypeOptionsVm(controlProfiling)
{
  public IProperty<bool> EnableInlining { get; } = new Property<bool>("EnableInlining");

  public IProperty<bool> HighAccuracy { get; } = new Property<bool>("HighAccuracy");
}

public class TracingWinProfilingTypeOptionsVm(ControlProfilingVm controlProfiling) : TracingProfilingTypeOptionsVm(controlProfiling);

public class TracingUnixProfilingTypeOptionsVm(ControlProfilingVm controlProfiling) : TracingProfilingTypeOptionsVm(controlProfiling);

/// <summary>The symbol search policy edits the symbol file locations; the filters are a list of masks of their own.</summary>
public abstract class LineByLineProfilingTypeOptionsVm : TracingProfilingTypeOptionsVm
{
  protected LineByLineProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, SymbolFilesVm symbolFiles, IDialogService dialogService)
    : base(controlProfiling)
  {
    EditSymbolSearchPolicyCommand = symbolFiles.EditSymbolPathsCommand;
    // Filters is this view model's own list, edited in a dialog titled "Filters".
    EditFiltersCommand = new DelegateCommand(_ => dialogService.ShowDialog(new SymbolPathsVm(Filters), "Filters"));
  }

  public ObservableCollection<string> Filters { get; } = new();

  public ICommand EditSymbolSearchPolicyCommand { get; }

  public ICommand EditFiltersCommand { get; }
}

public class LineByLineWinProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, SymbolFilesVm symbolFiles, IDialogService dialogService)
  : LineByLineProfilingTypeOptionsVm(controlProfiling, symbolFiles, dialogService);

public class LineByLineUnixProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, SymbolFilesVm symbolFiles, IDialogService dialogService)
  : LineByLineProfilingTypeOptionsVm(controlProfiling, symbolFiles, dialogService);

public abstract class SampledTimelineProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, NativeAllocationsVm nativeAllocations,
  SymbolFilesVm symbolFiles) : ProfilingTypeOptionsVm(controlProfiling)
{
  /// <summary>
  /// The offered rates; SamplingRate starts at 1000, which is one of them.
  /// </summary>
  public IReadOnlyList<int> SamplingRates { get; } = [500, 1000, 2000, 5000];

  public IProperty<int> SamplingRate { get; } = new Property<int>("SamplingRate", 1000);

  public NativeAllocationsVm NativeAllocations { get; } = nativeAllocations;

  public SymbolFilesVm SymbolFiles { get; } = symbolFiles;
}

public class TimelineWinProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, NativeAllocationsVm nativeAllocations,
  SymbolFilesVm symbolFiles, CollectMoreVm collectMore) : SampledTimelineProfilingTypeOptionsVm(controlProfiling, nativeAllocations, symbolFiles)
{
  public CollectMoreVm CollectMore { get; } = collectMore;
}

public class MonoTimelineWinProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, NativeAllocationsVm nativeAllocations,
  SymbolFilesVm symbolFiles) : SampledTimelineProfilingTypeOptionsVm(controlProfiling, nativeAllocations, symbolFiles);

/// <summary>
/// Unlike the Windows timeline options, these derive straight from the base class, without sampling
/// rate, native allocations or symbol files, and add only CollectMore.
/// </summary>
public class TimelineUnixProfilingTypeOptionsVm(ControlProfilingVm controlProfiling, CollectMoreVm collectMore)
  : ProfilingTypeOptionsVm(controlProfiling)
{
  public CollectMoreVm CollectMore { get; } = collectMore;
}

/// <summary>
/// Holds only the control profiling options.
/// </summary>
public class MonoTimelineUnixProfilingTypeOptionsVm(ControlProfilingVm controlProfiling) : ProfilingTypeOptionsVm(controlProfiling);
