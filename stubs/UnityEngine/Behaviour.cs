// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable for scripts).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (ReferenceEquals(mb, null) || m_Destroyed) return;
				if (value) EngineHost.Activate(mb);
				else EngineHost.Deactivate(mb);
			}
		}
	}
}
