// Stand-in for Unity's UnityEngine.RaycastHit (what a ray hit; raycasts hit nothing here).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; private set; }
	}
}
