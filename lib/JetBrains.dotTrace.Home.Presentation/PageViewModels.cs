/*
 * View models of the home window's pages: About, Tutorials, Settings and Profile. The Profile page
 * holds the chosen options, the application path and the arguments. RunCommand starts RunAsync,
 * which asks the validation controller first and only then hands the selected profiling type, path
 * and arguments to the launcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JetBrains.DataFlow;
using JetBrains.dotTrace.Home.Presentation.Services;
using JetBrains.dotTrace.Home.Presentation.ViewModels;
using JetBrains.Profiler.Home.Presentation.Interface.ViewModels;
using JetBrains.Profiler.Home.Presentation.Models;
using JetBrains.Profiler.Home.Presentation.Validation;
using JetBrains.Profiler.Home.Presentation.ViewModels;

namespace JetBrains.dotTrace.Home.Presentation.ViewModels
{
  public class DotTraceAboutVm : IContentMenuItem
  {
    public string Title => "About";

    /// <summary>
    /// With no entry assembly or version, the text ends after "Version ".
    /// </summary>
    public string Version { get; } = $"Version {Assembly.GetEntryAssembly()?.GetName().Version}";

    /// <summary>The anonymous information about this machine.</summary>
    public IReadOnlyList<string> InfoLines { get; } =
    [
      $"OS: {RuntimeInformation.OSDescription}",
      $"Runtime: {RuntimeInformation.FrameworkDescription}",
      $"Culture: {CultureInfo.CurrentUICulture.DisplayName}"
    ];
  }

  public class DotTraceTutorialsVm : IContentMenuItem
  {
    public string Title => "Tutorials";
  }

  public class DotTraceSettingsVm : IContentMenuItem
  {
    public string Title => "Settings";

    public bool UrlFilterationEnableSdp { get; set; }
  }

  public class DotTraceModeSwitchFooterViewModel : IFooterBar;
}

namespace JetBrains.dotTrace.Home.Presentation.ViewModels.ChangeMode
{
  public class DotTraceChangeModeViewModel;

  public class UnrealProfilingVm;

  public class UnityProfilingVm;
}

namespace JetBrains.dotTrace.Home.Presentation.ContentMenu
{
  /// <summary>
  /// The Profile page: the application to profile, its options and Run.
  /// </summary>
  public class DotTraceModeSwitchMenuItem : IContentMenuItem
  {
    private readonly IProfilingOptionsValidationController myValidationController;
    private readonly IProfilingLauncher myLauncher;

    public DotTraceModeSwitchMenuItem(DotTraceProfileOptionsVm options,
      IProfilingOptionsValidationController validationController, IProfilingLauncher launcher)
    {
      myValidationController = validationController;
      myLauncher = launcher;
      Options = options;
      // The command starts RunAsync without awaiting it, so Execute returns while the launch goes
      // on.
      RunCommand = new DelegateCommand(_ => _ = RunAsync());
    }

    public string Title => "Profile";

    public DotTraceProfileOptionsVm Options { get; }

    public IProperty<string> ApplicationPath { get; } = new Property<string>("ApplicationPath");

    public IProperty<string> Arguments { get; } = new Property<string>("Arguments");

    public IProperty<string> Error { get; } = new Property<string>("Error");

    public ICommand RunCommand { get; }

    /// <summary>Refuses an application that fails validation, with its message in Error; else profiles it until its session ends.</summary>
    public async Task RunAsync()
    {
      // Writing the result first also clears an earlier error when validation passes, since a
      // passing path yields null.
      Error.Value = myValidationController.Validate(ApplicationPath.Value);
      if (Error.Value != null) return;
      try
      {
        await myLauncher.Launch(Options.ProfilingType.SelectedProfilingType.Value.Type, ApplicationPath.Value, Arguments.Value);
      }
      catch (Exception e) when (e is Win32Exception or IOException or UnauthorizedAccessException)
      {
        // Only Win32Exception, IOException and UnauthorizedAccessException reach here; any other
        // exception leaves RunAsync.
        Error.Value = e.Message;
      }
    }
  }
}
