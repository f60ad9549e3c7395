using BeatyBit.Armature.Core;
using JetBrains.dotTrace.Home.Presentation.Models.EntryPoint;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.Lifetimes;
using ProfileType = JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes.ProfileType;

namespace JetBrains.dotTrace.Home.Presentation.Scoping;

/// <summary>
/// What the home scope takes from the shell it runs in; Bind registers it before the scope's own entries.
/// </summary>
public interface IDotTraceHomeScopeShellDependencies
{
  void Bind(Builder builder);
}

public static class ScopeRegistry
{
  /// <summary>The profiling types the Profile page offers, in its order, with their access keys.</summary>
  public static void RegisterEntryPointDescriptors(Builder builder)
  {
    builder.Treat<EntryPointDescriptor[]>().AsInstance([
      new EntryPointDescriptor(ProfileType.Sampling, "s"),
      new EntryPointDescriptor(ProfileType.Tracing, "t"),
      new EntryPointDescriptor(ProfileType.LineByLine, "l"),
      new EntryPointDescriptor(ProfileType.Timeline, "i")
    ]);
  }

  /// <summary>The Profile page's view models, one of each for the scope's lifetime.</summary>
  public static void RegisterHomeEntities(this Builder builder, Lifetime lifetime)
  {
    builder.Treat<ProfilingTypeSelectionVm>().AsIs().AsSingleton(lifetime);
    builder.Treat<DotTraceProfileOptionsVm>().AsIs().AsSingleton(lifetime);
    builder.Treat<ProfilingAdvancedOptionsVm>().AsIs().AsSingleton(lifetime);
    builder.Treat<ControlProfilingVm>().AsIs().AsSingleton(lifetime);
    builder.Treat<NativeAllocationsVm>().AsIs().AsSingleton(lifetime);
    builder.Treat<CollectMoreVm>().AsIs().AsSingleton(lifetime);
    builder.Treat<SymbolFilesVm>().AsIs().AsSingleton(lifetime);
  }
}
