/*
 * Starts the Avalonia application and builds the home window. Each window gets its own home scope,
 * and the tutorials page receives its link opener from that scope. Action shortcuts from this
 * assembly are bound on the window, and the main view takes the scope's home view model. One
 * lifetime definition spans the window's life: closing the window terminates it and stops the UI
 * loop.
 */
using System;
using System.Globalization;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using JetBrains.Application.I18n;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotTrace.Home.GUI.Avalonia.Assembler.Scoping;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.GUI.Avalonia.Views;
using JetBrains.Profiler.Home.Presentation.Interface.ViewModels;
using JetBrains.Profiler.Home.Presentation.Services;

namespace JetBrains.dotTrace.Home.GUI.Avalonia;

public static class Program
{
  [STAThread]
  public static void Main(string[] args)
  {
    AppBuilder.Configure<Xaml.Application>().UsePlatformDetect().Start(RunMainWindow, args);
  }

  /// <summary>
  /// The home window over a new home scope that lives for the given lifetime.
  /// </summary>
  public static Window CreateMainWindow(Lifetime lifetime)
  {
    // The culture is set only when none exists yet, so a later window keeps the first one.
    CultureContextComponent.Instance.Value ??= new CultureContextComponent(CultureInfo.CurrentUICulture);
    var window = new Window { Title = "Profiler Home", Width = 1100, Height = 760 };
    var scope = new DotTraceHomeScope(lifetime, new DotTraceHomeShell(window));
    // The tutorials instance is shared, so each newly created window replaces its manager with one
    // from its own scope.
    DotTraceTutorialsViewBindingSource.Instance.TutorialManager = scope.Create<ITutorialManager>();
    ActionShell.BindActions(window, typeof(Program).Assembly);
    window.Content = new MainView { DataContext = scope.Create<IMainHomeVm>() };
    return window;
  }

  /// <summary>
  /// Runs until the window closes, which ends the root lifetime.
  /// </summary>
  private static void RunMainWindow(global::Avalonia.Application application, string[] args)
  {
    var lifetimeDefinition = new LifetimeDefinition();
    var closed = new CancellationTokenSource();
    var window = CreateMainWindow(lifetimeDefinition.Lifetime);
    window.Closed += (_, _) =>
    {
      lifetimeDefinition.Terminate();
      closed.Cancel();
    };
    window.Show();
    // This pumps UI events on the current thread until the Closed handler cancels the token.
    Dispatcher.UIThread.MainLoop(closed.Token);
  }
}
