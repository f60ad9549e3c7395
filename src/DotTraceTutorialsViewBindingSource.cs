using System.Collections.Generic;
using System.Windows.Input;
using JetBrains.Profiler.Home.Presentation.Services;
using JetBrains.Profiler.Home.Presentation.ViewModels;

namespace JetBrains.dotTrace.Home.GUI.Avalonia;

public record TutorialLink(string Text, string Address, ICommand Command);

public record LearnPerType(string Title, string Body, IReadOnlyList<TutorialLink> Links);

/// <summary>
/// The Tutorials page: one entry per profiling type of the Profile page, each with a link to its help.
/// </summary>
public class DotTraceTutorialsViewBindingSource
{
  private const string HelpBase = "https://www.jetbrains.com/help/profiler/";

  public static DotTraceTutorialsViewBindingSource Instance { get; } = new();

  private DotTraceTutorialsViewBindingSource()
  {
    var open = new DelegateCommand(link => TutorialManager?.OpenLink(((TutorialLink)link).Address));
    LearnPerType Entry(string title, string body, string page) =>
      new(title, body, [new TutorialLink($"Learn about {title.ToLowerInvariant()} profiling", HelpBase + page, open)]);
    LearnPerTypes =
    [
      Entry("Sampling", "Accurate measurement of call time. Optimal for most use cases.", "Sampling.html"),
      Entry("Tracing", "Accurate measurement of calls count. Optimal for analyzing algorithm complexity.", "Tracing.html"),
      Entry("Line-by-Line", "Measures each line of the code. Advanced use cases only.", "Line_by_Line.html"),
      Entry("Timeline", "Sampling data shown on the timeline. Supports native processes.", "Timeline.html")
    ];
  }

  /// <summary>Opens the links; the start sets it from the home scope.</summary>
  public ITutorialManager TutorialManager { get; set; }

  public IReadOnlyList<LearnPerType> LearnPerTypes { get; }
}
