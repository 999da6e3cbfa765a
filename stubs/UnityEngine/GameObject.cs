// Stand-in for UnityEngine.GameObject: a named holder of components with a Transform, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroy;
		// A blank stand-in for an object of a scene or prefab that is not written: a child or an engine/NGUI
		// component asked of it by name or type is there, blank too (the game's own scripts are not).
		internal bool m_IsPlaceholder;
		internal long m_Serial;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		// An asset (a loaded prefab) is never live in the scene; its copies are.
		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		// The old shortcuts: the first component of that type, or null.
		public Animation animation { get { return GetComponent<Animation>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = EngineHost.Attach(this, componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null)) EngineHost.Activate(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T) return (T)(object)c;
			return (T)(object)PlaceholderComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return PlaceholderComponent(type);
		}

		Component PlaceholderComponent(Type type)
		{
			if (!m_IsPlaceholder || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.Assembly.GetName().Name == "Assembly-CSharp")
				return null;
			return AddComponent(type);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		// Depth first, on active objects only; a placeholder answers with a blank component of its own.
		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in EngineHost.Subtree(this, false))
				foreach (Component c in go.m_Components)
					if (c is T) return (T)(object)c;
			return PlaceholderComponent(typeof(T)) is T t ? t : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in EngineHost.Subtree(this, includeInactive))
				foreach (Component c in go.m_Components)
					if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in EngineHost.Subtree(this, includeInactive))
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		// Calls the named method (public or not) on every script of this object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (EngineHost.SendToObject(this, methodName, value) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// As SendMessage, on this object and all its active children.
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			int n = 0;
			foreach (GameObject go in EngineHost.Subtree(this, false))
				n += EngineHost.SendToObject(go, methodName, value);
			if (n == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// An active object by name, or by path "a/b" from a root object.
		public static GameObject Find(string name)
		{
			return EngineHost.Find(name);
		}
	}
}
