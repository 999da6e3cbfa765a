// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts (messages, coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnabled;
		internal bool m_Deferred;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		// Calls the named method (public or not, with value if it takes one) and runs the IEnumerator it returns.
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = EngineHost.CallMethod(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		// Stops the coroutines started by that method name.
		public void StopCoroutine(string methodName)
		{
			EngineHost.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this, null);
		}

		// Calls the named method after time seconds of scaled time.
		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineHost.IsInvoking(this);
		}
	}
}
