// Stand-in for UnityEngine.GameObject: a named holder of components with a Transform.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
		}
	}
}
