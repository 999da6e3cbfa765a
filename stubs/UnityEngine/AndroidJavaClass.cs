// Stand-in for Unity's UnityEngine.AndroidJavaClass: a handle to a Java class. With no Android
// runtime its static calls do nothing and return the default.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
