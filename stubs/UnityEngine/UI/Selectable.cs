// Stand-in for UnityEngine.UI's Selectable, Button, Toggle and Slider. A blank Button carries an Image
// on its own object, as one made in the editor does; Player.Click invokes onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }

		// Unity's defaults.
		internal static ColorBlock defaultColorBlock {
			get {
				ColorBlock block = new ColorBlock();
				block.normalColor = Color.white;
				block.disabledColor = new Color(0.78431f, 0.78431f, 0.78431f, 0.5f);
				return block;
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		Image targetImage;
		ColorBlock colorBlock = ColorBlock.defaultColorBlock;
		bool isInteractable = true;

		public Image image {
			get { return targetImage; }
		}

		public ColorBlock colors {
			get { return colorBlock; }
		}

		/// <summary>
		/// Read-only in this stub, so it stays true, unlike Unity, where interactable can be set.
		/// </summary>
		public bool interactable {
			get { return isInteractable; }
		}

		internal override void FillBlank() {
			if (targetImage == null)
				targetImage = gameObject.GetComponent<Image>() ?? gameObject.AddComponent<Image>();
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick {
			get { return clicked; }
		}
	}

	public class Toggle : Selectable
	{
		bool on = true;

		public bool isOn {
			get { return on; }
			set { on = value; }
		}
	}

	public class Slider : Selectable
	{
		float current;
		RectTransform fill;

		// Kept within the slider's range, 0 to 1.
		public float value {
			get { return current; }
			// Setting the value raises no event here, unlike Unity's Slider, which invokes
			// onValueChanged.
			set { current = Mathf.Clamp01(value); }
		}

		public RectTransform fillRect {
			get { return fill; }
		}

		internal override void FillBlank() {
			base.FillBlank();
			if (fill == null) {
				GameObject go = new GameObject("Fill");
				go.transform.SetParent(transform, false);
				go.AddComponent<Image>();
				fill = (RectTransform)go.transform;
			}
		}
	}
}
