// Stand-in for UniRx.Triggers.ObservableTriggerExtensions: an object's frames as an observable.
using System;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		public static IObservable<Unit> UpdateAsObservable(this Component component) {
			if (component == null)
				return Rx.Empty<Unit>();
			return component.gameObject.UpdateAsObservable();
		}

		// Emits each frame (from the next one on) while the object is active in the hierarchy;
		// completes when the object is destroyed.
		public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject) {
			return Rx.Create<Unit>(observer => {
				if (gameObject == null) {
					observer.OnCompleted();
					return Disposable.Empty;
				}
				IDisposable hook = Player.AddUpdate(() => {
					if (gameObject.activeInHierarchy)
						observer.OnNext(Unit.Default);
				});
				Action destroyed = () => {
					hook.Dispose();
					observer.OnCompleted();
				};
				gameObject.destroyListeners.Add(destroyed);
				return Disposable.Create(() => {
					hook.Dispose();
					gameObject.destroyListeners.Remove(destroyed);
				});
			});
		}
	}
}
