// Stand-ins for platform services the scopes register but that no page of this program uses, and a
// plain presenter control; no registry serves them.
namespace JetBrains.UI.Avalonia.Icons.ThemedIconManager
{
  public interface IAvaloniaThemedIconManager;

  public class AvaloniaThemedIconManager : IAvaloniaThemedIconManager;
}

namespace JetBrains.Common.UI.Avalonia.Components
{
  public class PublishGlobalXamlResources;

  public class GlobalThrowExceptionAction;
}

namespace JetBrains.Common.Util.Shell.IconExtractor
{
  public interface IAsyncAppIconExtractor;

  public class AvaloniaAppIconExtractor : IAsyncAppIconExtractor;
}

namespace JetBrains.Profiler.Editor.Windows.ViewModel.Interface
{
  public interface INamingProvider;
}

namespace JetBrains.Profiler.Editor.Windows.ViewModel.Impl
{
  public class DefaultNamingProvider : Interface.INamingProvider
  {
    public static DefaultNamingProvider Instance { get; } = new();
  }
}

namespace JetBrains.UI.Feedback
{
  public interface IFeedbackCenterHostFactory;
}

namespace JetBrains.Standalone.Shell.Avalonia.Dialogs.Feedback
{
  public class FeedbackCenterHostFactory : JetBrains.UI.Feedback.IFeedbackCenterHostFactory;
}

namespace JetBrains.Standalone.Shell.Avalonia.Controls.StatusBar
{
  public class StatusBarVm;
}

namespace JetBrains.Profiler.Launcher
{
  public interface IElevationManager;

  public class ElevationManager : IElevationManager;

  public interface IProfileTargetElevationManager;

  public class ProfileTargetElevationManager : IProfileTargetElevationManager;

  public interface ICoreHostOptionsProvider;

  public class CoreHostOptionsProvider : ICoreHostOptionsProvider;
}

namespace JetBrains.UI.Avalonia.Controls.Common
{
  using System;
  using global::Avalonia.Controls;

  public class DataPresenter : ContentControl
  {
    protected override Type StyleKeyOverride => typeof(ContentControl);
  }
}
