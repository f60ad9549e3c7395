/*
 * Wraps the content in a plain 480 by 360 window centered on its owner. With a main window the
 * dialog is modal and the task completes when it closes; otherwise it opens modeless and the
 * returned task is already complete.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using JetBrains.Annotations;
using JetBrains.Profiler.Home.Presentation.Common.Controls.Dialogs;
using JetBrains.UI.Avalonia.MainWindow;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Services;

/// <summary>Shows the content, drawn by its app-wide template, in a modal window over the main window.</summary>
public class DialogService : IDialogService
{
  private readonly IAvaloniaMainWindow myMainWindow;

  public DialogService([NotNull] IAvaloniaMainWindow mainWindow)
  {
    // Throws at construction, so a missing window source fails before any dialog is requested.
    myMainWindow = mainWindow ?? throw new ArgumentNullException(nameof(mainWindow));
  }

  public Task ShowDialog(object content, string title)
  {
    var dialog = new Window { Title = title, Content = content, Width = 480, Height = 360, WindowStartupLocation = WindowStartupLocation.CenterOwner };
    var owner = myMainWindow.AvaloniaWindow.Value;
    if (owner != null) return dialog.ShowDialog(owner);
    dialog.Show();
    return Task.CompletedTask;
  }
}
