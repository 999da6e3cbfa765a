// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}
}
