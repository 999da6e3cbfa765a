// Stand-in for Unity's UnityEngine.ParticleSystem: keeps its emission switch; Play only sets
// isPlaying, as no particles are simulated here.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
	}
}
