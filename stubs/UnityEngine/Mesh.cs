// Stand-in for Unity's UnityEngine.Mesh (a named asset; no geometry is kept here).
namespace UnityEngine
{
	public class Mesh : Object
	{
	}
}
