// Stand-in for UnityEngine.Renderer and SpriteRenderer: nothing is drawn; the sprite is kept.
namespace UnityEngine
{
	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}
}
