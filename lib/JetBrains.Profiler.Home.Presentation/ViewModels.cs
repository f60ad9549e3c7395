/*
 * The main and menu view models and a general command type. MenuVm reads the items once from the
 * provider at construction, and DelegateCommand passes any parameter straight to its action and
 * always reports that it can execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JetBrains.DataFlow;
using JetBrains.Profiler.Home.Presentation.Interface.ViewModels;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Services;
using JetBrains.Profiler.Home.Presentation.ViewModels.Interfaces;

namespace JetBrains.Profiler.Home.Presentation.ViewModels;

public class MainVm(IMenuVm menu) : IMainHomeVm
{
  public IMenuVm Menu { get; } = menu;
}

/// <summary>The menu's pages, the first one selected.</summary>
public class MenuVm : IMenuVm
{
  public MenuVm(IMenuProvider menuProvider)
  {
    Items = menuProvider.GetMenuItems();
    // An empty list leaves the selection null; otherwise the first page starts selected.
    SelectedItem = new Property<IContentMenuItem>("SelectedItem", Items.FirstOrDefault());
  }

  public IReadOnlyList<IContentMenuItem> Items { get; }

  public IProperty<IContentMenuItem> SelectedItem { get; }
}

public class GeneralHelpVm;

public class KeyboardNavigationSettingsVm;

public class RegionAndCultureSettingsVm;

public class OpenSnapshotVm;

public class DelegateCommand(Action<object> execute) : ICommand
{
  public event EventHandler CanExecuteChanged;

  public bool CanExecute(object parameter) => true;

  /// <summary>
  /// An action that casts the parameter needs the caller to pass that type.
  /// </summary>
  public void Execute(object parameter) => execute(parameter);
}
