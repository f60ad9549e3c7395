/*
 * View models for the Snapshots page. The list view model rebuilds its rows whenever the list
 * model's snapshot paths change. It validates each path and wraps it in a SnapshotVm, and the edit
 * command forwards to whichever row is selected. Each SnapshotVm reads the file's dates and size
 * once, when it is built. Only when validation passed does it also read the snapshot header for
 * the profiling type and duration. Renaming goes StartEditing, then commit or cancel, and the
 * commit moves the file on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using JetBrains.DataFlow;
using JetBrains.dotTrace.Home.Presentation.Models;
using JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes;
using JetBrains.dotTrace.Home.Presentation.ViewModels.Interfaces;
using JetBrains.DotTrace.Sessions;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Validation;
using JetBrains.Profiler.Home.Presentation.ViewModels;

namespace JetBrains.dotTrace.Home.Presentation.ViewModels.Interfaces
{
  public interface IDotTraceRecentSnapshotListVm : IContentMenuItem;
}

namespace JetBrains.dotTrace.Home.Presentation.ViewModels
{
  /// <summary>The Snapshots page: a row for each snapshot of the list model; F2 renames the selected one.</summary>
  public class DotTraceRecentSnapshotListVm : IDotTraceRecentSnapshotListVm
  {
    /// <summary>
    /// Each change builds a new list of new SnapshotVm objects, so every path is validated and its
    /// file read again. The old rows are dropped rather than updated.
    /// </summary>
    public DotTraceRecentSnapshotListVm(Lifetime lifetime, DotTraceSnapshotListModel model, ISnapshotValidationFactory validationFactory)
    {
      model.Snapshots.Change.Advise(lifetime, args =>
        Snapshots.Value = args.New.Select(path => new SnapshotVm(path, validationFactory.Validate(path))).ToList());
      // With no row selected, the command does nothing.
      StartEditingCommand = new DelegateCommand(_ => SelectedSnapshot.Value?.StartEditing());
    }

    public string Title => "Snapshots";

    public IProperty<IReadOnlyList<SnapshotVm>> Snapshots { get; } = new Property<IReadOnlyList<SnapshotVm>>("Snapshots");

    public IProperty<SnapshotVm> SelectedSnapshot { get; } = new Property<SnapshotVm>("SelectedSnapshot");

    public ICommand StartEditingCommand { get; }
  }

  /// <summary>A snapshot file: its header, dates, size and validation; renamed on disk in place.</summary>
  public class SnapshotVm
  {
    public SnapshotVm(string path, SnapshotValidation validation)
    {
      Path = path;
      Validation = validation;
      // The name is the file name without its extension, so /snaps/run1.ext gives run1. The
      // extension is kept only in Path and is added back on rename.
      Name = new Property<string>("Name", System.IO.Path.GetFileNameWithoutExtension(path));
      EditingName = new Property<string>("EditingName", Name.Value);
      // This is a plain prefix test on the strings, so a relative path, or one cased differently
      // from GetTempPath's result, is not counted as temporary.
      IsTemporary = new Property<bool>("IsTemporary", path.StartsWith(System.IO.Path.GetTempPath()));
      var file = new FileInfo(path);
      // For a missing file, CreationDate stays default(DateTime), and the last-access and size
      // properties keep their initial values.
      if (file.Exists)
      {
        CreationDate = file.CreationTimeUtc;
        LastAccessDate.Value = file.LastAccessTimeUtc;
        Size.Value = file.Length;
      }
      // An invalid snapshot gets a model with no profiling type and zero duration, and its header
      // is never read.
      Model = validation.IsValid ? ReadModel(path) : new SnapshotModel(null, TimeSpan.Zero);
      CommitEditingCommand = new DelegateCommand(_ => CommitEditing());
      CancelEditingCommand = new DelegateCommand(_ => CancelEditing());
    }

    /// <summary>
    /// This changes only after a successful move in CommitEditing.
    /// </summary>
    public string Path { get; private set; }

    public SnapshotModel Model { get; }

    public SnapshotValidation Validation { get; }

    public IProperty<string> Name { get; }

    public IProperty<string> EditingName { get; }

    public IProperty<bool> IsEditing { get; } = new Property<bool>("IsEditing");

    public IProperty<object> AppIcon { get; } = new Property<object>("AppIcon");

    public DateTime CreationDate { get; }

    public IProperty<DateTime> LastAccessDate { get; } = new Property<DateTime>("LastAccessDate");

    public IProperty<long> Size { get; } = new Property<long>("Size");

    public IProperty<bool> IsTemporary { get; }

    public ICommand CommitEditingCommand { get; }

    public ICommand CancelEditingCommand { get; }

    public void StartEditing()
    {
      // The edit starts from the current name, so text left over from an earlier edit is
      // discarded.
      EditingName.Value = Name.Value;
      IsEditing.Value = true;
    }

    /// <summary>Renames the file in its folder; an empty name, one with a folder in it, or one the file can't take, keeps the old name.</summary>
    private void CommitEditing()
    {
      // A commit with no edit under way is ignored, for example a second commit after the first
      // one has already ended editing.
      if (!IsEditing.Value) return;
      IsEditing.Value = false;
      // Trimming turns " run2 " into "run2". A null stays null and is rejected below.
      var name = EditingName.Value?.Trim();
      // A name that contains a folder separator fails the GetFileName test: "sub/run2" gives
      // "run2", which differs, so the rename is skipped and the old name stays.
      if (string.IsNullOrEmpty(name) || name == Name.Value || System.IO.Path.GetFileName(name) != name)
        return;
      // The target keeps the old folder and extension, so /snaps/run1.ext renamed to run2 becomes
      // /snaps/run2.ext.
      var target = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path)!, name + System.IO.Path.GetExtension(Path));
      try
      {
        // File.Move throws when the target already exists. The catch then resets the edit text,
        // and Path and Name stay unchanged.
        File.Move(Path, target);
        Path = target;
        Name.Value = name;
      }
      catch (Exception e) when (e is IOException or UnauthorizedAccessException or ArgumentException)
      {
        EditingName.Value = Name.Value;
      }
    }

    private void CancelEditing()
    {
      IsEditing.Value = false;
      EditingName.Value = Name.Value;
    }

    /// <summary>
    /// Called only for snapshots that passed validation. A profiling type string that names no
    /// ProfileType member gives a null type.
    /// </summary>
    private static SnapshotModel ReadModel(string path)
    {
      var header = SnapshotHeader.Read(path);
      return new SnapshotModel(Enum.TryParse<ProfileType>(header.ProfilingType, out var type) ? type : null, header.Duration);
    }
  }
}
