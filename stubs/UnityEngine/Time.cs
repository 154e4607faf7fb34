// Stand-in for UnityEngine.Time: a fixed step of 1/60 s per frame of the player stand-in.
// timeScale scales deltaTime only. realtimeSinceStartup also counts the time passed while the
// application is paused (Player.Run without frames).
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 60f;
		static int frames;
		static float scale = 1f;
		static double paused;

		public static float time { get { return (float)(frames / 60.0); } }

		public static float realtimeSinceStartup { get { return (float)(frames / 60.0 + paused); } }

		public static float deltaTime { get { return Step * scale; } }

		public static float unscaledDeltaTime { get { return Step; } }

		public static float timeScale {
			get { return scale; }
			set { scale = value; }
		}

		internal static int frameCount { get { return frames; } }

		// Whether game time has come to t (allowing for float rounding of the 1/60 steps).
		internal static bool Reached(float t) {
			return time + 1e-4f >= t;
		}

		internal static void Advance() {
			frames++;
		}

		internal static void Pass(float seconds) {
			paused += seconds;
		}

		internal static void Reset() {
			frames = 0;
			paused = 0;
			scale = 1f;
		}
	}
}
