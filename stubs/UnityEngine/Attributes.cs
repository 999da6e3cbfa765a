// Stand-in for the UnityEngine attributes the scripts carry: SerializeField, RequireComponent, AddComponentMenu.
using System;

namespace UnityEngine
{
	// Marks a non-public field as saved with its object (copied by Instantiate, filled in scenes, read from JSON).
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	// AddComponent adds the required component first when the object lacks it.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	// Editor menu path; no effect here.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
