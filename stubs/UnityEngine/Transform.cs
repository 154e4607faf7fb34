// Stand-in for UnityEngine.Transform and RectTransform: position, rotation and scale in a parent/child
// hierarchy. Every GameObject of the stand-in carries a RectTransform, so UI code finds one anywhere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		internal Vector3 TransformPoint(Vector3 local) {
			return position + rotation * Vector3.Scale(lossyScale, local);
		}

		internal Vector3 InverseTransformPoint(Vector3 world) {
			Vector3 v = Quaternion.Inverse(rotation) * (world - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (parent == parentTransform)
				return;
			for (Transform t = parent; t != null; t = t.parentTransform) {
				if (t == this) {
					Debug.LogError("Cannot make " + name + " a child of itself or of its children.");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;

			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				Player.RemoveRoot(gameObject);
			parentTransform = parent;
			if (parent != null)
				parent.children.Add(this);
			else
				Player.AddRoot(gameObject);

			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScl = new Vector3(ps.x != 0f ? worldScale.x / ps.x : 0f, ps.y != 0f ? worldScale.y / ps.y : 0f, ps.z != 0f ? worldScale.z / ps.z : 0f);
			}
			if (wasActive != gameObject.activeInHierarchy)
				Player.RefreshTree(gameObject);
		}

		// Unlinks a destroyed object from its parent or the root list.
		internal void Detach() {
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				Player.RemoveRoot(gameObject);
			parentTransform = null;
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) {
			return children[index];
		}

		public void SetAsFirstSibling() {
			SetSiblingIndex(0);
		}

		// The game orders only objects that have a parent.
		public void SetSiblingIndex(int index) {
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		public void Rotate(Vector3 axis, float angle) {
			localRot = localRot * Quaternion.AngleAxis(angle, axis);
		}
	}

	public class RectTransform : Transform
	{
		Vector2 size = Vector2.zero;
		Vector2 minOffset = Vector2.zero;

		// The anchors are taken as one point, so the anchored position is the local position.
		public Vector2 anchoredPosition {
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Vector2 sizeDelta {
			get { return size; }
			set { size = value; }
		}

		/// <summary>
		/// This is only a stored value here, so setting it moves and resizes nothing, while in
		/// Unity setting offsetMin changes anchoredPosition and sizeDelta.
		/// </summary>
		public Vector2 offsetMin {
			get { return minOffset; }
			set { minOffset = value; }
		}

		// Centred on the pivot (0.5, 0.5).
		public Rect rect {
			get { return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y); }
		}
	}
}
