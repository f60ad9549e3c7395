/*
 * User control that builds its visual tree from its paired XAML markup when constructed.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Views
{
  public class MainView : UserControl
  {
    public MainView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
