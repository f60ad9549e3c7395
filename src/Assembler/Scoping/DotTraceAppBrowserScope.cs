/*
 * Declares a class that adds no members of its own and inherits everything from
 * StandardFactory<IFactory>.
 */
using JetBrains.Profiler.Home.Presentation.Assembler.Scoping;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping {
  public class DotTraceAppBrowserScope : StandardFactory<IFactory> {
  }
}
