// Stand-in for the platform's lifetimes library, which no registry serves: a lifetime ends once,
// running its termination actions in reverse order, and nested lifetimes end with their parent.
using System;
using System.Collections.Generic;

namespace JetBrains.Lifetimes
{
  public class Lifetime
  {
    private readonly List<Action> myActions = new();

    public static Lifetime Eternal { get; } = new();

    public bool IsAlive { get; private set; } = true;

    public void OnTermination(Action action)
    {
      if (this == Eternal) return;
      if (IsAlive) myActions.Add(action);
      else action();
    }

    /// <summary>Runs <paramref name="open"/> now and <paramref name="close"/> with its result when the lifetime ends.</summary>
    public T Bracket<T>(Func<T> open, Action<T> close)
    {
      var value = open();
      OnTermination(() => close(value));
      return value;
    }

    internal void Terminate()
    {
      if (!IsAlive) return;
      IsAlive = false;
      for (var i = myActions.Count - 1; i >= 0; i--)
        myActions[i]();
      myActions.Clear();
    }
  }

  public class LifetimeDefinition
  {
    public LifetimeDefinition(Lifetime parent = null)
    {
      parent?.OnTermination(Terminate);
    }

    public Lifetime Lifetime { get; } = new();

    public void Terminate() => Lifetime.Terminate();
  }
}
