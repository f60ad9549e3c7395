/*
 * Minimizes the main window when a profiling session appears and restores it when none remain.
 */
using JetBrains.Common.Util.DataPipes;
using JetBrains.DotTrace.Sessions;
using JetBrains.Lifetimes;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Services
{
  public class MinimizeAppWhileProfiling
  {
    public MinimizeAppWhileProfiling(
      Lifetime lifetime,
      MainWindowMinimizeControllerComponent minimizeController,
      ISessionsCollection sessionsCollection)
    {
      sessionsCollection.HasProfilingSession.Subscribe(lifetime, hasSessions =>
      {
        if (hasSessions)
        {
          minimizeController.MinimizeWindowAndRemember();
        }
        else
        {
          minimizeController.RestoreWindowIfSelfMinimized();
        }
      }, executeNow: false);
    }
  }
}
