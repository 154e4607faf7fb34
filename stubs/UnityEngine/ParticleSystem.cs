// Stand-in for UnityEngine.ParticleSystem: nothing is drawn or kept.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Play() {
		}

		public void Stop() {
		}

		public void Clear() {
		}

		public void Emit(int count) {
		}
	}
}
