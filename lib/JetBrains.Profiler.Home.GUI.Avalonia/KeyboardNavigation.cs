/*
 * Attached properties that views set on controls: an access key, the control the key's label is
 * placed by, and the label's horizontal alignment, each with the usual static Get and Set pair.
 * The class holds no logic; the values stay on each control for whatever reads them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using JetBrains.Profiler.Home.Presentation.Interface.Common.KeyboardNavigation;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Common.KeyboardNavigation;

/// <summary>The access keys of controls, with the label they are shown beside.</summary>
public class VimKeyboardNavigation : AvaloniaObject
{
  /// <summary>
  /// Registered without a default, so an unset control returns null.
  /// </summary>
  public static readonly AttachedProperty<string> AccessKeyProperty =
    AvaloniaProperty.RegisterAttached<VimKeyboardNavigation, Control, string>("AccessKey");

  public static readonly AttachedProperty<Control> LabelAnchorProperty =
    AvaloniaProperty.RegisterAttached<VimKeyboardNavigation, Control, Control>("LabelAnchor");

  /// <summary>
  /// Without a registered default, an unset control returns HorizontalAlignment's zero value,
  /// Stretch.
  /// </summary>
  public static readonly AttachedProperty<HorizontalAlignment> LabelHorizontalAlignmentProperty =
    AvaloniaProperty.RegisterAttached<VimKeyboardNavigation, Control, HorizontalAlignment>("LabelHorizontalAlignment");

  public static string GetAccessKey(Control element) => element.GetValue(AccessKeyProperty);

  public static void SetAccessKey(Control element, string value) => element.SetValue(AccessKeyProperty, value);

  public static Control GetLabelAnchor(Control element) => element.GetValue(LabelAnchorProperty);

  public static void SetLabelAnchor(Control element, Control value) => element.SetValue(LabelAnchorProperty, value);

  public static HorizontalAlignment GetLabelHorizontalAlignment(Control element) => element.GetValue(LabelHorizontalAlignmentProperty);

  public static void SetLabelHorizontalAlignment(Control element, HorizontalAlignment value) =>
    element.SetValue(LabelHorizontalAlignmentProperty, value);
}

/// <summary>
/// An implementation of the settings interface with no members.
/// </summary>
public class KeyboardNavigationSettings : IKeyboardNavigationSettings;
