// Stand-in for UnityEngine's YieldInstruction, Coroutine, WaitForSeconds and AsyncOperation: what a
// coroutine can wait for on the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;

		public bool isDone { get { return done; } }

		internal void Finish() {
			done = true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal int lastStepFrame;
		internal bool done;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner) {
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool IsReady() {
			object wait = waitingFor;
			if (wait == null)
				return true;
			if (wait is WaitForSeconds)
				return Time.Reached(resumeAt);
			if (wait is Coroutine other)
				return other.done;
			if (wait is AsyncOperation operation)
				return operation.isDone;
			if (wait is WWW www)
				return www.isDone;
			return true;
		}

		// Runs until the next yield; a nested IEnumerator runs inside it to its end.
		internal void Step() {
			lastStepFrame = Time.frameCount;
			while (stack.Count > 0) {
				IEnumerator top = stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				}
				catch (Exception e) {
					End(e);
					return;
				}
				if (!moved) {
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) {
					stack.Push(nested);
					continue;
				}
				waitingFor = current;
				// Time.time here counts frames and ignores timeScale, so the wait ends after the
				// same number of frames at any timeScale, unlike Unity, where WaitForSeconds runs
				// on scaled time.
				if (current is WaitForSeconds wait)
					resumeAt = Time.time + wait.seconds;
				return;
			}
			End(null);
		}

		void End(Exception error) {
			done = true;
			Player.ForgetCoroutine(this);
			if (error != null)
				Debug.LogException(error);
		}
	}
}
