// Stand-in for Unity's UnityEngine.TextMesh (3D text; src only looks it up).
namespace UnityEngine
{
	public class TextMesh : Component
	{
	}
}
