// Stand-in for Unity's UnityEngine.Material: keeps its shader, texture offset and named colours.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		// A blank material, for a renderer of placeholder art.
		internal Material()
		{
			name = "";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		public Shader shader { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
	}
}
