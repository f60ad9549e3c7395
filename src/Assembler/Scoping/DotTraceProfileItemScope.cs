/*
 * Configures the dependency-injection builder for one profiling scope by adding dotTrace launcher,
 * session, configuration, elevation, validation and view-model registrations on top of the base
 * ProfileItemScope and RegisterHomeEntities. Most services are singletons bound to the scope's
 * lifetime, so they are shared within the scope and end with it. The profiling configuration is
 * chosen per operating system, with Windows, Unix and macOS implementations, and several generic
 * interfaces are redirected to dotTrace-specific registrations. All registration happens in the
 * constructor, before CreateMenuItem resolves the mode-switch menu item from the same builder.
 */
using System;
using JetBrains.dotTrace.Home.GUI.Avalonia.Services;
using JetBrains.dotTrace.Home.Presentation.ContentMenu;
using JetBrains.dotTrace.Home.Presentation.Models;
using JetBrains.dotTrace.Home.Presentation.Models.EntryPoint;
using JetBrains.dotTrace.Home.Presentation.Scoping;
using JetBrains.dotTrace.Home.Presentation.Services;
using JetBrains.dotTrace.Home.Presentation.Validation;
using JetBrains.dotTrace.Home.Presentation.ViewModels.ChangeMode;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;
using JetBrains.Profiler.Home.Presentation.Interface.Models;
using JetBrains.Profiler.Home.Presentation.Interface.Services;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Services;
using JetBrains.Profiler.Home.Presentation.Validation;
using JetBrains.Profiler.Launcher;
using BeatyBit.Armature;
using BeatyBit.Armature.Core;
using JetBrains.Annotations;
using JetBrains.Common.ArmatureExtension;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping;

public class DotTraceProfileItemScope : ProfileItemScope
{
    public DotTraceProfileItemScope(Lifetime lifetime, [NotNull] Builder parentBuilder) : base(lifetime, parentBuilder)
    {
        if (parentBuilder == null)
            throw new ArgumentNullException(nameof(parentBuilder));
        // Shared home registrations come first, and the dotTrace-specific entries below are added
        // on top of them.
        Builder.RegisterHomeEntities(lifetime);
        Builder.Treat<IProfilingLauncher>().AsCreated<DotTraceProfilingLauncher>().AsSingleton(lifetime);
        Builder.Treat<IProfilingSession>().AsCreated<DotTraceProfilingSession>().AsSingleton(lifetime);
        Builder.Treat<IProfileConfigurationProvider>().AsCreated<DotTraceProfileConfigurationProvider>().AsSingleton(lifetime);
        Builder.Treat<IElevationManager>().AsCreated<ElevationManager>().AsSingleton(lifetime);
        Builder.Treat<IProfileTargetElevationManager>().AsCreated<ProfileTargetElevationManager>().AsSingleton(lifetime);
        Builder.Treat<ICoreHostOptionsProvider>().AsCreated<CoreHostOptionsProvider>().AsSingleton(lifetime);
        // A single fixed instance with no lifetime attached, whose flags are passed positionally.
        Builder.Treat<ISupportedHomeFeatures>().AsInstance(new SupportedHomeFeatures(true, true, true, false));
        Builder.TreatCrossPlatform<IDotTraceProfilingConfiguration>(onWindows => onWindows.AsCreated<DotTraceWindowsProfilingConfiguration>(), onUnix => onUnix.AsCreated<DotTraceUnixProfilingConfiguration>(), onMac => onMac.AsCreated<DotTraceMacosProfilingConfiguration>()).AsSingleton(lifetime);
        // Requests for IProfilingConfiguration are redirected to the OS-specific registration
        // above.
        Builder.Treat<IProfilingConfiguration>().As<IDotTraceProfilingConfiguration>();
        Builder.Treat<DotTraceProfilingUiState>().AsIs().AsSingleton(lifetime);
        Builder.Treat<IProfilingUiState>().AsCreated<DotTraceProfilingUiState>();
        // Unlike most entries here, this singleton is not tied to the scope lifetime.
        Builder.Treat<EntryPointModeProfilingTemplateFilterContainer>().AsIs().AsSingleton();
        Builder.Treat<IProfilingTemplateFilterContainer>().As<EntryPointModeProfilingTemplateFilterContainer>();
        Builder.Treat<IProfilingOptionsValidationController>().AsCreated<ProfilingOptionsValidationController>().AsSingleton(lifetime);
        Builder.Treat<EntryPointStateFixer>().AsIs();
        // TreatOverride replaces any existing registration for these interfaces instead of adding
        // another.
        Builder.TreatOverride<IRunningProcessesModeController>().AsCreated<RunningProcessesModeController>().AsSingleton();
        Builder.TreatOverride<ISupportedProfilingTypes>().AsCreated<SupportedProfilingTypes>().AsSingleton();
        Builder.TreatOverride<IRunningProcessCommand>().AsCreated<EntryPointRunningProcessCommand>().AsSingleton();
        // The factory receives this scope's builder, so the view models it makes resolve their
        // dependencies here.
        Builder.Treat<IViewModelFactory>().AsCreated<ViewModelFactory>().UsingArguments(Builder).AsSingleton();
        Builder.Treat<UnrealProfilingVm>().AsIs().AsSingleton();
        Builder.Treat<UnityProfilingVm>().AsIs().AsSingleton();
        Builder.Treat<DotTraceChangeModeViewModel>().AsIs().AsSingleton();
        Builder.Treat<SelectedEntryPointModeDescriptor>().AsIs().AsSingleton();
        Builder.Treat<DotTraceModeSwitchMenuItem>().AsIs().AsSingleton(lifetime);
    }

    public override IContentMenuItem CreateMenuItem()
    {
        // The item is a lifetime-bound singleton, so repeated calls return the same object.
        return this.Create<DotTraceModeSwitchMenuItem>();
    }
}
