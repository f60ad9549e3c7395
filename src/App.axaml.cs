/*
 * Application class that loads its paired XAML markup as soon as the application object is
 * constructed.
 */
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Markup.Xaml;
using global::Avalonia.Styling;

namespace JetBrains.dotTrace.Home.GUI.Avalonia
{
  public class App : global::Avalonia.Application
  {
    public App()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
