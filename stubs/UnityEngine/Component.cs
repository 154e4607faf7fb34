// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: what is attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] GameObject owner;

		internal void Attach(GameObject go) {
			owner = go;
		}

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		// Sets the references a blank scene object of this kind carries (a Button its Image...).
		internal virtual void FillBlank() {
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour behaviour && !destroyed)
					Player.RefreshBehaviour(behaviour);
			}
		}
	}
}
