// Stand-ins for the platform's annotations, logging and path helpers, which no registry serves.
using System;
using System.IO;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class NotNullAttribute : Attribute;

  [AttributeUsage(AttributeTargets.All)]
  public sealed class CanBeNullAttribute : Attribute;

  [AttributeUsage(AttributeTargets.All)]
  public sealed class LocalizationRequiredAttribute(bool required) : Attribute
  {
    public bool Required { get; } = required;
  }
}

namespace JetBrains.Util
{
  public interface ILogger;

  public class FileSystemPath
  {
    private FileSystemPath(string fullPath) => FullPath = fullPath;

    public static FileSystemPath Empty { get; } = new(null);

    public string FullPath { get; }

    public bool IsEmpty => FullPath == null;

    /// <summary>The path, or <see cref="Empty"/> when the text is no valid path.</summary>
    public static FileSystemPath TryParse(string path)
    {
      try
      {
        return string.IsNullOrWhiteSpace(path) ? Empty : new FileSystemPath(Path.GetFullPath(path));
      }
      catch (Exception e) when (e is ArgumentException or NotSupportedException or PathTooLongException)
      {
        return Empty;
      }
    }

    public override string ToString() => FullPath ?? "";
  }

  public static class FileSystemPathEx
  {
    public static bool IsValidAndExistFile(this FileSystemPath path) => path is { IsEmpty: false } && File.Exists(path.FullPath);
  }
}

namespace JetBrains.Util.Logging
{
  public class Logger : JetBrains.Util.ILogger
  {
    private Logger(string name) => Name = name;

    public string Name { get; }

    public static Logger Root { get; } = new("Root");

    public static JetBrains.Util.ILogger GetLogger(string name) => new Logger(name);
  }
}
