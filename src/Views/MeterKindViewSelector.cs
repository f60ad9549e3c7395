/*
 * Exposes the base selector's internal template dictionary, keyed by meter kind, so that markup
 * can fill it.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;
using JetBrains.Annotations;
using JetBrains.Profiler.Home.GUI.Avalonia.Common;
using JetBrains.Profiler.Windows.Info;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class MeterKindViewSelector : StaticTypeKeyViewSelector<MeterKind>
  {
    public Dictionary<MeterKind, DataTemplate> DataTemplates => DataTemplatesInternal;
  }
}
