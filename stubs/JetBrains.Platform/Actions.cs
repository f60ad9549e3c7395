// Stand-in for the platform's action system and zones, which no registry serves: every zone counts
// as present, and the shell binds each [Action] class's shortcuts on the main window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Input;

namespace JetBrains.Application.BuildScript.Application.Zones
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZoneMarkerAttribute(params Type[] zones) : Attribute
  {
    public Type[] Zones { get; } = zones;
  }

  public interface IZone;

  public interface IRequire<TZone> where TZone : IZone;

  public interface IInternalVisibilityZone : IZone;

  public interface IStandaloneAvaloniaUIEnvZone : IZone;
}

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ActionAttribute(Type resourceType, string textResourceName) : Attribute
  {
    public string[] VsShortcuts { get; set; } = [];

    public string[] IdeaShortcuts { get; set; } = [];

    /// <summary>The action's text, read from the resource type's static property of that name.</summary>
    public string Text => (string)resourceType.GetProperty(textResourceName, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
  }

  public interface IExecutableAction
  {
    void Execute(ActionContext context);
  }

  public record ActionContext(Window Window, string Text, IReadOnlyList<string> ActionTexts);

  public static class ActionShell
  {
    /// <summary>Binds the (VS scheme) shortcuts of each action class in the assembly on the window.</summary>
    public static void BindActions(Window window, Assembly assembly)
    {
      var actions = assembly.GetTypes()
        .Select(type => (type, attribute: type.GetCustomAttribute<ActionAttribute>()))
        .Where(e => e.attribute != null && typeof(IExecutableAction).IsAssignableFrom(e.type))
        .ToList();
      foreach (var (type, attribute) in actions)
      foreach (var shortcut in attribute.VsShortcuts)
        window.KeyBindings.Add(new KeyBinding
        {
          Gesture = KeyGesture.Parse(shortcut),
          Command = new ActionCommand(() => ((IExecutableAction)Activator.CreateInstance(type))
            .Execute(new ActionContext(window, attribute.Text, actions.Select(e => e.attribute.Text).ToList())))
        });
    }

    private class ActionCommand(Action execute) : ICommand
    {
      public event EventHandler CanExecuteChanged;

      public bool CanExecute(object parameter) => true;

      public void Execute(object parameter) => execute();
    }
  }
}

namespace JetBrains.Standalone.Shell.Avalonia.Obsolete.GotoByName
{
  using global::Avalonia.Layout;
  using JetBrains.Application.UI.ActionsRevised.Menu;

  /// <summary>Shows the plain list of actions under the action's text, owned by the main window.</summary>
  public class AvaloniaGotoAction : IExecutableAction
  {
    public void Execute(ActionContext context)
    {
      var panel = new StackPanel { Margin = new global::Avalonia.Thickness(8), Orientation = Orientation.Vertical };
      panel.Children.Add(new TextBlock { Text = context.Text });
      panel.Children.Add(new ListBox { ItemsSource = context.ActionTexts });
      new Window { Title = context.Text, Width = 320, Height = 240, Content = panel }.Show(context.Window);
    }
  }
}
