/*
 * Declares a go-to-action command on Control+Shift+A in both the VS and IDEA shortcut schemes,
 * with its text from resources and no behavior beyond AvaloniaGotoAction's.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotTrace.Home.GUI.Avalonia.Resources;
using JetBrains.Standalone.Shell.Avalonia.Obsolete.GotoByName;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Actions;

[Action(
  typeof(Strings), "GoToActionActionText",
  VsShortcuts = new[]{"Control+Shift+A"},
  IdeaShortcuts = new[]{"Control+Shift+A"}
 )]
[ZoneMarker(typeof(IInternalVisibilityZone))]
public class DotTraceHomeGotoAction : AvaloniaGotoAction
{
}
