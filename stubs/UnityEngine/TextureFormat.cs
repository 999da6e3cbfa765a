// Stand-in for Unity's UnityEngine.TextureFormat (the pixel formats src names).
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3
	}
}
