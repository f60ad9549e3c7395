/*
 * Publishes the main window's state as one data provider that follows whichever window the main
 * window currently holds. Each window value gets its own provider that reads the state, or the
 * default when the window is null, and listens for state changes; Flatten merges these per-window
 * providers into one stream.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using JetBrains.Annotations;
using JetBrains.Common.Util.DataPipes;
using JetBrains.Profiler.Home.Presentation.Services;
using JetBrains.UI.Avalonia.MainWindow;
using WindowState = JetBrains.Profiler.Home.Presentation.Services.WindowState;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Services
{
  public class DotTraceMainWindowStateService : IMainWindowStateService
  {
    public DotTraceMainWindowStateService([NotNull] IAvaloniaMainWindow mainWindow)
    {
      if (mainWindow == null)
        throw new ArgumentNullException(nameof(mainWindow));

      WindowState = mainWindow.AvaloniaWindow.ToDataProvider().Transform(
        currentWindow =>
        {
          IDisposable subscription = null;
          return currentWindow.AsDataProviderWithEventHandler(
            window => window == null ? default(WindowState) : (WindowState)window.WindowState,
            (_, handler) => subscription = Window.WindowStateProperty.Changed.AddClassHandler<Window>(
              (target, args) => { if (target == currentWindow) handler(target, args); }),
            (_, __) => subscription?.Dispose());
        })
        .Flatten(true);
    }

    public IDataProvider<WindowState> WindowState { get; }
  }
}
