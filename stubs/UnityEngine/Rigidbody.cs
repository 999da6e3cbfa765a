// Stand-in for Unity's UnityEngine.Rigidbody: keeps its settings and the forces added to it
// (no physics runs here).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public void AddForce(Vector3 force) { }
		public void AddTorque(Vector3 torque) { }
	}
}
