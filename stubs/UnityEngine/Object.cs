// Stand-in for UnityEngine.Object: the base of engine objects. A destroyed object compares equal to null,
// as in Unity; Instantiate copies a whole object hierarchy.
using System;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName = string.Empty;
		[NonSerialized] internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static T Instantiate<T>(T original) where T : Object {
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			return (T)Cloner.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			return (T)Cloner.Clone(original, parent);
		}

		// Takes effect at the end of the current frame.
		public static void Destroy(Object obj) {
			if (obj == null)
				return;
			Player.QueueDestroy(obj);
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
	}
}
