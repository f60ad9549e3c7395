/*
 * Avalonia behaviors that attach to controls to toggle a style class, filter list box selection,
 * move the selection with arrow keys, tie focus to a property, drop focus, and select text.
 * ListBoxSelectionBehavior defines the IsSelectable attached property and
 * ItemsControlNavigationBehavior reads it, so an item marked false is skipped both by pointer
 * presses and by Up and Down. Input handlers are added with tunneling routes, so they run before
 * the target control's own handling and can stop it by marking the event handled. The
 * focus-dropping behaviors clear focus through the top level's FocusManager rather than moving it
 * elsewhere.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactivity;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Common.Behaviors;

/// <summary>Adds the class to the element while IsEnabled is true.</summary>
public class AddClassBehavior : Behavior<StyledElement>
{
  /// <summary>
  /// The style class name; while it is null or empty, Update leaves the element's classes alone.
  /// </summary>
  public static readonly StyledProperty<string> ClassProperty = AvaloniaProperty.Register<AddClassBehavior, string>(nameof(Class));

  /// <summary>
  /// Declared with new, so it hides the inherited member of the same name; here it only decides
  /// whether the class is present.
  /// </summary>
  public static new readonly StyledProperty<bool> IsEnabledProperty = AvaloniaProperty.Register<AddClassBehavior, bool>(nameof(IsEnabled));

  public string Class
  {
    get => GetValue(ClassProperty);
    set => SetValue(ClassProperty, value);
  }

  public new bool IsEnabled
  {
    get => GetValue(IsEnabledProperty);
    set => SetValue(IsEnabledProperty, value);
  }

  /// <summary>
  /// Applies the current values at once, since Class and IsEnabled may be set before the element is
  /// attached.
  /// </summary>
  protected override void OnAttached() => Update();

  protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
  {
    base.OnPropertyChanged(change);
    if (change.Property == ClassProperty || change.Property == IsEnabledProperty) Update();
  }

  private void Update()
  {
    if (AssociatedObject == null || string.IsNullOrEmpty(Class)) return;
    // Classes.Set adds the class when the flag is true and removes it when false, so flipping
    // IsEnabled flips the class.
    AssociatedObject.Classes.Set(Class, IsEnabled);
  }
}

/// <summary>A pointer press on an item whose IsSelectable is false does not select it; one with a modifier key does not clear the selected item.</summary>
public class ListBoxSelectionBehavior : Behavior<ListBox>
{
  /// <summary>
  /// Set on item containers; it defaults to true, so an item stays selectable unless it is marked
  /// false.
  /// </summary>
  public static readonly AttachedProperty<bool> IsSelectableProperty =
    AvaloniaProperty.RegisterAttached<ListBoxSelectionBehavior, Control, bool>("IsSelectable", true);

  public static bool GetIsSelectable(Control element) => element.GetValue(IsSelectableProperty);

  public static void SetIsSelectable(Control element, bool value) => element.SetValue(IsSelectableProperty, value);

  protected override void OnAttached()
  {
    // Tunneling handlers on the list box see presses and releases before the items do, and both
    // are filtered so that a handled event never reaches the item's selection handling.
    AssociatedObject!.AddHandler(InputElement.PointerPressedEvent, OnPointer, RoutingStrategies.Tunnel);
    AssociatedObject.AddHandler(InputElement.PointerReleasedEvent, OnPointer, RoutingStrategies.Tunnel);
  }

  protected override void OnDetaching()
  {
    AssociatedObject!.RemoveHandler(InputElement.PointerPressedEvent, OnPointer);
    AssociatedObject.RemoveHandler(InputElement.PointerReleasedEvent, OnPointer);
  }

  private static void OnPointer(object sender, RoutedEventArgs e)
  {
    // The press may land on a child inside an item's template, so the walk starts at the source
    // and climbs to the nearest ListBoxItem; a press outside every item yields null and passes
    // through.
    var item = (e.Source as Visual)?.GetSelfAndVisualAncestors().OfType<ListBoxItem>().FirstOrDefault();
    // Handled when the item is marked unselectable, or when it is already selected and any
    // modifier is held; for example, Ctrl-clicking the selected item leaves it selected. The cast
    // holds because only pointer pressed and released events are routed here.
    if (item != null && (!GetIsSelectable(item) || item.IsSelected && ((PointerEventArgs)e).KeyModifiers != KeyModifiers.None)) e.Handled = true;
  }
}

/// <summary>Up and Down move the selection to the previous or next item that can be selected.</summary>
public class ItemsControlNavigationBehavior : Behavior<SelectingItemsControl>
{
  /// <summary>
  /// Tunneling, so the arrow keys are seen before the control's own key handling.
  /// </summary>
  protected override void OnAttached() => AssociatedObject!.AddHandler(InputElement.KeyDownEvent, OnKeyDown, RoutingStrategies.Tunnel);

  protected override void OnDetaching() => AssociatedObject!.RemoveHandler(InputElement.KeyDownEvent, OnKeyDown);

  private void OnKeyDown(object sender, KeyEventArgs e)
  {
    if (e.Key is not (Key.Up or Key.Down)) return;
    var control = AssociatedObject!;
    var step = e.Key == Key.Down ? 1 : -1;
    // Scans outward from the selection in the key's direction until it finds a usable item or
    // reaches an end; for example, SelectedIndex 2, Down and 5 items checks 3 and then 4. With
    // nothing selected (-1), Down starts at 0, while Up starts at -2 and never enters the loop.
    for (var index = control.SelectedIndex + step; index >= 0 && index < control.ItemCount; index += step)
    {
      // Indexes with no container and containers marked unselectable are both skipped.
      if (control.ContainerFromIndex(index) is not { } container || !ListBoxSelectionBehavior.GetIsSelectable(container)) continue;
      control.SelectedIndex = index;
      container.Focus(NavigationMethod.Directional);
      break;
    }
    // Handled even when nothing was found, so at either end the selection stays put instead of
    // falling back to the control's default move.
    e.Handled = true;
  }
}

/// <summary>Focuses the element when IsFocused turns true, and sets IsFocused when the element gets focus.</summary>
public class FocusBindingBehavior : Behavior<Control>
{
  /// <summary>
  /// Set true to request focus; the behavior itself sets it true when focus arrives and never sets
  /// it false.
  /// </summary>
  public static readonly StyledProperty<bool> IsFocusedProperty = AvaloniaProperty.Register<FocusBindingBehavior, bool>(nameof(IsFocused));

  public bool IsFocused
  {
    get => GetValue(IsFocusedProperty);
    set => SetValue(IsFocusedProperty, value);
  }

  protected override void OnAttached() => AssociatedObject!.GotFocus += OnGotFocus;

  protected override void OnDetaching() => AssociatedObject!.GotFocus -= OnGotFocus;

  protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
  {
    base.OnPropertyChanged(change);
    // The element may become visible in the same change, so it is focused after layout.
    if (change.Property == IsFocusedProperty && IsFocused)
      Dispatcher.UIThread.Post(() => AssociatedObject?.Focus(), DispatcherPriority.Loaded);
  }

  /// <summary>
  /// Only ever sets true, so after focus leaves, a new request must set the value false and then
  /// true again before OnPropertyChanged sees a change.
  /// </summary>
  private void OnGotFocus(object sender, GotFocusEventArgs e) => IsFocused = true;
}

/// <summary>Drops the focus when the element is hidden.</summary>
public class RemoveFocusIfInvisibleBehavior : Behavior<Control>
{
  protected override void OnAttached() => AssociatedObject!.PropertyChanged += OnPropertyChanged;

  protected override void OnDetaching() => AssociatedObject!.PropertyChanged -= OnPropertyChanged;

  private void OnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
  {
    // Acts only when IsVisible turned false while focus is on the element or inside it; without a
    // top level or focus manager nothing happens.
    if (e.Property == Visual.IsVisibleProperty && !AssociatedObject!.IsVisible && AssociatedObject.IsKeyboardFocusWithin)
      TopLevel.GetTopLevel(AssociatedObject)?.FocusManager?.ClearFocus();
  }
}

/// <summary>Drops the focus when the pointer is pressed outside the focused element.</summary>
public class RemoveFocusOnOutsideClickBehavior : Behavior<Control>
{
  protected override void OnAttached()
  {
    // The press handler lives on the top level, not the element, so it sees presses anywhere in
    // the window; it is added and removed as the element joins or leaves a visual tree.
    AssociatedObject!.AttachedToVisualTree += OnAttachedToVisualTree;
    AssociatedObject.DetachedFromVisualTree += OnDetachedFromVisualTree;
  }

  protected override void OnDetaching()
  {
    AssociatedObject!.AttachedToVisualTree -= OnAttachedToVisualTree;
    AssociatedObject.DetachedFromVisualTree -= OnDetachedFromVisualTree;
  }

  /// <summary>
  /// Tunneling on the root runs before the pressed control handles the press; a root that is not a
  /// TopLevel gets no handler.
  /// </summary>
  private void OnAttachedToVisualTree(object sender, VisualTreeAttachmentEventArgs e) =>
    (e.Root as TopLevel)?.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel);

  private void OnDetachedFromVisualTree(object sender, VisualTreeAttachmentEventArgs e) =>
    (e.Root as TopLevel)?.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);

  private void OnPointerPressed(object sender, PointerPressedEventArgs e)
  {
    var element = AssociatedObject;
    // Clears focus only when focus is within the element and the press came from outside it;
    // IsVisualAncestorOf does not cover the element itself, hence the separate check.
    if (element is { IsKeyboardFocusWithin: true } && e.Source is Visual source && !element.IsVisualAncestorOf(source) && source != element)
      TopLevel.GetTopLevel(element)?.FocusManager?.ClearFocus();
  }
}

/// <summary>Selects all the text each time the box is shown.</summary>
public class SelectAllOnVisibilityChangedBehavior : Behavior<TextBox>
{
  protected override void OnAttached() => AssociatedObject!.PropertyChanged += OnPropertyChanged;

  protected override void OnDetaching() => AssociatedObject!.PropertyChanged -= OnPropertyChanged;

  private void OnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
  {
    // Runs on each change to visible, not on hiding.
    if (e.Property == Visual.IsVisibleProperty && AssociatedObject!.IsVisible)
      AssociatedObject.SelectAll();
  }
}
