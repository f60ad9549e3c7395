namespace JetBrains.Profiler.Home.Presentation.Models
{
  /// <summary>A page of the home window, listed in its menu under the title.</summary>
  public interface IContentMenuItem
  {
    string Title { get; }
  }

  public class MenuModel;

  public interface ISnapshotListModel;

  public interface IProfilingConfiguration;
}

namespace JetBrains.Profiler.Home.Presentation.Interface.Models
{
  public interface IProfilingUiState;

  public interface IProfilingTemplateFilterContainer;

  public interface ISupportedHomeFeatures;

  public class SupportedHomeFeatures(bool profileApplications, bool openSnapshots, bool settings, bool remoteProfiling) : ISupportedHomeFeatures;
}

namespace JetBrains.Profiler.Home.Presentation.Interface.Services
{
  using System;

  public interface IProfilingSession;

  public interface IProfileConfigurationProvider
  {
    string SnapshotFolder { get; }
  }

  public interface IRunningProcessesModeController;

  public interface IRunningProcessCommand;

  public interface IViewModelFactory
  {
    object Create(Type viewModelType);
  }
}

namespace JetBrains.Profiler.Home.Presentation.Interface.ViewModels
{
  using JetBrains.Profiler.Home.Presentation.ViewModels.Interfaces;

  public interface IMainHomeVm
  {
    IMenuVm Menu { get; }
  }

  public interface IFooterBar;
}

namespace JetBrains.Profiler.Home.Presentation.Interface.Common.KeyboardNavigation
{
  public interface IKeyboardNavigationSettings;
}

namespace JetBrains.Profiler.Home.Presentation.ViewModels.Interfaces
{
  using System.Collections.Generic;
  using JetBrains.DataFlow;
  using JetBrains.Profiler.Home.Presentation.Models;

  public interface IMenuVm
  {
    IReadOnlyList<IContentMenuItem> Items { get; }

    IProperty<IContentMenuItem> SelectedItem { get; }
  }
}

namespace JetBrains.Profiler.Home.Presentation.Common.Controls.Dialogs
{
  using System.Threading.Tasks;

  public interface IDialogService
  {
    /// <summary>Shows the content in a dialog over the main window; completes when the dialog closes.</summary>
    Task ShowDialog(object content, string title);
  }
}

namespace JetBrains.Profiler.Home.Presentation.Validation
{
  public record SnapshotValidation(bool IsValid, string Reason);

  public interface ISnapshotValidationFactory
  {
    SnapshotValidation Validate(string snapshotPath);
  }

  public interface IProfilingOptionsValidationController
  {
    /// <summary>Why the application can't be profiled, or null when it can.</summary>
    string Validate(string applicationPath);
  }
}

namespace JetBrains.Profiler.Home.Presentation.Assets
{
  /// <summary>An icon by name; one app-wide template draws every icon (missing art is a blank placeholder).</summary>
  public sealed record ThemedIcon(string Name);

  public static class ThemedIcons
  {
    public static readonly ThemedIcon Edit = new(nameof(Edit));
    public static readonly ThemedIcon Remove = new(nameof(Remove));
  }
}
