// Stand-in for Unity's UnityEngine.MeshRenderer (a Renderer of a static mesh).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
