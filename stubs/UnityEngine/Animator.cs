// Stand-in for UnityEngine.Animator and Animation: no clips are played; the state asked for and the
// parameters are kept, so the code reads back what it set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		float playSpeed = 1f;
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
		[NonSerialized] string state = string.Empty;

		public float speed {
			get { return playSpeed; }
			set { playSpeed = value; }
		}

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}

		public bool GetBool(string name) {
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		// A trigger stays set until a state is played, as a transition would consume it.
		public void SetTrigger(string name) {
			triggers.Add(name);
		}

		public void Play(string stateName) {
			state = stateName;
			triggers.Clear();
		}
	}

	public class Animation : Behaviour
	{
		bool autoPlay = true;

		public bool playAutomatically {
			get { return autoPlay; }
			set { autoPlay = value; }
		}
	}
}
