// Stand-in for Unity's UnityEngine.AndroidJavaProxy: a C# object implementing a Java interface.
// No Java side exists here, so nothing ever calls it.
namespace UnityEngine
{
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { }
	}
}
