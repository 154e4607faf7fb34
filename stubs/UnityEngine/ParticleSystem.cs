// Stand-in for UnityEngine.ParticleSystem: nothing is drawn; playing state and particle count are kept.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;
		int particles;

		public void Play() {
			playing = true;
		}

		public void Stop() {
			playing = false;
		}

		public void Clear() {
			particles = 0;
		}

		public void Emit(int count) {
			particles += count;
		}
	}
}
