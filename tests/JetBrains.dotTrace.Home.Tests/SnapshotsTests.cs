/*
 * Tests the recent snapshots page and dropping files on the home window. Snapshot files are
 * written into the test's snapshot folder with SnapshotHeader.Write before the page is opened. The
 * list rows, the in-place rename and the drag effects are then read from the rendered visual tree.
 * Each test uses its own TestHome, so the folder holds only the files the test writes.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.DotTrace.Sessions;
using JetBrains.Profiler.Home.GUI.Avalonia.Common.Controls;
using Xunit;

namespace JetBrains.dotTrace.Home.Tests;

public class SnapshotsTests
{
  [AvaloniaFact]
  public void ListShowsEachSnapshotWithTypeDurationDatesSizeAndValidation()
  {
    using var home = new TestHome();
    var sampling = Write(home, "app.dtp", "Sampling", TimeSpan.FromSeconds(3));
    Write(home, "app.dtt", "Timeline", TimeSpan.FromSeconds(65));
    File.WriteAllText(Path.Combine(home.SnapshotFolder, "broken.dtp"), "not a snapshot");
    File.WriteAllText(Path.Combine(home.SnapshotFolder, "notes.txt"), "");
    var list = TestHome.Find<ListBox>(home.Open<DotTraceRecentSnapshotListVm>(), "Snapshots");
    // Four files are written but three rows appear: notes.txt is left out, while broken.dtp is
    // listed and flagged as invalid.
    Assert.Equal(3, list.ItemCount);

    // Rows are keyed by name plus extension, because both app snapshots share the name "app": the
    // keys are "app.dtp", "app.dtt" and "broken.dtp".
    var rows = Enumerable.Range(0, 3).Select(i => (Control)list.ContainerFromIndex(i)!).ToDictionary(e => ((SnapshotVm)e.DataContext)!.Name.Value + Path.GetExtension(((SnapshotVm)e.DataContext).Path));
    // Only effectively visible text blocks are taken, so hidden parts of a row do not appear in
    // the expected arrays.
    string[] Texts(string name) => rows[name].GetVisualDescendants().OfType<TextBlock>().Where(e => e.IsEffectivelyVisible).Select(e => e.Text).ToArray();
    var created = File.GetCreationTimeUtc(sampling).ToLocalTime().ToString("g");
    // Expected order: name, duration (3 s), creation time, last access time, both in local short
    // "g" format, then the size in bytes.
    Assert.Equal(["app", "3 s", created, File.GetLastAccessTimeUtc(sampling).ToLocalTime().ToString("g"), $"{new FileInfo(sampling).Length} B"], Texts("app.dtp"));
    // 65 seconds is shown as "1 min 5 s".
    Assert.Contains("1 min 5 s", Texts("app.dtt"));
    // The snapshot type is given as the tooltip of the first border in the row that has one.
    Assert.Equal("Timeline", ToolTip.GetTip(rows["app.dtt"].GetVisualDescendants().OfType<Border>().First(e => ToolTip.GetTip(e) != null)));
    var invalid = rows["broken.dtp"].GetVisualDescendants().OfType<ValidationIcon>().Single();
    Assert.True(invalid.IsVisible);
    Assert.Equal("broken.dtp is not a snapshot.", ToolTip.GetTip(invalid));
    Assert.False(rows["app.dtp"].GetVisualDescendants().OfType<ValidationIcon>().Single().IsVisible);
  }

  [AvaloniaFact]
  public void F2RenamesTheSelectedSnapshotOnDiskAndWrongNamesKeepTheOldOne()
  {
    using var home = new TestHome();
    var first = Write(home, "first.dtp", "Tracing", TimeSpan.FromSeconds(1));
    Write(home, "second.dtp", "Tracing", TimeSpan.FromSeconds(1));
    var list = TestHome.Find<ListBox>(home.Open<DotTraceRecentSnapshotListVm>(), "Snapshots");
    // The row is found by path, so the test does not depend on the list's order.
    var row = (ListBoxItem)list.ContainerFromIndex(list.Items.Cast<SnapshotVm>().ToList().FindIndex(e => e.Path == first))!;
    var snapshot = (SnapshotVm)row.DataContext!;

    // Each round selects the row, opens the editor with F2, expects a visible focused text box,
    // types the name and ends with the given key. Editing must end every time, including when the
    // name is refused.
    void Rename(string name, Key key)
    {
      TestHome.Click(home.Window, row);
      home.Window.KeyPress(Key.F2, RawInputModifiers.None);
      TestHome.Render(home.Window);
      var box = row.GetVisualDescendants().OfType<TextBox>().Single();
      Assert.True(box.IsVisible && box.IsFocused);
      box.Text = name;
      home.Window.KeyPress(key, RawInputModifiers.None);
      TestHome.Render(home.Window);
      Assert.False(snapshot.IsEditing.Value);
    }

    // An empty name, a name already used by second.dtp, an Escape and a path leaving the folder
    // all keep "first" and leave the file in place.
    Rename("", Key.Enter);
    Rename("second", Key.Enter);
    Rename("cancelled", Key.Escape);
    Rename("../outside", Key.Enter);
    Assert.Equal("first", snapshot.Name.Value);
    Assert.True(File.Exists(first));

    Rename("renamed", Key.Enter);
    Assert.Equal("renamed", snapshot.Name.Value);
    Assert.False(File.Exists(first));
    // The renamed file keeps the .dtp extension and the same header, compared by value.
    Assert.Equal(SnapshotHeader.Read(Path.Combine(home.SnapshotFolder, "renamed.dtp")), new SnapshotHeader("Tracing", TimeSpan.FromSeconds(1)));
  }

  [AvaloniaFact]
  public void OnlyOneExistingSnapshotCanBeDroppedAndAFailedOpenStaysUnhandled()
  {
    using var home = new TestHome();
    var snapshot = Write(home, "dropped.dtp", "Sampling", TimeSpan.FromSeconds(2));
    var broken = Path.Combine(home.SnapshotFolder, "broken.dtt");
    File.WriteAllText(broken, "");
    var text = Path.Combine(home.SnapshotFolder, "notes.txt");
    File.WriteAllText(text, "");
    var window = home.Window;
    (DragDropEffects Effects, bool Handled) last = default;
    window.AddHandler(DragDrop.DragOverEvent, (_, e) => last = (e.DragEffects, e.Handled), RoutingStrategies.Bubble, true);
    window.AddHandler(DragDrop.DropEvent, (_, e) => last = (e.DragEffects, e.Handled), RoutingStrategies.Bubble, true);

    (DragDropEffects, bool) Drag(RawDragEventType type, params string[] files)
    {
      // Each drag sends DragEnter first, then the event under test, at the same point and offering
      // Move, and returns what the handlers recorded.
      var data = new DataObject();
      data.Set(DataFormats.FileNames, files);
      window.DragDrop(new Point(600, 400), RawDragEventType.DragEnter, data, DragDropEffects.Move);
      window.DragDrop(new Point(600, 400), type, data, DragDropEffects.Move);
      return last;
    }

    // A single existing snapshot gets Copy even though Move is offered. Two files, a missing file
    // and a text file each get None.
    Assert.Equal((DragDropEffects.Copy, true), Drag(RawDragEventType.DragOver, snapshot));
    Assert.Equal(DragDropEffects.None, Drag(RawDragEventType.DragOver, snapshot, snapshot).Item1);
    Assert.Equal(DragDropEffects.None, Drag(RawDragEventType.DragOver, snapshot + ".missing").Item1);
    Assert.Equal(DragDropEffects.None, Drag(RawDragEventType.DragOver, text).Item1);
    // Dropping a single snapshot is handled, while two files are not. broken.dtt exists but cannot
    // be opened, so its drop also stays unhandled.
    Assert.True(Drag(RawDragEventType.Drop, snapshot).Item2);
    Assert.False(Drag(RawDragEventType.Drop, snapshot, snapshot).Item2);
    Assert.False(Drag(RawDragEventType.Drop, broken).Item2);
  }

  /// <summary>
  /// Writes a snapshot header with the given type and duration into the snapshot folder and returns
  /// the full path.
  /// </summary>
  private static string Write(TestHome home, string name, string type, TimeSpan duration)
  {
    var path = Path.Combine(home.SnapshotFolder, name);
    SnapshotHeader.Write(path, type, duration);
    return path;
  }
}
