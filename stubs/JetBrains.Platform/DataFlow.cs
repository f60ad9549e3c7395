// Stand-in for the platform's data-flow properties, which no registry serves: a value that notifies
// its advisers (at once with the current value, then on each change) and XAML bindings ("Value").
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public interface IProperty<T> : INotifyPropertyChanged
  {
    T Value { get; set; }

    PropertyChangeSource<T> Change { get; }
  }

  public readonly record struct PropertyChangeArgs<T>(bool HasNew, T New);

  public class PropertyChangeSource<T>
  {
    private readonly List<Action<PropertyChangeArgs<T>>> myHandlers = new();
    private readonly Func<T> myCurrent;

    internal PropertyChangeSource(Func<T> current) => myCurrent = current;

    public void Advise(Lifetime lifetime, Action<PropertyChangeArgs<T>> handler)
    {
      myHandlers.Add(handler);
      lifetime.OnTermination(() => myHandlers.Remove(handler));
      handler(new PropertyChangeArgs<T>(true, myCurrent()));
    }

    internal void Fire(T value)
    {
      foreach (var handler in myHandlers.ToArray())
        handler(new PropertyChangeArgs<T>(true, value));
    }
  }

  public class Property<T> : IProperty<T>
  {
    private T myValue;

    public Property(string name, T value = default)
    {
      Name = name;
      myValue = value;
      Change = new PropertyChangeSource<T>(() => myValue);
    }

    public string Name { get; }

    public PropertyChangeSource<T> Change { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    public T Value
    {
      get => myValue;
      set
      {
        if (EqualityComparer<T>.Default.Equals(myValue, value)) return;
        myValue = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        Change.Fire(value);
      }
    }

    public override string ToString() => $"{Name}: {myValue}";
  }

  public static class PropertyEx
  {
    /// <summary>Runs the action with a lifetime that lasts while the value stays true.</summary>
    public static void WhenTrue(this IProperty<bool> property, Lifetime lifetime, Action<Lifetime> action) =>
      property.ForEachValue(lifetime, (valueLifetime, value) =>
      {
        if (value) action(valueLifetime);
      });

    public static void ForEachValue_NotNull<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> action) where T : class =>
      property.ForEachValue(lifetime, (valueLifetime, value) =>
      {
        if (value != null) action(valueLifetime, value);
      });

    private static void ForEachValue<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> action)
    {
      LifetimeDefinition current = null;
      property.Change.Advise(lifetime, args =>
      {
        current?.Terminate();
        current = new LifetimeDefinition(lifetime);
        action(current.Lifetime, args.New);
      });
    }
  }
}
