// Stand-in for UniRx.ObserveExtensions: watches a value once a frame on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class ObserveExtensions
	{
		// From the next frame on, checks the value each frame: emits the first value and each change;
		// completes when the source is a destroyed engine object.
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class {
			return Rx.Create<TProperty>(observer => {
				bool first = true;
				TProperty last = default(TProperty);
				IDisposable hook = null;
				hook = Player.AddUpdate(() => {
					UnityEngine.Object engineObject = source as UnityEngine.Object;
					if (!ReferenceEquals(engineObject, null) && engineObject == null) {
						hook.Dispose();
						observer.OnCompleted();
						return;
					}
					TProperty value = propertySelector(source);
					if (first || !EqualityComparer<TProperty>.Default.Equals(value, last)) {
						first = false;
						last = value;
						observer.OnNext(value);
					}
				});
				return hook;
			});
		}
	}
}
