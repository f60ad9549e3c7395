/*
 * Supplies the Settings page labels through one shared instance. Each property passes its own name
 * to Text through CallerMemberName, and Text puts a space wherever a lowercase letter is followed
 * by an uppercase one.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace JetBrains.dotTrace.Home.GUI.Avalonia;

/// <summary>
/// The labels of the Settings page, each the words of its property's name.
/// </summary>
public class DotTraceSettingsViewBindingSource
{
  public static DotTraceSettingsViewBindingSource Instance { get; } = new();

  public string Header => Text();
  public string Sdp => Text();
  public string EnableSdp => Text();
  public string UrlFeatureGroup => Text();
  public string CaptureFilterationGroup => Text();
  public string HotCodeGroup => Text();
  public string EventBasedSamplingGroup => Text();
  public string Configurations => Text();
  public string Diagnostics => Text();
  public string TraceFileSection => Text();
  public string ProfilingDataSection => Text();
  public string ProfilingDataEnvVar => Text();
  public string KeyShortcutsGroup => Text();
  public string LeaderKey => Text();
  public string LeaderKeyText => Text();

  /// <summary>
  /// For example, EnableSdp gives "Enable Sdp" and Sdp stays "Sdp". A run of capitals is not split,
  /// and each read builds a new string.
  /// </summary>
  private static string Text([CallerMemberName] string name = null) => Regex.Replace(name!, "(?<=[a-z])(?=[A-Z])", " ");
}
