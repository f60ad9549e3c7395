/*
 * Declares that components in this namespace require the standalone Avalonia UI environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotTrace.Home.GUI.Avalonia.Actions;

[ZoneMarker]
public class ZoneMarker : IRequire<IStandaloneAvaloniaUIEnvZone>;
