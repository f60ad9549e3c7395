/*
 * User control whose constructor fills it from the XAML markup paired with this class.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Views
{
  public class ProductAnnounceView : UserControl
  {
    public ProductAnnounceView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
