/*
 * Code-behind for the symbol paths view, which loads its paired markup when constructed.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class SymbolPathsView : UserControl
  {
    public SymbolPathsView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
