/*
 * Avalonia user control with no code-behind logic; its constructor only builds its content from
 * the associated XAML markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using JetBrains.Profiler.Home.GUI.Avalonia.Common.Behaviors;
using JetBrains.Profiler.Home.GUI.Avalonia.Common.KeyboardNavigation;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class ProfilingTypeSelectionView : UserControl
  {
    public ProfilingTypeSelectionView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Loads the XAML onto this instance, so named children exist only after this call.
    /// </summary>
    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
