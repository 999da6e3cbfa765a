// Stand-in for UnityEngine.Transform: the hierarchy (parent, children) and placement of a GameObject.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Transform parent { get { return m_Parent; } }

		public int childCount { get { return m_Children.Count; } }

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_Children).GetEnumerator();
		}
	}
}
