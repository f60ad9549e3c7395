/*
 * Builds the dependency-injection scope for the profiler's home window. The constructor fills the
 * inherited Builder with services, view models and nested scopes, and then creates three
 * components right away. Shell bindings come first, then entry point descriptors, then the local
 * registrations, most of them singletons tied to the given lifetime. The nested profile and
 * snapshot scopes receive the same Builder. The closing Create calls run only after every
 * registration is in place.
 */
using BeatyBit.Armature;
using BeatyBit.Armature.Core;
using JetBrains.Annotations;
using JetBrains.Common.ArmatureExtension;
using JetBrains.Common.UI.Avalonia.Components;
using JetBrains.Common.Util.Shell.IconExtractor;
using JetBrains.dotTrace.Home.GUI.Avalonia.Services;
using JetBrains.dotTrace.Home.Presentation.Models.EntryPoint;
using JetBrains.dotTrace.Home.Presentation.Scoping;
using JetBrains.dotTrace.Home.Presentation.Services;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Editor.Windows.ViewModel.Impl;
using JetBrains.Profiler.Editor.Windows.ViewModel.Interface;
using JetBrains.Profiler.Home.GUI.Avalonia.Common.KeyboardNavigation;
using JetBrains.Profiler.Home.GUI.Avalonia.Services;
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;
using JetBrains.Profiler.Home.Presentation.Common.Controls.Dialogs;
using JetBrains.Profiler.Home.Presentation.Interface.Common.KeyboardNavigation;
using JetBrains.Profiler.Home.Presentation.Interface.ViewModels;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Services;
using JetBrains.Profiler.Home.Presentation.ViewModels;
using JetBrains.Profiler.Home.Presentation.ViewModels.Interfaces;
using JetBrains.Standalone.Shell.Avalonia.Controls.StatusBar;
using JetBrains.Standalone.Shell.Avalonia.Dialogs.Feedback;
using JetBrains.UI.Avalonia.Icons.ThemedIconManager;
using JetBrains.UI.Feedback;
using JetBrains.Util;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping;

public class DotTraceHomeScope : StandardFactory<IFactory>
{
    public DotTraceHomeScope(Lifetime lifetime, [NotNull] IDotTraceHomeScopeShellDependencies shell)
    {
        // Bindings supplied by the shell go onto the Builder before any registration made here.
        shell.Bind(Builder);

        ScopeRegistry.RegisterEntryPointDescriptors(Builder);

        Builder.Treat<ILogger>()
            .AsInstance(JetBrains.Util.Logging.Logger.Root);

        Builder.Treat<MinimizeAppWhileProfiling>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<MainWindowMinimizeControllerComponent>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<IMainWindowStateService>()
            .AsCreated<DotTraceMainWindowStateService>().AsSingleton(lifetime);

        Builder.Treat<IAvaloniaThemedIconManager>()
            .AsCreated<AvaloniaThemedIconManager>().AsSingleton(lifetime);

        Builder.Treat<PublishGlobalXamlResources>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<IDialogService>()
            .AsCreated<DialogService>().AsSingleton(lifetime);

        // The implementation is chosen by operating system. The singleton call after it applies to
        // whichever branch was taken.
        Builder.TreatCrossPlatform<ITutorialManager>(
                onWindows: tuner => tuner.AsCreated<WindowsTutorialManager>(),
                onUnix: tuner => tuner.AsCreated<UnixTutorialManager>())
            .AsSingleton(lifetime);

        Builder.Treat<IAsyncAppIconExtractor>()
            .AsCreated<AvaloniaAppIconExtractor>().AsSingleton(lifetime);

        Builder.Treat<GlobalThrowExceptionAction>()
            .AsIs().AsSingleton(lifetime);

        // The delegate always returns the shared DefaultNamingProvider.Instance, so no singleton
        // call is needed to get one instance.
        Builder.Treat<INamingProvider>()
            .AsCreatedWith(() => DefaultNamingProvider.Instance);

        Builder.Treat<IKeyboardNavigationSettings>()
            .AsCreated<KeyboardNavigationSettings>().AsSingleton(lifetime);

        Builder.Treat<IFeedbackCenterHostFactory>()
            .AsCreated<FeedbackCenterHostFactory>().AsSingleton(lifetime);

        // Unlike most registrations here, this singleton is given no lifetime.
        Builder.Treat<EntryPointModeOptions>()
            .AsIs().AsSingleton();

        Builder.Treat<EntryPointModeModel>()
            .AsIs().AsSingleton(lifetime);

        // The interface is redirected to the EntryPointModeModel registration above, so both
        // requests resolve through that one singleton.
        Builder.Treat<IEntryPointModeModel>()
            .As<EntryPointModeModel>();

        Builder.Treat<StatusBarVm>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<IFooterBar>()
            .AsCreated<DotTraceModeSwitchFooterViewModel>().AsSingleton(lifetime);

        Builder.Treat<MenuModel>()
            .AsIs().AsSingleton();

        Builder.Treat<IMainHomeVm>()
            .AsCreated<MainVm>().AsSingleton(lifetime);

        Builder.Treat<IMenuVm>()
            .AsCreated<MenuVm>().AsSingleton(lifetime);

        Builder.Treat<GeneralHelpVm>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<KeyboardNavigationSettingsVm>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<RegionAndCultureSettingsVm>()
            .AsIs().AsSingleton(lifetime);

        // The nested scope is constructed immediately with this lifetime and Builder. It is
        // registered as a ready instance rather than being created on request.
        Builder.Treat<DotTraceProfileItemScope>()
            .AsInstance(new DotTraceProfileItemScope(lifetime, Builder));

        // Requests for the interface are redirected to the DotTraceProfileItemScope instance
        // registered above.
        Builder.Treat<IProfileItemScope>()
            .As<DotTraceProfileItemScope>();

        // The snapshot scope is built the same way but can only be requested through its
        // interface.
        Builder.Treat<ISnapshotsItemScope>()
            .AsInstance(new DotTraceSnapshotsItemScope(lifetime, Builder));

        Builder.Treat<DotTraceAboutVm>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<DotTraceTutorialsVm>()
            .AsIs().AsSingleton(lifetime);

        Builder.Treat<OpenSnapshotVm>()
            .AsIs().AsSingleton(lifetime);

        // This registration has no singleton call, unlike the ones before it.
        Builder.Treat<IMenuProvider>()
            .AsCreated<DotTraceMenuProvider>();

        // These three run after all registrations so their dependencies can be resolved. Because
        // they are lifetime singletons, later requests receive these same instances.
        this.Create<MinimizeAppWhileProfiling>();

        this.Create<PublishGlobalXamlResources>();

        this.Create<GlobalThrowExceptionAction>();
    }
}
