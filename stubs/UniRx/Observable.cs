// Stand-in for UniRx.Observable: the sources and operators the game uses. Sources that depend on frames
// or game time (EveryUpdate, FromCoroutine, FromMicroCoroutine, Timer, Delay, DelaySubscription) run
// on the Unity player stand-in's loop; the other operators are System.Reactive's. Subscribe is
// System.Reactive's (namespace System).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class Observable
	{
		// Emits 0, 1, 2... once a frame, from the next frame on.
		public static IObservable<long> EveryUpdate() {
			return Rx.Create<long>(observer => {
				long count = 0;
				return Player.AddUpdate(() => observer.OnNext(count++));
			});
		}

		// Runs the routine as a coroutine of no object (its first step at once); when it ends: one
		// OnNext, then OnCompleted. Disposing stops it.
		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) {
			return FromRoutine(coroutine, false);
		}

		// As FromCoroutine, with the first step on the next frame (UniRx runs micro coroutines from its own update).
		public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine) {
			return FromRoutine(coroutine, true);
		}

		static IObservable<Unit> FromRoutine(Func<IEnumerator> coroutine, bool deferFirst) {
			return Rx.Create<Unit>(observer => {
				BooleanDisposable cancel = new BooleanDisposable();
				UnityEngine.Coroutine running = Player.StartCoroutine(Wrap(coroutine(), observer, cancel), null, deferFirst);
				return Disposable.Create(() => {
					cancel.Dispose();
					Player.StopCoroutine(running);
				});
			});
		}

		static IEnumerator Wrap(IEnumerator routine, IObserver<Unit> observer, BooleanDisposable cancel) {
			while (!cancel.IsDisposed) {
				bool hasNext;
				try {
					hasNext = routine.MoveNext();
				}
				catch (Exception e) {
					observer.OnError(e);
					yield break;
				}
				if (!hasNext)
					break;
				yield return routine.Current;
			}
			if (!cancel.IsDisposed) {
				observer.OnNext(Unit.Default);
				observer.OnCompleted();
			}
		}

		// Emits 0 once dueTime of game time has passed, then completes.
		public static IObservable<long> Timer(TimeSpan dueTime) {
			return Rx.Create<long>(observer => {
				float due = UnityEngine.Time.time + (float)dueTime.TotalSeconds;
				IDisposable hook = null;
				hook = Player.AddUpdate(() => {
					if (!UnityEngine.Time.Reached(due))
						return;
					hook.Dispose();
					observer.OnNext(0L);
					observer.OnCompleted();
				});
				return hook;
			});
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) {
			return Rx.Where(source, predicate);
		}

		public static IObservable<T> First<T>(this IObservable<T> source) {
			return Rx.FirstAsync(source);
		}

		// Subscribes again each time the source completes.
		public static IObservable<T> Repeat<T>(this IObservable<T> source) {
			return Rx.Repeat(source);
		}

		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) {
			return Rx.Do(source, onNext);
		}

		public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) {
			return Rx.Do(source, _ => { }, onCompleted);
		}

		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) {
			return Rx.DistinctUntilChanged(source);
		}

		// Passes each notification on after dueTime of game time (errors at once).
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) {
			return Rx.Create<T>(observer => {
				float delay = (float)dueTime.TotalSeconds;
				Queue<KeyValuePair<float, Action>> pending = new Queue<KeyValuePair<float, Action>>();
				IDisposable hook = Player.AddUpdate(() => {
					while (pending.Count > 0 && UnityEngine.Time.Reached(pending.Peek().Key))
						pending.Dequeue().Value();
				});
				IDisposable subscription = source.Subscribe(
					x => pending.Enqueue(new KeyValuePair<float, Action>(UnityEngine.Time.time + delay, () => observer.OnNext(x))),
					observer.OnError,
					() => pending.Enqueue(new KeyValuePair<float, Action>(UnityEngine.Time.time + delay, observer.OnCompleted)));
				return new CompositeDisposable(subscription, hook);
			});
		}

		// Subscribes to the source once dueTime of game time has passed.
		public static IObservable<T> DelaySubscription<T>(this IObservable<T> source, TimeSpan dueTime) {
			return Rx.Create<T>(observer => {
				float due = UnityEngine.Time.time + (float)dueTime.TotalSeconds;
				SerialDisposable inner = new SerialDisposable();
				IDisposable hook = null;
				hook = Player.AddUpdate(() => {
					if (!UnityEngine.Time.Reached(due))
						return;
					hook.Dispose();
					inner.Disposable = source.Subscribe(observer);
				});
				return new CompositeDisposable(hook, inner);
			});
		}
	}
}
