// Stand-in for Unity's UnityEngine.Shader (a named asset; nothing is drawn here).
namespace UnityEngine
{
	public class Shader : Object
	{
	}
}
