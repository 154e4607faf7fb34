// Stand-in for UnityEngine's 2D physics components: a collider to switch on and off, a body's velocity.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
	}
}
