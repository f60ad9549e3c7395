// Stand-in for the platform's data pipes, which no registry serves: read-only values that tell their
// subscribers about changes, made from properties, events and other pipes.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.DataPipes
{
  public interface IDataProvider<out T>
  {
    T Value { get; }

    void Subscribe(Lifetime lifetime, Action<T> action, bool executeNow = true);
  }

  public class DataProvider<T> : IDataProvider<T>
  {
    private readonly Func<T> myGetter;
    private readonly Action<Lifetime, Action<T>> mySubscribe;

    public DataProvider(Func<T> getter, Action<Lifetime, Action<T>> subscribe)
    {
      myGetter = getter;
      mySubscribe = subscribe;
    }

    public T Value => myGetter();

    public void Subscribe(Lifetime lifetime, Action<T> action, bool executeNow = true)
    {
      if (executeNow) action(Value);
      mySubscribe(lifetime, action);
    }
  }

  public static class DataProviderEx
  {
    public static IDataProvider<T> ToDataProvider<T>(this IProperty<T> property) =>
      new DataProvider<T>(() => property.Value, (lifetime, action) =>
      {
        var advised = false;
        property.Change.Advise(lifetime, args =>
        {
          if (advised) action(args.New);
          advised = true;
        });
      });

    public static IDataProvider<TResult> Transform<T, TResult>(this IDataProvider<T> source, Func<T, TResult> transform)
    {
      var result = new Property<TResult>("Transform");
      source.Subscribe(Lifetime.Eternal, value => result.Value = transform(value));
      return result.ToDataProvider();
    }

    /// <summary>A value read by <paramref name="getter"/> again each time the source raises the event.</summary>
    public static IDataProvider<T> AsDataProviderWithEventHandler<TSource, T>(this TSource source, Func<TSource, T> getter,
      Action<TSource, EventHandler> subscribe, Action<TSource, EventHandler> unsubscribe) =>
      new DataProvider<T>(() => getter(source), (lifetime, action) =>
      {
        EventHandler handler = (_, _) => action(getter(source));
        subscribe(source, handler);
        lifetime.OnTermination(() => unsubscribe(source, handler));
      });

    /// <summary>Follows the current inner provider; with <paramref name="notifyOnOuterChange"/> a new inner provider's value is passed on at once.</summary>
    public static IDataProvider<T> Flatten<T>(this IDataProvider<IDataProvider<T>> source, bool notifyOnOuterChange) =>
      new DataProvider<T>(() => source.Value == null ? default : source.Value.Value, (lifetime, action) =>
      {
        LifetimeDefinition inner = null;
        var first = true;
        source.Subscribe(lifetime, provider =>
        {
          inner?.Terminate();
          inner = new LifetimeDefinition(lifetime);
          var executeNow = notifyOnOuterChange && !first;
          first = false;
          if (provider != null) provider.Subscribe(inner.Lifetime, action, executeNow);
          else if (executeNow) action(default);
        });
      });
  }
}
