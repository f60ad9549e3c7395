/*
 * User control that loads its XAML, fills the "Notes" list with two localized strings, and gives
 * both "Notes" and "InfoLines" one template showing each item as wrapping text.
 */
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Data;
using global::Avalonia.Markup.Xaml;
using global::Avalonia.Media;
using JetBrains.dotTrace.Home.GUI.Avalonia.Resources;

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
      var notes = this.FindControl<ItemsControl>("Notes");
      notes.ItemsSource = new[] { Strings.About_AnonymousInfoList, Strings.About_NotSentInfo };
      notes.ItemTemplate = this.FindControl<ItemsControl>("InfoLines").ItemTemplate = new FuncDataTemplate<object>((_, _) => CreateWrappedText());
    }

    private static Control CreateWrappedText()
    {
      var textBlock = new TextBlock { TextWrapping = TextWrapping.Wrap };
      // A path-less Binding binds Text to the item itself.
      textBlock.Bind(TextBlock.TextProperty, new Binding());
      return textBlock;
    }
  }
}
