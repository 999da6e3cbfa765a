// Stand-in for Unity's UnityEngine.Collider: keeps its settings. There is no physics scene, so a
// raycast against it hits nothing; trigger contacts are raised plainly (Contacts).
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		// Once a frame, after FixedUpdate: two enabled colliders of live objects, one of them a trigger and
		// one with a rigidbody on its object or above, whose bounds (sphere or box, unrotated) begin to
		// overlap send OnTriggerEnter(other) to the scripts of each one's object, once per contact.
		internal static void Contacts(List<GameObject> objects)
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in objects)
				if (EngineHost.IsLive(go))
					foreach (Component c in go.m_Components)
						if (c is Collider col && col.enabled) all.Add(col);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || !(a.HasBody() || b.HasBody()) || !a.Overlaps(b)) continue;
					touching.Add((a, b));
					if (s_Touching.Contains((a, b))) continue;
					// A contact ended by an earlier message of this pass (the object switched off) sends nothing.
					if (!EngineHost.IsLive(a.gameObject) || !EngineHost.IsLive(b.gameObject)) continue;
					EngineHost.SendToObject(a.gameObject, "OnTriggerEnter", b);
					if (EngineHost.IsLive(b.gameObject) && EngineHost.IsLive(a.gameObject)) EngineHost.SendToObject(b.gameObject, "OnTriggerEnter", a);
				}
			}
			s_Touching = touching;
		}

		bool HasBody()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
				if (t.m_GameObject.m_Components.Exists(c => c is Rigidbody)) return true;
			return false;
		}

		// World bounds: centre and half extent on each axis.
		void Bounds(out Vector3 centre, out Vector3 half)
		{
			SphereCollider s = this as SphereCollider;
			BoxCollider b = this as BoxCollider;
			centre = transform.TransformPoint(s != null ? s.center : b != null ? b.center : Vector3.zero);
			half = s != null ? new Vector3(s.radius, s.radius, s.radius) : b != null ? b.size * 0.5f : Vector3.zero;
		}

		bool Overlaps(Collider other)
		{
			Vector3 c1, h1, c2, h2;
			Bounds(out c1, out h1);
			other.Bounds(out c2, out h2);
			return Mathf.Abs(c1.x - c2.x) <= h1.x + h2.x && Mathf.Abs(c1.y - c2.y) <= h1.y + h2.y && Mathf.Abs(c1.z - c2.z) <= h1.z + h2.z;
		}
	}
}
