/*
 * Checks behind the home pages. A snapshot is valid when its file exists and its header reads
 * without an I/O, format or access error, and that error's message becomes the reason. An
 * application path must be non-blank and name an existing file, and a null result means no error.
 */
using System;
using System.IO;
using JetBrains.DotTrace.Sessions;
using JetBrains.Profiler.Home.Presentation.Validation;

namespace JetBrains.dotTrace.Home.Presentation.Validation;

public class DotTraceSnapshotValidationFactory : ISnapshotValidationFactory
{
  public SnapshotValidation Validate(string snapshotPath)
  {
    if (!File.Exists(snapshotPath))
      return new SnapshotValidation(false, "The snapshot file does not exist");
    try
    {
      SnapshotHeader.Read(snapshotPath);
      return new SnapshotValidation(true, null);
    }
    catch (Exception e) when (e is IOException or InvalidDataException or UnauthorizedAccessException)
    {
      return new SnapshotValidation(false, e.Message);
    }
  }
}

public class ProfilingOptionsValidationController : IProfilingOptionsValidationController
{
  public string Validate(string applicationPath)
  {
    if (string.IsNullOrWhiteSpace(applicationPath))
      return "Specify the application to profile";
    return File.Exists(applicationPath) ? null : $"The application does not exist: {applicationPath}";
  }
}
