/*
 * Avalonia user control implementing ISnapshotListView; its content comes entirely from its XAML,
 * loaded when constructed.
 */
using JetBrains.Profiler.Home.GUI.Avalonia.Views;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;


namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class DotTraceRecentSnapshotListView : UserControl, ISnapshotListView
  {
    public DotTraceRecentSnapshotListView()
    {
      InitializeComponent();
    }


    /// <summary>
    /// Loads the matching XAML markup into this instance.
    /// </summary>
    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
