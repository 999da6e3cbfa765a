// Stand-in for UnityEngine.Component: something attached to a GameObject; lookups go through its GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		// The old shortcuts: the first component of that type on the same object, or null.
		public Animation animation { get { return m_GameObject.GetComponent<Animation>(); } }

		public GUIText guiText { get { return m_GameObject.GetComponent<GUIText>(); } }

		public Renderer renderer { get { return m_GameObject.GetComponent<Renderer>(); } }

		public Rigidbody rigidbody { get { return m_GameObject.GetComponent<Rigidbody>(); } }

		public ParticleSystem particleSystem { get { return m_GameObject.GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
