// Stand-in for UnityEngine.Coroutine, YieldInstruction and WaitForSeconds: what a coroutine yields to wait.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// A running coroutine; yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_Frame;
		internal bool m_Done;
	}

	// Waits for the given seconds of scaled time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
}
