// Stand-ins for the platform's application shell, which no registry serves: the application base
// that takes its dependencies' themes and resources, and the main window host the start fills.
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Themes.Fluent;
using JetBrains.Application.StdApplicationUI;
using JetBrains.DataFlow;
using JetBrains.UI.Avalonia.MainWindow;

namespace JetBrains.UI.Avalonia.Xaml
{
  public class ApplicationXaml : global::Avalonia.Application
  {
    public List<ApplicationXaml> Dependencies { get; } = new();

    public override void Initialize()
    {
      foreach (var dependency in Dependencies)
        dependency.AddTo(this);
    }

    protected virtual void AddTo(global::Avalonia.Application application)
    {
    }
  }

  /// <summary>The theme and the shared resource keys the views use.</summary>
  public class ShellApplication : ApplicationXaml
  {
    protected override void AddTo(global::Avalonia.Application application)
    {
      application.Styles.Add(new FluentTheme());
      application.Resources["ListBoxItemHoverBackground"] = new SolidColorBrush(Color.FromRgb(0xE4, 0xEC, 0xF7));
      application.Resources["AlmostTransparent"] = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
      application.Resources["AlmostTransparentBrush"] = application.Resources["AlmostTransparent"];
    }
  }
}

namespace JetBrains.Standalone.Shell.Avalonia.Xaml
{
  public class StandaloneApplication : JetBrains.UI.Avalonia.Xaml.ApplicationXaml;
}

namespace JetBrains.Common.UI.Avalonia.Xaml
{
  public class DotCommonApplication : JetBrains.UI.Avalonia.Xaml.ApplicationXaml;
}

namespace JetBrains.Profiler.InternalLauncher.Avalonia.Xaml
{
  public class ProfilingControllerApplication : JetBrains.UI.Avalonia.Xaml.ApplicationXaml;
}

namespace JetBrains.UI.Avalonia.MainWindow
{
  public interface IAvaloniaMainWindow
  {
    IProperty<Window> AvaloniaWindow { get; }
  }
}

namespace JetBrains.Application.StdApplicationUI
{
  public interface IMainWindow<TWindow>
  {
    IProperty<TWindow> PrimaryWindow { get; }
  }
}

namespace JetBrains.Platform.UIInteractive.Avalonia.Shell
{
  /// <summary>The one main window, under both names the components ask for it by.</summary>
  public class MainWindowHost : IAvaloniaMainWindow, IMainWindow<Window>
  {
    public IProperty<Window> AvaloniaWindow { get; } = new Property<Window>("MainWindow");

    public IProperty<Window> PrimaryWindow => AvaloniaWindow;
  }
}
