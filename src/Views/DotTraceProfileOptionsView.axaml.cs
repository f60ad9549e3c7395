/*
 * Avalonia user control whose constructor builds its content from the paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class DotTraceProfileOptionsView : UserControl
  {
    public DotTraceProfileOptionsView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Fills this instance from its XAML, so the constructor must call it first.
    /// </summary>
    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
