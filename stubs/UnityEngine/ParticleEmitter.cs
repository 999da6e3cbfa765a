// Stand-in for Unity's legacy UnityEngine.ParticleEmitter: keeps its emit switch and velocity.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public Vector3 worldVelocity { get; set; }
	}
}
