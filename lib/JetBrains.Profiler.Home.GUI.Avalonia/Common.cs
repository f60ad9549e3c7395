/*
 * Shared view pieces: a data template that picks a registered template by the value itself, an
 * attached property that routes a template to a combo box's selection box, a converter from
 * resource keys to resources, and control subclasses that reuse the stock styles. ValidationIcon
 * shows or hides itself from its data context each time that context changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml.Templates;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Common
{
  /// <summary>Draws a value of <typeparamref name="TKey"/> with the template registered under that value.</summary>
  public class StaticTypeKeyViewSelector<TKey> : IDataTemplate
  {
    /// <summary>
    /// Filled by subclasses; keys compare with the default equality of TKey.
    /// </summary>
    protected Dictionary<TKey, DataTemplate> DataTemplatesInternal { get; } = new();

    public bool Match(object data) => data is TKey;

    /// <summary>
    /// Any TKey matches, but a key with no registered template builds null; for example, with only
    /// key A registered, value B matches and draws nothing.
    /// </summary>
    public Control Build(object param) =>
      param is TKey key && DataTemplatesInternal.TryGetValue(key, out var template) ? template.Build(param) : null;
  }

  /// <summary>The template of a combo box's selected item, apart from the templates of its drop-down items.</summary>
  public class ComboBoxTemplate : AvaloniaObject
  {
    public static readonly AttachedProperty<IDataTemplate> SelectedItemTemplateProperty =
      AvaloniaProperty.RegisterAttached<ComboBoxTemplate, ComboBox, IDataTemplate>("SelectedItemTemplate");

    static ComboBoxTemplate()
    {
      // The class handler copies every change of the attached value to SelectionBoxItemTemplate,
      // so the drop-down items keep their own item template.
      SelectedItemTemplateProperty.Changed.AddClassHandler<ComboBox>((comboBox, args) =>
        comboBox.SelectionBoxItemTemplate = (IDataTemplate)args.NewValue);
    }

    public static IDataTemplate GetSelectedItemTemplate(ComboBox element) => element.GetValue(SelectedItemTemplateProperty);

    public static void SetSelectedItemTemplate(ComboBox element, IDataTemplate value) => element.SetValue(SelectedItemTemplateProperty, value);
  }

  /// <summary>Looks a resource up by its key.</summary>
  public class ResourceKeyConverter : IValueConverter
  {
    /// <summary>
    /// A null key or one that is not found gives null; the lookup goes through the current
    /// application, so Application.Current must be set.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
      value != null && global::Avalonia.Application.Current!.TryFindResource(value, out var resource) ? resource : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
  }
}

namespace JetBrains.Profiler.Home.GUI.Avalonia.Common.Controls
{
  using global::Avalonia.Controls.Primitives;
  using JetBrains.Profiler.Home.Presentation.Validation;

  public class ComboBoxEx : ComboBox
  {
    /// <summary>
    /// Makes the subclass use the ComboBox styles and template instead of looking for ones keyed to
    /// its own type.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(ComboBox);
  }

  public class TextBlockEx : TextBlock
  {
    /// <summary>
    /// Trimming with an ellipsis is only the starting value; a style or local value can still
    /// change it.
    /// </summary>
    public TextBlockEx() => TextTrimming = global::Avalonia.Media.TextTrimming.CharacterEllipsis;

    protected override Type StyleKeyOverride => typeof(TextBlock);
  }

  /// <summary>A warning mark with the reason as tooltip when its SnapshotValidation data context is invalid.</summary>
  public class ValidationIcon : TextBlock
  {
    public ValidationIcon()
    {
      Text = "⚠";
      Foreground = global::Avalonia.Media.Brushes.OrangeRed;
    }

    protected override Type StyleKeyOverride => typeof(TextBlock);

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);
      var validation = DataContext as SnapshotValidation;
      // Visible only for a non-null, invalid validation; the tooltip is the reason, or null when
      // the context is not a SnapshotValidation.
      IsVisible = validation is { IsValid: false };
      ToolTip.SetTip(this, validation?.Reason);
    }
  }
}

namespace JetBrains.Profiler.Home.GUI.Avalonia.Views
{
  /// <summary>A view that lists snapshots.</summary>
  public interface ISnapshotListView;
}
