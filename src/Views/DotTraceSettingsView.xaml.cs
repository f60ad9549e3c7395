/*
 * Captures a key combination for a settings control. Clicking the button attaches tunneling key
 * handlers to the containing window. While they are attached, each key press shows its key and
 * modifiers in the LeaderKey text block. The first key release detaches both handlers.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views;

public partial class DotTraceSettingsView : UserControl
{
  private TextBlock myLeaderKeyTextBlock;

  public DotTraceSettingsView()
  {
    InitializeComponent();
  }

  private void InitializeComponent()
  {
    AvaloniaXamlLoader.Load(this);

    myLeaderKeyTextBlock = this.FindControl<TextBlock>("LeaderKey");
  }

  private void Button_OnClick(object sender, RoutedEventArgs e)
  {
    var window = VisualRoot as WindowBase;
    window?.AddHandler(KeyUpEvent, OnKeyUp, RoutingStrategies.Tunnel);

    window?.AddHandler(KeyDownEvent, OnKeyDown, RoutingStrategies.Tunnel);
  }

  private void OnKeyUp(object sender, KeyEventArgs e)
  {
    var window = sender as WindowBase;
    window?.RemoveHandler(KeyUpEvent, OnKeyUp);

    window?.RemoveHandler(KeyDownEvent, OnKeyDown);
  }

  private void OnKeyDown(object sender, KeyEventArgs e)
  {
    e.Handled = true;
    // With Ctrl held and K pressed this shows "Control+K"; with no modifier, only "K".
    myLeaderKeyTextBlock.Text = e.KeyModifiers == KeyModifiers.None ? e.Key.ToString() : e.KeyModifiers + "+" + e.Key;
  }

  private void InputElement_OnPointerReleased(object sender, PointerReleasedEventArgs e)
  {
    e.Handled = true;
  }
}
