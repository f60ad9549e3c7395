/*
 * Lets the user open a profiling snapshot by dragging a file onto the main window. For each
 * non-null window the main window holds, dropping is enabled and two handlers are attached:
 * drag-over picks the cursor effect and drop opens the file through the snapshot utility.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using JetBrains.Annotations;
using JetBrains.Common.Util.Shell.Viewers;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Avalonia.MainWindow;
using JetBrains.Util;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Services
{
  // Open snapshot on drag & drop to main window
  public class DropSnapshotsComponent
  {
    public DropSnapshotsComponent(
      Lifetime lifetime,
      [NotNull] IAvaloniaMainWindow mainWindow,
      [NotNull] OpenSnapshotUtil openSnapshotUtil)
    {
      if (mainWindow == null) throw new ArgumentNullException(nameof(mainWindow));
      if (openSnapshotUtil == null) throw new ArgumentNullException(nameof(openSnapshotUtil));

      mainWindow.AvaloniaWindow.ForEachValue_NotNull(lifetime, (lt, window) =>
      {
        DragDrop.SetAllowDrop(window, true);
        window.AddHandler(DragDrop.DragOverEvent, (_, args) =>
        {
          var fileNames = args.Data.GetFileNames()?.ToArray();
          // Data without file names is left unhandled, so other handlers can still react to it.
          if (fileNames == null) return;
          args.Handled = true;
          // Starting from None rejects multiple files, invalid paths and snapshots the utility
          // cannot open.
          args.DragEffects = DragDropEffects.None;
          if (fileNames.Length != 1) return;
          var path = FileSystemPath.TryParse(fileNames[0]);
          if (!path.IsValidAndExistFile()) return;
          if (!openSnapshotUtil.CanOpenInExternalViewer(path)) return;
          // Copy is shown only for an existing file the snapshot util can open.
          args.DragEffects = DragDropEffects.Copy;
        });

        window.AddHandler(DragDrop.DropEvent, (_, args) =>
        {
          var fileNames = args.Data.GetFileNames()?.ToArray();
          // Drop checks only that exactly one file is present and does not repeat the existence
          // checks from drag-over.
          if (fileNames?.Length != 1) return;
          var path = FileSystemPath.TryParse(fileNames[0]);
          var openResult = openSnapshotUtil.OpenInExternalViewerOrShowError(path);
          // The event stays unhandled unless the open succeeds.
          if (openResult == OpenSnapshotUtil.Result.Success)
            args.Handled = true;
        });
      });
    }
  }
}
