// Stand-in for UnityEngine.TextAsset: a text or binary file from Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes;

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}
}
