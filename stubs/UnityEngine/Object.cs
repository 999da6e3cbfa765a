// Stand-in for UnityEngine.Object: the base of every engine object (name, destroyed state, Instantiate, Destroy, Find).
using System;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1
	}

	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.name : m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.name = value;
				else m_Name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		// False once destroyed, as for a null reference.
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && !this);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_Destroyed = false;
			return copy;
		}

		// A copy of a GameObject (with its children and components) or of the GameObject of a component;
		// other objects are copied field by field.
		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone(original, true, position, rotation);
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			EngineHost.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).m_GameObject;
			if (go) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return EngineHost.FindObjectOfType(type);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)EngineHost.FindObjectOfType(typeof(T));
		}
	}
}
