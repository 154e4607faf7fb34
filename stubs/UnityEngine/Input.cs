// Stand-in for UnityEngine.Input and KeyCode: keys pressed through Player.PressKey count as down,
// held and up during the next frame; the mouse position is Player.MousePosition.
namespace UnityEngine
{
	public static class Input
	{
		public static bool multiTouchEnabled { get; set; }

		public static Vector3 mousePosition { get { return Player.MousePosition; } }

		public static bool GetKeyDown(KeyCode key) {
			return Player.IsKeyInFrame(key);
		}

		public static bool GetKeyUp(KeyCode key) {
			return Player.IsKeyInFrame(key);
		}

		public static bool GetKey(KeyCode key) {
			return Player.IsKeyInFrame(key);
		}
	}

	public enum KeyCode
	{
		Escape = 27,
		Alpha1 = 49,
		Alpha2 = 50,
		A = 97,
		L = 108,
		O = 111,
		P = 112,
		R = 114,
		S = 115
	}
}
