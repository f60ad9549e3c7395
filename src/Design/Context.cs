/*
 * Gives design-time markup a static settings view model that returns the default value.
 */
using JetBrains.dotTrace.Home.Presentation.ViewModels;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Design
{
  public static class Context
  {
    public static DotTraceSettingsVm DotTraceSettingsVm => default;
  }
}
