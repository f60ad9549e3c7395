/*
 * Factories over a Builder: each StandardFactory creates its own Builder from the given parents
 * and answers Create by building the requested type and casting the result. The scope interfaces
 * add menu item creation on top, and ProfileItemScope leaves CreateMenuItem to subclasses while
 * passing its one parent builder up.
 */
using BeatyBit.Armature.Core;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Home.Presentation.Models;

namespace JetBrains.Profiler.Home.Presentation.Assembler.Scoping;

public interface IFactory
{
  T Create<T>();
}

/// <summary>
/// A scope over its own Builder: types are looked up there first, then in the parent builders.
/// </summary>
public class StandardFactory<TFactory> : IFactory where TFactory : IFactory
{
  public StandardFactory(params Builder[] parentBuilders)
  {
    Builder = new Builder(parentBuilders);
  }

  protected Builder Builder { get; }

  /// <summary>
  /// A result that is not a T throws InvalidCastException.
  /// </summary>
  public T Create<T>() => (T)Builder.Build(typeof(T));
}

public interface IProfileItemScope : IFactory
{
  IContentMenuItem CreateMenuItem();
}

public interface ISnapshotsItemScope : IFactory
{
  IContentMenuItem CreateSnapshotsMenuItem();

  IContentMenuItem CreateSettingsMenuItem();
}

public abstract class ProfileItemScope : StandardFactory<IProfileItemScope>, IProfileItemScope
{
  protected ProfileItemScope(Lifetime lifetime, [NotNull] Builder parentBuilder) : base(parentBuilder)
  {
  }

  public abstract IContentMenuItem CreateMenuItem();
}
