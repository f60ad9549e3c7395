/*
 * Icon names for the profiling types and temporary storage; each ThemedIcon is named after its own
 * field, so ProfileSampling carries the name "ProfileSampling".
 */
using JetBrains.Profiler.Home.Presentation.Assets;

namespace JetBrains.dotTrace.Home.Presentation.Assets;

public static class ThemedIcons
{
  public static readonly ThemedIcon ProfileSampling = new(nameof(ProfileSampling));
  public static readonly ThemedIcon ProfileTracing = new(nameof(ProfileTracing));
  public static readonly ThemedIcon ProfileLineByLine = new(nameof(ProfileLineByLine));
  public static readonly ThemedIcon ProfileTimeline = new(nameof(ProfileTimeline));
  public static readonly ThemedIcon TempStorage = new(nameof(TempStorage));
}
