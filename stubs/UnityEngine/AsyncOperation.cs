// Stand-in for UnityEngine.AsyncOperation: a background load that a coroutine can yield on.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }

		public int priority { get; set; }
	}
}
