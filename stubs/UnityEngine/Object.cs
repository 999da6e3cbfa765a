// Stand-in for UnityEngine.Object: the base of every engine object (name, destroyed state, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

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
			return m_Name + " (" + GetType().FullName + ")";
		}
	}
}
