using Avalonia.Controls;
using BeatyBit.Armature.Core;
using JetBrains.Application.StdApplicationUI;
using JetBrains.dotTrace.Home.Presentation.Scoping;
using JetBrains.DotTrace.Sessions;
using JetBrains.Platform.UIInteractive.Avalonia.Shell;
using JetBrains.UI.Avalonia.MainWindow;

namespace JetBrains.dotTrace.Home.GUI.Avalonia;

/// <summary>
/// Binds what the home scope's classes take from the shell: the main window and the profiling sessions.
/// </summary>
public class DotTraceHomeShell : IDotTraceHomeScopeShellDependencies
{
  private readonly MainWindowHost myMainWindowHost = new();

  public DotTraceHomeShell(Window window)
  {
    myMainWindowHost.AvaloniaWindow.Value = window;
  }

  public void Bind(Builder builder)
  {
    builder.Treat<IAvaloniaMainWindow>().AsInstance(myMainWindowHost);
    builder.Treat<IMainWindow<Window>>().AsInstance(myMainWindowHost);
    builder.Treat<SessionsCollection>().AsIs().AsSingleton();
    builder.Treat<ISessionsCollection>().As<SessionsCollection>();
  }
}
