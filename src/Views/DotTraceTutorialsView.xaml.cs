/*
 * Loads this user control's XAML markup on construction and adds no other behaviour.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views;

public partial class DotTraceTutorialsView : UserControl
{
  public DotTraceTutorialsView()
  {
    InitializeComponent();
  }

  private void InitializeComponent()
  {
    AvaloniaXamlLoader.Load(this);
  }
}
