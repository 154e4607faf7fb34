// Stand-in for UnityEngine.Renderer and SpriteRenderer: nothing is drawn; the sprite is kept.
namespace UnityEngine
{
	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		Sprite shown;

		public Sprite sprite {
			get { return shown; }
			set { shown = value; }
		}
	}
}
