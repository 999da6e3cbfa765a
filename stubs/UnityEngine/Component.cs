// Stand-in for UnityEngine.Component: something attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
	}
}
