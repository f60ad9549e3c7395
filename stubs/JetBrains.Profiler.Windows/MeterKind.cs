// Stand-in for the profiler's Windows core assembly, which no registry serves: the time meters a
// profiling session can measure with.
namespace JetBrains.Profiler.Windows.Info;

public enum MeterKind
{
  RealTime,
  SystemTime,
  ProcessorTime,
  TickCount
}
