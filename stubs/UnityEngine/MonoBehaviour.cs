// Stand-in for UnityEngine.MonoBehaviour: a script component. The player loop sends its messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy...) and runs its coroutines and Invokes.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool enableSent;
		[NonSerialized] internal bool dying;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Player.StartCoroutine(routine, this, false);
		}

		public void StopAllCoroutines() {
			Player.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time) {
			Player.Invoke(this, methodName, time);
		}
	}
}
