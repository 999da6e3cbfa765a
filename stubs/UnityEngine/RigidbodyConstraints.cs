// Stand-in for Unity's UnityEngine.RigidbodyConstraints (the freeze flags src names).
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionY = 4,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64
	}
}
