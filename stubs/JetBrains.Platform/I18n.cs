// Stand-in for the platform's localization layer, which no registry serves: resource managers over
// System.Resources, found through a culture context that the start sets.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using JetBrains.DataFlow;

namespace JetBrains.Application.I18n
{
  public class JetResourceManager
  {
    private readonly ResourceManager myResourceManager;
    private readonly CultureInfo myCulture;

    public JetResourceManager(ResourceManager resourceManager, CultureInfo culture)
    {
      myResourceManager = resourceManager;
      myCulture = culture;
    }

    public IFormatProvider ChoiceFormatter => myCulture;

    /// <summary>The string in <paramref name="culture"/>, or in the context's culture when it is null; a culture with no resources falls back to the neutral ones.</summary>
    public virtual string GetString(string name, CultureInfo culture) => myResourceManager.GetString(name, culture ?? myCulture);
  }

  /// <summary>Answers while no culture context is set: each string is its own key in brackets.</summary>
  public class ErrorJetResourceManager : JetResourceManager
  {
    private ErrorJetResourceManager() : base(null, CultureInfo.InvariantCulture)
    {
    }

    public static ErrorJetResourceManager Instance { get; } = new();

    public override string GetString(string name, CultureInfo culture) => $"[{name}]";
  }

  public class CultureContextComponent(CultureInfo culture)
  {
    public static IProperty<CultureContextComponent> Instance { get; } = new Property<CultureContextComponent>("CultureContext");

    public CultureInfo Culture { get; } = culture;

    public JetResourceManager CreateResourceManager(string baseName, Assembly assembly) =>
      new(new ResourceManager(baseName, assembly), Culture);
  }

  [AttributeUsage(AttributeTargets.Method)]
  public sealed class JetFormatArgumentAttribute(int index) : Attribute
  {
    public int Index { get; } = index;
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class JetFormatStringAttribute : Attribute;
}
