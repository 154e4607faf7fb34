// Stand-in for UniRx.ReactiveProperty<T>: a value whose subscribers get the current value and each change.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public class ReactiveProperty<T> : IObservable<T>
	{
		T current;
		readonly List<IObserver<T>> observers = new List<IObserver<T>>();

		public ReactiveProperty() {
		}

		public T Value {
			get { return current; }
			set {
				if (EqualityComparer<T>.Default.Equals(current, value))
					return;
				current = value;
				foreach (IObserver<T> observer in observers.ToArray())
					observer.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer) {
			observers.Add(observer);
			observer.OnNext(current);
			return System.Reactive.Disposables.Disposable.Create(() => observers.Remove(observer));
		}

		public override string ToString() {
			return current == null ? "(null)" : current.ToString();
		}
	}
}
