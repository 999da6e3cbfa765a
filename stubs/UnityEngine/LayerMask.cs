// Stand-in for Unity's UnityEngine.LayerMask: the layer names of the project that src names
// (the built-in "Default" and the game's own user layers); any other name is -1, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "ColliderForSceneCollider", 8 },
			{ "ColliderForStreetCar", 9 },
			{ "AbsorbObject", 10 }
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
