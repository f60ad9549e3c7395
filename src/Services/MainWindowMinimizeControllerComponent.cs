/*
 * Minimizes the primary window while a flag is set and restores its earlier state when the flag
 * clears. Setting the flag to true opens a lifetime. For each non-null primary window during that
 * lifetime, Bracket records the state and minimizes the window, and its closing action restores
 * the recorded state and activates the window when the lifetime ends.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using JetBrains.Application.StdApplicationUI;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Avalonia.Shell;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Services
{
  public class MainWindowMinimizeControllerComponent
  {
    private readonly IProperty<bool> myWindowIsMinimizedByAction
      = new Property<bool>("WindowIsMinimizedByAction");

    public MainWindowMinimizeControllerComponent(
      Lifetime lifetime,
      IMainWindow<Window> mainWindow)
    {
      myWindowIsMinimizedByAction.WhenTrue(lifetime, minimizedLifetime =>
      {
        mainWindow.PrimaryWindow.ForEachValue_NotNull(minimizedLifetime, (windowLifetime, window) =>
        {
          windowLifetime.Bracket(() =>
          {
            // Any state other than Maximized, including Minimized, is recorded as Normal, so a
            // restore never leaves the window minimized.
            var windowState = window.WindowState == WindowState.Maximized
              ? WindowState.Maximized
              : WindowState.Normal;
            // modify visual state to make it invisible
            window.WindowState = WindowState.Minimized;

            return windowState;
          }, previousState =>
          {
            // avoid issues switching back from console app (avoid centering window)
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // restore window state
            window.WindowState = previousState;
            window.Activate();
          });
        });
      });
    }

    // UI Service property used to decide UI appearance only.
    // ReSharper disable once MemberCanBePrivate.Global
    public bool WindowIsMinimizedByAction => myWindowIsMinimizedByAction.Value;

    public void MinimizeWindowAndRemember()
    {
      myWindowIsMinimizedByAction.Value = true;
    }

    public void RestoreWindowIfSelfMinimized()
    {
      // Clearing the flag ends the minimized lifetime, which runs the Bracket restore.
      myWindowIsMinimizedByAction.Value = false;
    }
  }
}
