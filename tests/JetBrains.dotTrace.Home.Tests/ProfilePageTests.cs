/*
 * Exercises the Profile page. The tests cover the list of the four profiling types and how the
 * selected one swaps the advanced options view model, and a type that one platform configuration
 * does not support being shown disabled and skipped by mouse and keys. Other tests check that the
 * meter kind, control mode and process filter selectors reach the view models, that the default
 * process filter stays, and that the symbol path list outlives its dialog. The last test renders
 * each Windows options template from the view model factory. Most tests go through TestHome's
 * Open/Page pair; one builds the selection view alone from a Builder holding only the entry point
 * descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using BeatyBit.Armature.Core;
using JetBrains.DataFlow;
using JetBrains.dotTrace.Home.GUI.Avalonia;
using JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping;
using JetBrains.dotTrace.Home.GUI.Avalonia.Views;
using JetBrains.dotTrace.Home.Presentation.ContentMenu;
using JetBrains.dotTrace.Home.Presentation.Models;
using JetBrains.dotTrace.Home.Presentation.Models.EntryPoint;
using JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes;
using JetBrains.dotTrace.Home.Presentation.Scoping;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.GUI.Avalonia.Common.Behaviors;
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;
using JetBrains.Profiler.Home.Presentation.Interface.Services;
using JetBrains.Profiler.Windows.Info;
using Xunit;

namespace JetBrains.dotTrace.Home.Tests;

public class ProfilePageTests
{
  [AvaloniaFact]
  public void FourTypesAreListedAndSelectingAnotherChangesTheAdvancedOptions()
  {
    using var home = new TestHome();
    var page = home.Open<DotTraceModeSwitchMenuItem>();
    var options = home.Page<DotTraceModeSwitchMenuItem>().Options;
    var types = TestHome.Find<ListBox>(page, "ListBox");
    Assert.Equal([ProfileType.Sampling, ProfileType.Tracing, ProfileType.LineByLine, ProfileType.Timeline],
      types.Items.Cast<ProfilingTypeItemVm>().Select(e => e.Type));
    // Before any change the first type, Sampling, is selected, and the Unix variant of its options
    // is expected.
    Assert.IsType<SamplingUnixProfilingTypeOptionsVm>(options.AdvancedOptions.ProfilingTypeOptions.Value);

    types.SelectedIndex = 1;
    // Rendering after each selection lets the bound options template appear before the visual tree
    // is searched.
    TestHome.Render(home.Window);
    Assert.IsType<TracingUnixProfilingTypeOptionsVm>(options.AdvancedOptions.ProfilingTypeOptions.Value);
    Assert.Contains(page.GetVisualDescendants().OfType<CheckBox>(), e => (string)e.Content == "Enable inlining");

    types.SelectedIndex = 3;
    TestHome.Render(home.Window);
    // Last is used because more than one "Using API" radio can be in the tree. For Timeline it
    // must be disabled, and the reason is read from its parent's tooltip, not from the radio
    // itself.
    var api = page.GetVisualDescendants().OfType<RadioButton>().Last(e => (string)e.Content == "Using API");
    Assert.False(api.IsEnabled);
    Assert.Equal(NetUnixTimelineProfilingType.ApiControlModeDisabled, ToolTip.GetTip((Control)api.Parent!));
  }

  [AvaloniaFact]
  public void UnsupportedTypeIsDisabledWithItsReasonAndCannotBeSelected()
  {
    var builder = new Builder();
    ScopeRegistry.RegisterEntryPointDescriptors(builder);
    // Support is judged from the macOS configuration, so on any host Timeline is expected to be
    // disabled with the reason checked below.
    var selection = new ProfilingTypeSelectionVm((EntryPointDescriptor[])builder.Build(typeof(EntryPointDescriptor[])),
      new SupportedProfilingTypes(new DotTraceMacosProfilingConfiguration()));
    // The window is tall enough for all four items to get containers; ContainerFromIndex gives
    // null for an item that has none, and the ! below would hide that.
    var window = new Window { Content = new ProfilingTypeSelectionView { DataContext = selection }, Height = 800 };
    window.Show();
    TestHome.Render(window);
    var list = TestHome.Find<ListBox>(window, "ListBox");
    var timeline = (ListBoxItem)list.ContainerFromIndex(3)!;
    Assert.False(ListBoxSelectionBehavior.GetIsSelectable(timeline));
    Assert.Equal("Timeline profiling is not available on this OS", selection.ProfilingTypes[3].DisableReason.Value);

    // Clicking the disabled Timeline item leaves the initial selection, Sampling, in place.
    TestHome.Click(window, timeline);
    Assert.Equal(ProfileType.Sampling, selection.SelectedProfilingType.Value.Type);
    TestHome.Click(window, list.ContainerFromIndex(2)!);
    Assert.Equal(ProfileType.LineByLine, selection.SelectedProfilingType.Value.Type);
    // Down from Line-by-Line would land on Timeline, the only item below, so the selection must
    // stay. Up then moves to Tracing, at index 1.
    window.KeyPress(Key.Down, RawInputModifiers.None);
    Assert.Equal(ProfileType.LineByLine, selection.SelectedProfilingType.Value.Type);
    window.KeyPress(Key.Up, RawInputModifiers.None);
    Assert.Equal(ProfileType.Tracing, selection.SelectedProfilingType.Value.Type);
    var tracing = list.ContainerFromIndex(1)!.TranslatePoint(new Point(20, 20), window)!.Value;
    // A Control+click on the item that is already selected must not clear it. The ?. makes a
    // cleared selection fail the assertion rather than throw, and SelectedIndex is checked as well
    // so the view and model agree.
    window.MouseDown(tracing, MouseButton.Left, RawInputModifiers.Control);
    window.MouseUp(tracing, MouseButton.Left, RawInputModifiers.Control);
    Assert.Equal(ProfileType.Tracing, selection.SelectedProfilingType.Value?.Type);
    Assert.Equal(1, list.SelectedIndex);
    // The selectable item's first ContentPresenter is expected to carry the "enabled" style class.
    Assert.Contains("enabled", ((ListBoxItem)list.ContainerFromIndex(1)!).GetVisualDescendants().OfType<Avalonia.Controls.Presenters.ContentPresenter>().First().Classes);
  }

  [AvaloniaFact]
  public void MeterKindControlModeAndProcessFilterChoicesReachTheViewModels()
  {
    using var home = new TestHome();
    var page = home.Open<DotTraceModeSwitchMenuItem>();
    var options = home.Page<DotTraceModeSwitchMenuItem>().Options;
    // Index 1 is expected to give ProcessorTime, which is third in MeterKind, so the combo's order
    // is not the enum's order.
    TestHome.Find<ComboBox>(page, "meterKinds").SelectedIndex = 1;
    Assert.Equal(MeterKind.ProcessorTime, options.AdvancedOptions.SelectedMeterKind.Value);

    var radios = page.GetVisualDescendants().OfType<RadioButton>().ToList();
    // Setting IsChecked directly must flip both mode properties and uncheck every "Manually"
    // radio, so the radios act as one group.
    radios.First(e => (string)e.Content == "Using API").IsChecked = true;
    Assert.True(options.IsApiMode.Value);
    Assert.False(options.IsManualMode.Value);
    Assert.All(radios.Where(e => (string)e.Content == "Manually"), e => Assert.False(e.IsChecked));
    radios.First(e => (string)e.Content == "Manually").IsChecked = true;
    Assert.False(options.IsApiMode.Value);

    var filters = TestHome.Find<ComboBox>(page, "processFilter");
    filters.SelectedIndex = 1;
    Assert.Equal("Custom filter", options.SelectedProcessFilter.Value.Name);
  }

  [AvaloniaFact]
  public void DefaultProcessFilterCannotBeRemoved()
  {
    using var home = new TestHome();
    var page = home.Open<DotTraceModeSwitchMenuItem>();
    var options = home.Page<DotTraceModeSwitchMenuItem>().Options;
    var filters = TestHome.Find<ComboBox>(page, "processFilter");
    // The drop-down is opened and rendered so the item templates, and the remove buttons inside
    // them, exist. The buttons are then matched by command identity.
    filters.IsDropDownOpen = true;
    TestHome.Render(home.Window);
    var removeButtons = filters.GetLogicalDescendants().OfType<Button>()
      .Where(e => e.Command == options.RemoveProcessFilterCommand).ToList();
    Assert.Equal([false, true], removeButtons.Select(e => e.IsEnabled));

    // The command is executed directly on the default filter, bypassing the disabled button; the
    // count must stay 2, so the command itself refuses the removal.
    options.RemoveProcessFilterCommand.Execute(options.ProcessFilters[0]);
    Assert.Equal(2, options.ProcessFilters.Count);
    // The custom filter is selected before it is removed, so the selection must fall back to the
    // remaining default.
    options.SelectedProcessFilter.Value = options.ProcessFilters[1];
    options.RemoveProcessFilterCommand.Execute(options.ProcessFilters[1]);
    Assert.Equal(["All processes"], options.ProcessFilters.Select(e => e.Name));
    Assert.True(options.SelectedProcessFilter.Value.IsDefault);
  }

  [AvaloniaFact]
  public void PathAddedInTheDialogStaysInItsList()
  {
    using var home = new TestHome();
    var page = home.Open<DotTraceModeSwitchMenuItem>();
    TestHome.Find<ListBox>(page, "ListBox").SelectedIndex = 2;
    TestHome.Render(home.Window);

    var dialog = OpenDialog(home.Window, page, "Edit Symbol Search Policy");
    TestHome.Find<TextBox>(dialog, "NewPath").Text = "/usr/lib/symbols";
    // Adding the same path twice must leave a single entry, as the check after reopening shows.
    TestHome.Click(dialog, TestHome.Find<Button>(dialog, "Add"));
    TestHome.Click(dialog, TestHome.Find<Button>(dialog, "Add"));
    dialog.Close();
    // The path survives closing and reopening, so the list lives outside the dialog window.
    dialog = OpenDialog(home.Window, page, "Edit Symbol Search Policy");
    Assert.Equal(["/usr/lib/symbols"], TestHome.Find<ListBox>(dialog, "Paths").Items.Cast<string>());
    TestHome.Find<ListBox>(dialog, "Paths").SelectedIndex = 0;
    TestHome.Click(dialog, TestHome.Find<Button>(dialog, "Remove"));
    Assert.Empty(TestHome.Find<ListBox>(dialog, "Paths").Items);
    dialog.Close();

    dialog = OpenDialog(home.Window, page, "Edit Filters");
    Assert.Equal("Filters", dialog.Title);
    dialog.Close();
  }

  [AvaloniaFact]
  public void WindowsTemplatesShowTheirControlsBound()
  {
    using var home = new TestHome();
    var window = new Window();
    // Uses the Eternal lifetime, which ignores termination actions here, so this scope is never
    // ended.
    var profile = new DotTraceHomeScope(Lifetime.Eternal, new DotTraceHomeShell(window)).Create<IProfileItemScope>();
    var factory = profile.Create<IViewModelFactory>();
    var advanced = profile.Create<ProfilingAdvancedOptionsVm>();
    var cases = new (Type Type, string CheckBox, Func<object, IProperty<bool>> Property)[]
    {
      (typeof(SamplingWinProfilingTypeOptionsVm), "Use safer sampling", e => ((SamplingWinProfilingTypeOptionsVm)e).UseStackWalkSyncOnWindows),
      (typeof(TracingWinProfilingTypeOptionsVm), "High accuracy", e => ((TracingWinProfilingTypeOptionsVm)e).HighAccuracy),
      (typeof(LineByLineWinProfilingTypeOptionsVm), "Enable inlining", e => ((LineByLineWinProfilingTypeOptionsVm)e).EnableInlining),
      (typeof(TimelineWinProfilingTypeOptionsVm), "Collect TPL events", e => ((TimelineWinProfilingTypeOptionsVm)e).CollectMore.CollectTPLEvents),
      (typeof(MonoTimelineWinProfilingTypeOptionsVm), "Collect native allocations", e => ((MonoTimelineWinProfilingTypeOptionsVm)e).NativeAllocations.CollectNativeAllocations)
    };
    window.Content = new ProfilingAdvancedOptionsView { DataContext = advanced };
    window.Show();
    foreach (var (type, checkBox, property) in cases)
    {
      // The Windows options view models are made by the factory on any host, and each one replaces
      // the shown options so its template is chosen.
      var options = factory.Create(type);
      advanced.ProfilingTypeOptions.Value = options;
      TestHome.Render(window);
      var box = window.GetVisualDescendants().OfType<CheckBox>().First(e => (string)e.Content == checkBox);
      // The checkbox is toggled in the view and then compared with the view model property, which
      // checks the binding from view to model.
      box.IsChecked = !box.IsChecked;
      Assert.Equal(box.IsChecked, property(options).Value);
      var meters = window.GetVisualDescendants().OfType<ComboBox>().Where(e => e.Classes.Contains("meterKinds")).ToList();
      // Only SampledTimelineProfilingTypeOptionsVm templates are expected to lack the "meterKinds"
      // combo; every other case must show exactly one.
      Assert.Equal(options is SampledTimelineProfilingTypeOptionsVm ? 0 : 1, meters.Count);
      if (options is SampledTimelineProfilingTypeOptionsVm timeline)
      {
        // Single expects the timeline template to hold just one combo, the sampling rate one; its
        // index 3 must give 5000.
        window.GetVisualDescendants().OfType<ComboBox>().Single().SelectedIndex = 3;
        Assert.Equal(5000, timeline.SamplingRate.Value);
        Assert.Contains(window.GetVisualDescendants().OfType<Button>(), e => e.Content as string == "Edit Symbol File Locations");
      }
    }
  }

  private static Window OpenDialog(Window owner, Control page, string button)
  {
    var link = page.GetVisualDescendants().OfType<Button>().First(e => e.Content as string == button);
    // The button's command is run directly with a null parameter. Rendering the owner lets the new
    // dialog join OwnedWindows, and it is taken as the last entry there and rendered so its
    // controls exist before Find.
    link.Command!.Execute(null);
    TestHome.Render(owner);
    var dialog = owner.OwnedWindows.Last();
    TestHome.Render(dialog);
    return dialog;
  }
}
