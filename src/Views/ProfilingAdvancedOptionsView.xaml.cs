/*
 * Avalonia user control whose content comes from its XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views;

public class ProfilingAdvancedOptionsView : UserControl
{
  public ProfilingAdvancedOptionsView()
  {
    InitializeComponent();
  }

  /// <summary>
  /// Loads the matching XAML into this instance.
  /// </summary>
  private void InitializeComponent()
  {
    AvaloniaXamlLoader.Load(this);
  }
}
