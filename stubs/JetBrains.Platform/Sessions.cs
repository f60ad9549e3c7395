// Stand-in for the profiler's session host and snapshot viewer, which no registry serves: a session
// runs the target process unprofiled, and at its end writes a snapshot file holding only a header
// (the profiling type and the measured duration); the viewer shows that header.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;
using JetBrains.DotTrace.Sessions;
using JetBrains.Util;

namespace JetBrains.DotTrace.Sessions
{
  public interface ISessionsCollection
  {
    IDataProvider<bool> HasProfilingSession { get; }
  }

  public class SessionsCollection : ISessionsCollection
  {
    private readonly Property<bool> myHasProfilingSession = new("HasProfilingSession");

    public SessionsCollection() => HasProfilingSession = myHasProfilingSession.ToDataProvider();

    public IDataProvider<bool> HasProfilingSession { get; }

    /// <summary>Runs the process as the session; when it ends, writes its snapshot into the folder and returns the snapshot's path.</summary>
    public async Task<string> RunAsync(string path, string arguments, string profilingType, string snapshotFolder)
    {
      var stopwatch = Stopwatch.StartNew();
      using var process = Process.Start(new ProcessStartInfo(path, arguments ?? "") { UseShellExecute = false });
      myHasProfilingSession.Value = true;
      try
      {
        await process!.WaitForExitAsync();
        Directory.CreateDirectory(snapshotFolder);
        var extension = profilingType == "Timeline" ? ".dtt" : ".dtp";
        var snapshot = Path.Combine(snapshotFolder, $"{Path.GetFileNameWithoutExtension(path)} {DateTime.Now:yyyy-MM-dd HH-mm-ss}{extension}");
        SnapshotHeader.Write(snapshot, profilingType, stopwatch.Elapsed);
        return snapshot;
      }
      finally
      {
        myHasProfilingSession.Value = false;
      }
    }
  }

  public record SnapshotHeader(string ProfilingType, TimeSpan Duration)
  {
    private const string Signature = "PROFILER SNAPSHOT";

    public static void Write(string path, string profilingType, TimeSpan duration) =>
      File.WriteAllLines(path, [Signature, profilingType, duration.ToString("c", CultureInfo.InvariantCulture)]);

    /// <exception cref="InvalidDataException">The file has no snapshot header.</exception>
    public static SnapshotHeader Read(string path)
    {
      var lines = File.ReadLines(path).Take(3).ToArray();
      if (lines.Length < 3 || lines[0] != Signature || !TimeSpan.TryParse(lines[2], CultureInfo.InvariantCulture, out var duration))
        throw new InvalidDataException($"{Path.GetFileName(path)} is not a snapshot.");
      return new SnapshotHeader(lines[1], duration);
    }
  }
}

namespace JetBrains.Common.Util.Shell.Viewers
{
  public class OpenSnapshotUtil
  {
    public enum Result
    {
      Success,
      Failure
    }

    public bool CanOpenInExternalViewer(FileSystemPath path) =>
      path.IsValidAndExistFile() && Path.GetExtension(path.FullPath).ToLowerInvariant() is ".dtp" or ".dtt";

    /// <summary>Shows the snapshot in a viewer window, or its error in an error window.</summary>
    public Result OpenInExternalViewerOrShowError(FileSystemPath path)
    {
      try
      {
        var header = SnapshotHeader.Read(path.FullPath);
        Show(Path.GetFileName(path.FullPath), $"{header.ProfilingType}\n{header.Duration}");
        return Result.Success;
      }
      catch (Exception e) when (e is IOException or InvalidDataException or UnauthorizedAccessException or ArgumentException)
      {
        Show("Cannot open the snapshot", e.Message);
        return Result.Failure;
      }
    }

    private static void Show(string title, string text) =>
      new Window { Title = title, Width = 360, Height = 160, Content = new TextBlock { Text = text, Margin = new Avalonia.Thickness(12) } }.Show();
  }
}
