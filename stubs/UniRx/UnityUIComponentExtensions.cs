// Stand-in for UniRx.UnityUIComponentExtensions: UI events as observables.
using System;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		// Each click of the button.
		public static IObservable<Unit> OnClickAsObservable(this Button button) {
			return Rx.Create<Unit>(observer => {
				Button.ButtonClickedEvent clicked = button.onClick;
				UnityAction listener = () => observer.OnNext(Unit.Default);
				clicked.AddListener(listener);
				return Disposable.Create(() => clicked.RemoveListener(listener));
			});
		}

		// The current normalized position at once, then each change.
		public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect) {
			return Rx.Create<Vector2>(observer => {
				// This stub sends the current position when subscribed; UniRx's ScrollRect version
				// only passes on onValueChanged events.
				observer.OnNext(scrollRect.normalizedPosition);
				ScrollRect.ScrollRectEvent changed = scrollRect.onValueChanged;
				UnityAction<Vector2> listener = value => observer.OnNext(value);
				changed.AddListener(listener);
				return Disposable.Create(() => changed.RemoveListener(listener));
			});
		}
	}
}
