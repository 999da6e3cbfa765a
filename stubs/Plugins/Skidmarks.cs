// Stand-in for the Skidmarks plug-in script: keeps the last MaxMarks skid-mark sections in a ring
// (position, normal, intensity, index of the section it continues or -1) and returns the
// index of each new one so the caller can chain the next section to it. Nothing is drawn.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	public struct Section
	{
		public Vector3 pos;
		public Vector3 normal;
		public float intensity;
		public int lastIndex;
	}

	public const int MaxMarks = 256;
	public readonly Section[] m_sections = new Section[MaxMarks];
	int m_next;

	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		int index = m_next;
		m_sections[index] = new Section { pos = pos, normal = normal, intensity = intensity, lastIndex = lastIndex };
		m_next = (m_next + 1) % MaxMarks;
		return index;
	}
}
