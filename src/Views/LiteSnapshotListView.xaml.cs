/*
 * Avalonia user control implementing ISnapshotListView whose whole layout is loaded from its XAML
 * at construction.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using JetBrains.Profiler.Home.GUI.Avalonia.Views;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class LiteSnapshotListView : UserControl, ISnapshotListView
  {
    public LiteSnapshotListView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
