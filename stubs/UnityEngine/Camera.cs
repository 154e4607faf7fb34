// Stand-in for UnityEngine.Camera: an orthographic 2D camera over the screen of the player settings.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float size = 5f;
		float farClip = 1000f;

		public float orthographicSize {
			get { return size; }
			set { size = value; }
		}

		public float farClipPlane {
			get { return farClip; }
			set { farClip = value; }
		}

		// Screen pixels (origin bottom-left) to world units; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float unitsPerPixel = 2f * size / Screen.height;
			Vector3 camera = transform.position;
			return new Vector3(
				camera.x + (position.x - Screen.width * 0.5f) * unitsPerPixel,
				camera.y + (position.y - Screen.height * 0.5f) * unitsPerPixel,
				camera.z + position.z);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}
}
