// Stand-in for Unity's UnityEngine.HideFlags (what Object.hideFlags holds; no editor here).
namespace UnityEngine
{
	[System.Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1
	}
}
