// Stand-in for UniRx: hands on to System.Reactive, with timers on a scheduler that the frame loop
// advances by real (unscaled) time, so callbacks run on the frame loop and Time.timeScale does not
// pause them.
using System;
using System.Reactive.Concurrency;

namespace UniRx
{
    public static class Observable
    {
        internal static readonly HistoricalScheduler scheduler = new HistoricalScheduler();

        public static IObservable<long> Timer(TimeSpan dueTime) => System.Reactive.Linq.Observable.Timer(dueTime, scheduler);
        public static IObservable<T> Repeat<T>(this IObservable<T> source) => System.Reactive.Linq.Observable.Repeat(source);
    }

    public class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable disposables = new System.Reactive.Disposables.CompositeDisposable();
        public void Add(IDisposable item) => disposables.Add(item);
        public void Dispose() => disposables.Dispose();
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}
