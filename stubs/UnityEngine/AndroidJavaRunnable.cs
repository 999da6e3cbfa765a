// Stand-in for Unity's UnityEngine.AndroidJavaRunnable: a callback passed to Java (never run here).
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();
}
