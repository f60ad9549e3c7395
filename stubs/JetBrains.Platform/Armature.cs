// Stand-in for the dependency container the scopes are written against, which no registry serves:
// a builder looks a type up in its own entries first, then in its parents'; a class with no entry is
// built by its widest public constructor, an interface with no entry fails.
using System;
using System.Collections.Generic;
using System.Linq;
using BeatyBit.Armature;
using JetBrains.Lifetimes;

namespace BeatyBit.Armature
{
  public static class ForParameter
  {
    public static ParameterMatcher OfType<T>() => new(typeof(T));
  }

  public class ParameterMatcher
  {
    internal ParameterMatcher(Type type) => Type = type;

    internal Type Type { get; }

    internal object Value { get; private set; }

    public ParameterMatcher UseValue(object value)
    {
      Value = value;
      return this;
    }
  }
}

namespace BeatyBit.Armature.Core
{
  public class Builder
  {
    private readonly Builder[] myParents;
    private readonly Dictionary<Type, Entry> myEntries = new();

    public Builder(params Builder[] parents) => myParents = parents;

    public Tuner<T> Treat<T>()
    {
      var entry = new Entry();
      myEntries[typeof(T)] = entry;
      return new Tuner<T>(entry);
    }

    /// <summary>Replaces the entry that <typeparamref name="T"/> may already have.</summary>
    public Tuner<T> TreatOverride<T>() => Treat<T>();

    public object Build(Type type) => Build(type, null, "the caller");

    internal object Build(Type type, Entry arguments, string requester)
    {
      var (owner, entry) = Find(type);
      if (entry == null)
        return owner.Construct(type, arguments, requester);
      if (entry.Singleton && entry.IsCreated)
        return entry.Instance;
      var instance = entry.Factory(owner, type);
      if (entry.Singleton)
      {
        entry.Instance = instance;
        entry.IsCreated = true;
        if (instance is IDisposable disposable)
          entry.Lifetime?.OnTermination(disposable.Dispose);
      }
      return instance;
    }

    internal object Construct(Type type, Entry entry, string requester)
    {
      if (type.IsInterface || type.IsAbstract)
        throw new InvalidOperationException($"{type.FullName} has no registration; it was asked for by {requester}.");
      var constructor = type.GetConstructors().OrderByDescending(e => e.GetParameters().Length).FirstOrDefault()
                        ?? throw new InvalidOperationException($"{type.FullName} has no public constructor.");
      var arguments = constructor.GetParameters().Select(parameter =>
      {
        var given = entry?.Arguments.FirstOrDefault(e => e is ParameterMatcher m
          ? m.Type == parameter.ParameterType
          : parameter.ParameterType.IsInstanceOfType(e));
        if (given != null) return given is ParameterMatcher matcher ? matcher.Value : given;
        if (parameter.ParameterType == typeof(Lifetime)) return entry?.Lifetime ?? Lifetime.Eternal;
        return Build(parameter.ParameterType, null, type.FullName);
      }).ToArray();
      return constructor.Invoke(arguments);
    }

    private (Builder, Entry) Find(Type type)
    {
      if (myEntries.TryGetValue(type, out var entry)) return (this, entry);
      foreach (var parent in myParents)
      {
        var found = parent.Find(type);
        if (found.Item2 != null) return found;
      }
      return (this, null);
    }

    internal class Entry
    {
      public Func<Builder, Type, object> Factory;
      public readonly List<object> Arguments = new();
      public bool Singleton;
      public bool IsCreated;
      public object Instance;
      public Lifetime Lifetime;
    }
  }

  public class Tuner<T>
  {
    private readonly Builder.Entry myEntry;

    internal Tuner(Builder.Entry entry)
    {
      myEntry = entry;
      AsIs();
    }

    public Tuner<T> AsIs() => Set((builder, type) => builder.Construct(type, myEntry, type.FullName));

    /// <summary>Resolves <typeparamref name="TImpl"/> through the builders, so it reaches that type's own entry if it has one.</summary>
    public Tuner<T> AsCreated<TImpl>() where TImpl : T =>
      Set((builder, type) => builder.Build(typeof(TImpl), myEntry, type.FullName));

    public Tuner<T> As<TImpl>() where TImpl : T => AsCreated<TImpl>();

    public Tuner<T> AsCreatedWith(Func<T> create) => Set((_, _) => create());

    public Tuner<T> AsCreatedWith<TDependency>(Func<TDependency, T> create) =>
      Set((builder, type) => create((TDependency)builder.Build(typeof(TDependency), null, type.FullName)));

    public Tuner<T> AsInstance(T instance)
    {
      myEntry.Instance = instance;
      myEntry.IsCreated = true;
      return AsSingleton();
    }

    public Tuner<T> UsingArguments(params object[] arguments)
    {
      myEntry.Arguments.AddRange(arguments);
      return this;
    }

    public Tuner<T> AsSingleton()
    {
      myEntry.Singleton = true;
      return this;
    }

    /// <summary>One instance, given <paramref name="lifetime"/> for its Lifetime parameters and disposed when it ends.</summary>
    public Tuner<T> AsSingleton(Lifetime lifetime)
    {
      myEntry.Lifetime = lifetime;
      return AsSingleton();
    }

    private Tuner<T> Set(Func<Builder, Type, object> factory)
    {
      myEntry.Factory = factory;
      return this;
    }
  }
}

namespace JetBrains.Common.ArmatureExtension
{
  using BeatyBit.Armature.Core;

  public static class ArmatureEx
  {
    /// <summary>Tunes the entry by the current OS; macOS takes <paramref name="onUnix"/> when it has no tuning of its own.</summary>
    public static Tuner<T> TreatCrossPlatform<T>(this Builder builder, Action<Tuner<T>> onWindows, Action<Tuner<T>> onUnix,
      Action<Tuner<T>> onMac = null)
    {
      var tuner = builder.Treat<T>();
      if (OperatingSystem.IsWindows()) onWindows(tuner);
      else if (OperatingSystem.IsMacOS() && onMac != null) onMac(tuner);
      else onUnix(tuner);
      return tuner;
    }
  }
}
