/*
 * Code-behind for the remote connections dialog view, which loads its markup on construction.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Views
{
  public class RemoteConnectionsDialogView : UserControl
  {
    public RemoteConnectionsDialogView()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }
  }
}
