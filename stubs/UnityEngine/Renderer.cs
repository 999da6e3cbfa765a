// Stand-in for Unity's UnityEngine.Renderer: holds its materials. Reading material(s) gives the
// renderer its own copies of the shared ones (named "... (Instance)"), as in Unity.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
		}

		public Material material
		{
			get { Instance(); return sharedMaterial; }
		}

		void Instance()
		{
			if (m_Instanced)
				return;
			// The art is not written: a renderer with no material gets a blank one, as every real one has one.
			if (m_Materials.Length == 0)
				m_Materials = new Material[] { new Material() };
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] != null)
				{
					m_Materials[i] = new Material(m_Materials[i]);
					m_Materials[i].name += " (Instance)";
				}
			}
			m_Instanced = true;
		}
	}
}
