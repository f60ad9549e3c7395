/*
 * Turns bound values into display text for Avalonia views: file sizes with binary units,
 * durations, local dates and times, and values cast to a named type. Each converter derives from a
 * base that is both a markup extension that returns itself and a one-way IValueConverter. Values
 * of an unexpected type give null, except in the casting converter.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;

namespace JetBrains.Profiler.Home.GUI.Avalonia.Common.Converters;

/// <summary>Usable as a resource and as {converters:X}, which gives the converter itself.</summary>
public abstract class ConverterExtension : MarkupExtension, IValueConverter
{
  public override object ProvideValue(IServiceProvider serviceProvider) => this;

  public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

  /// <summary>
  /// Converting back throws, so these converters suit one-way bindings only; a two-way binding
  /// fails when it writes back.
  /// </summary>
  public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>Casts the value to the class named by DestinationClass, converting it where a cast can't.</summary>
public class CastingConverter : ConverterExtension
{
  public string DestinationClass { get; set; }

  public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
    // Type.GetType resolves names outside mscorlib and the calling assembly only when they are
    // assembly-qualified; an unresolved name falls back to the binding's target type.
    var type = Type.GetType(DestinationClass ?? "") ?? targetType;
    // If ChangeType has no conversion for the value, it throws; "42" converts to int 42.
    return value == null || type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type, culture);
  }
}

public class FileSizeConverter : ConverterExtension
{
  private static readonly string[] ourUnits = ["B", "KB", "MB", "GB", "TB"];

  public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
    // A boxed int is not a long, so it gives null.
    if (value is not long bytes) return null;
    double size = bytes;
    var unit = 0;
    // 1536 becomes 1.5 KB. 5,000,000 becomes 4882.8, then 4.77, shown as "4.8 MB". Sizes past 1024
    // TB stay in TB.
    for (; size >= 1024 && unit < ourUnits.Length - 1; unit++)
      size /= 1024;
    return unit == 0 ? $"{bytes} B" : string.Format(culture, "{0:0.#} {1}", size, ourUnits[unit]);
  }
}

public class TimeConverter : ConverterExtension
{
  /// <summary>Shown for a duration under a second.</summary>
  public string LessThanSecondText { get; set; }

  /// <summary>Shown for a duration of zero.</summary>
  public string LessThanMomentText { get; set; }

  public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
    if (value is not TimeSpan time) return null;
    // This check must come before the under-a-second check, so zero and negative durations get the
    // moment text.
    if (time <= TimeSpan.Zero) return LessThanMomentText;
    if (time < TimeSpan.FromSeconds(1)) return LessThanSecondText;
    // Days fold into hours and seconds are dropped: 26 h 5 min 40 s shows as "26 h 5 min".
    if (time.TotalHours >= 1) return $"{(int)time.TotalHours} h {time.Minutes} min";
    // 90 s shows as "1 min 30 s" and 1.5 s as "1 s".
    return time.TotalMinutes >= 1 ? $"{time.Minutes} min {time.Seconds} s" : $"{time.Seconds} s";
  }
}

/// <summary>A UTC time as local date and time; with UseRelativeFormatting, today's times as "Today".</summary>
public class UtcToHumanReadableDateAndTimeConverter : ConverterExtension
{
  public bool UseRelativeFormatting { get; set; }

  public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
    // An unset DateTime counts as no value.
    if (value is not DateTime utc || utc == default) return null;
    var local = utc.ToLocalTime();
    return UseRelativeFormatting && local.Date == DateTime.Today
      ? $"Today {local.ToString("t", culture)}"
      : local.ToString("g", culture);
  }
}
