// Stand-in for UnityEngine.Animator and Animation: no clips are played; the parameters are kept, so
// the code reads back what it set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		float playSpeed = 1f;
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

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

		public void Play(string stateName) {
		}
	}

	public class Animation : Behaviour
	{
		public bool playAutomatically { get; set; } = true;
	}
}
