/*
 * Application class derived from ApplicationXaml whose constructor loads the XAML markup paired
 * with it, so that markup applies from creation.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using JetBrains.UI.Avalonia.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Xaml
{
  public class Application: ApplicationXaml
  {
    public Application()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
