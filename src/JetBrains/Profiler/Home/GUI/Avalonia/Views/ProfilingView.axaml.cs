/*
 * User control that loads its paired XAML markup during construction to build its content.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Views
{
  public class ProfilingView : UserControl
  {
    public ProfilingView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
