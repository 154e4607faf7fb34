// Stand-in for UnityEngine.UI.ScrollRect: no dragging or elastic movement; when the code moves the
// content, the next frame tells onValueChanged, as Unity's ScrollRect does.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		RectTransform contentRect;
		ScrollRectEvent changed = new ScrollRectEvent();
		Vector2 position = new Vector2(0f, 1f);
		[NonSerialized] Vector3 lastContentPosition;

		public RectTransform content {
			get { return contentRect; }
		}

		public ScrollRectEvent onValueChanged {
			get { return changed; }
		}

		/// <summary>
		/// This stays (0, 1) here wherever the content is, while Unity's ScrollRect computes it
		/// from the content and viewport bounds.
		/// </summary>
		public Vector2 normalizedPosition {
			get { return position; }
		}

		internal override void FillBlank() {
			if (contentRect == null) {
				GameObject go = new GameObject("Content");
				go.transform.SetParent(transform, false);
				contentRect = (RectTransform)go.transform;
			}
		}

		void OnEnable() {
			if (contentRect != null)
				lastContentPosition = contentRect.localPosition;
		}

		void Update() {
			if (contentRect == null)
				return;
			Vector3 now = contentRect.localPosition;
			if (now.x != lastContentPosition.x || now.y != lastContentPosition.y || now.z != lastContentPosition.z) {
				lastContentPosition = now;
				changed.Invoke(position);
			}
		}
	}
}
