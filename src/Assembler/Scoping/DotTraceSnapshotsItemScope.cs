/*
 * Sets up the dependency-injection scope behind the snapshots and settings menu items and builds
 * either item on request. Two separate activator and initializer pairs are made, one for the
 * recent-snapshots list and one for settings. Generic IMenuItemInitializer requests get a
 * composite of both initializers. Registration finishes before DropSnapshotsComponent is created
 * at the end of the constructor.
 */
using System;
using JetBrains.dotTrace.Home.GUI.Avalonia.Services;
using JetBrains.dotTrace.Home.Presentation.Models;
using JetBrains.dotTrace.Home.Presentation.Validation;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.dotTrace.Home.Presentation.ViewModels.Interfaces;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Services;
using JetBrains.Profiler.Home.Presentation.Validation;
using JetBrains.Profiler.Home.Presentation.ViewModels.Interfaces;
using BeatyBit.Armature;
using BeatyBit.Armature.Core;
using JetBrains.Annotations;
using JetBrains.Common.ArmatureExtension;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping;

public class DotTraceSnapshotsItemScope : StandardFactory<ISnapshotsItemScope>, ISnapshotsItemScope
{
    public DotTraceSnapshotsItemScope(Lifetime lifetime, [NotNull] Builder parentBuilder) : base(parentBuilder)
    {
        if (parentBuilder == null)
            throw new ArgumentNullException(nameof(parentBuilder));
        
        // The recent-snapshots list and the settings view model each get their own activator and
        // initializer, passed in explicitly below.
        var menuItemActivator = new MenuItemActivator();
        var contentMenuInitializer = new MenuItemInitializer();
        var ideMenuItemActivator = new MenuItemActivator();
        var commonIdeItemInitializer = new MenuItemInitializer();
        // Other consumers of IMenuItemInitializer receive this composite, which spans both the
        // content-menu and the IDE initializers.
        var ideMenuItemInitializer = new CompositeMenuItemInitializer(contentMenuInitializer, commonIdeItemInitializer);
        
        Builder.Treat<IMenuItemInitializer>().AsInstance(ideMenuItemInitializer);
        
        Builder.Treat<DropSnapshotsComponent>().AsIs().AsSingleton(lifetime);

        Builder.Treat<DotTraceSnapshotListModel>().AsIs().AsSingleton(lifetime);
        // The identity lambda hands back the DotTraceSnapshotListModel singleton, so both types
        // resolve to one object.
        Builder.Treat<ISnapshotListModel>().AsCreatedWith<DotTraceSnapshotListModel>(e => e);

        Builder.Treat<ISnapshotValidationFactory>().AsCreated<DotTraceSnapshotValidationFactory>().AsSingleton(lifetime);

        // Each resolution yields a Lazy whose IMenuVm is built from this scope only on first Value
        // access.
        Builder.Treat<Lazy<IMenuVm>>().AsCreatedWith(LazyCreateIdeMenu);

        Builder.Treat<IDotTraceRecentSnapshotListVm>()
               .AsCreated<DotTraceRecentSnapshotListVm>()
               .UsingArguments(ForParameter.OfType<MenuItemActivator>().UseValue(menuItemActivator))
               .UsingArguments(ForParameter.OfType<IMenuItemInitializer>().UseValue(contentMenuInitializer))
               .AsSingleton(lifetime);
        
        Builder.Treat<DotTraceSettingsVm>()
               .AsIs()
               .UsingArguments(ForParameter.OfType<MenuItemActivator>().UseValue(ideMenuItemActivator))
               .UsingArguments(ForParameter.OfType<IMenuItemInitializer>().UseValue(commonIdeItemInitializer))
               .AsSingleton(lifetime);

        // Built eagerly once all registrations exist, so it is created with the scope rather than
        // on first request.
        this.Create<DropSnapshotsComponent>();
    }

    public IContentMenuItem CreateSnapshotsMenuItem()
    {
        // Returns the lifetime-bound singleton, so repeated calls give the same list view model.
        return this.Create<IDotTraceRecentSnapshotListVm>();
    }

    public IContentMenuItem CreateSettingsMenuItem()
    {
        return this.Create<DotTraceSettingsVm>();
    }

    private Lazy<IMenuVm> LazyCreateIdeMenu() => new Lazy<IMenuVm>(() => this.Create<IMenuVm>());
}
