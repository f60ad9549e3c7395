/*
 * Exposes the base selector's internal template dictionary, keyed by profile type, so templates
 * can be registered per type; the alias selects the ProfileType from the presentation models.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;
using JetBrains.Annotations;
using JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes;
using JetBrains.Profiler.Home.GUI.Avalonia.Common;
using ProfileType = JetBrains.dotTrace.Home.Presentation.Models.ProfilingTypes.ProfileType;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class ProfilingTypeViewSelector : StaticTypeKeyViewSelector<ProfileType>
  {
    public Dictionary<ProfileType, DataTemplate> DataTemplates => DataTemplatesInternal;
  }
}
