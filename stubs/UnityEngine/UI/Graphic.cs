// Stand-in for UnityEngine.UI's Graphic, Image, Text and CanvasScaler: nothing is drawn; what the
// code sets is kept (Text.text is what Player.Show prints).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color tint = Color.white;

		public virtual Color color {
			get { return tint; }
			set { tint = value; }
		}

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		Sprite shown;

		public Sprite sprite {
			get { return shown; }
			set { shown = value; }
		}

		public bool preserveAspect { get; set; }

		// Sizes the rect to the sprite's pixel size.
		public void SetNativeSize() {
			if (shown != null)
				rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		string shownText = string.Empty;

		public virtual string text {
			get { return shownText; }
			set { shownText = value; }
		}

		public TextAnchor alignment { get; set; }

		public int fontSize { get; set; } = 14;
	}

	public class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight { get; set; }
	}
}
