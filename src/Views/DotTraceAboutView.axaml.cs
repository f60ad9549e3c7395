using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Data;
using global::Avalonia.Markup.Xaml;
using global::Avalonia.Media;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class DotTraceAboutView : UserControl
  {
    public DotTraceAboutView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Gives each item a wrapping text block so long text breaks across lines instead of being
    /// clipped.
    /// </summary>
    private static Control CreateWrappedText()
    {
      var textBlock = new TextBlock { TextWrapping = TextWrapping.Wrap };
      // A Binding with no path binds Text to the DataContext itself, so the data context must be
      // the string to show.
      textBlock.Bind(TextBlock.TextProperty, new Binding());
      return textBlock;
    }
  }
}
