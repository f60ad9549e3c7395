/*
 * Service contracts for window state, menu items, opening tutorial links and creating view models.
 * Two OS-specific link openers are included, along with a view model factory that hands the
 * requested type to a Builder.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BeatyBit.Armature.Core;
using JetBrains.Common.Util.DataPipes;
using JetBrains.Profiler.Home.Presentation.Interface.Services;
using JetBrains.Profiler.Home.Presentation.Models;

namespace JetBrains.Profiler.Home.Presentation.Services;

/// <summary>Mirrors the window states of the UI toolkit, value for value.</summary>
public enum WindowState
{
  Normal,
  Minimized,
  Maximized,
  FullScreen
}

public interface IMainWindowStateService
{
  IDataProvider<WindowState> WindowState { get; }
}

public interface IMenuProvider
{
  IReadOnlyList<IContentMenuItem> GetMenuItems();
}

public interface ITutorialManager
{
  void OpenLink(string address);
}

public class UnixTutorialManager : ITutorialManager
{
  /// <summary>
  /// Starts xdg-open directly with the address as its single argument, so no shell parses the
  /// address.
  /// </summary>
  public void OpenLink(string address) => Process.Start(new ProcessStartInfo("xdg-open", [address]) { UseShellExecute = false });
}

public class WindowsTutorialManager : ITutorialManager
{
  /// <summary>
  /// With UseShellExecute set, the OS shell opens the address with whatever handler is registered
  /// for it.
  /// </summary>
  public void OpenLink(string address) => Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
}

public class ViewModelFactory(Builder builder) : IViewModelFactory
{
  /// <summary>
  /// Returns object; the caller casts it to the type it asked for.
  /// </summary>
  public object Create(System.Type viewModelType) => builder.Build(viewModelType);
}

public class MenuItemActivator;

public interface IMenuItemInitializer;

public class MenuItemInitializer : IMenuItemInitializer;

public class CompositeMenuItemInitializer(params IMenuItemInitializer[] initializers) : IMenuItemInitializer;
