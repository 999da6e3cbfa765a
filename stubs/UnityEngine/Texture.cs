// Stand-in for Unity's UnityEngine.Texture (the base of image assets).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int width;
		internal int height;
	}
}
