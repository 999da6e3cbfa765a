/// <summary>
/// Plain record of public fields, with no methods or checks: two strings, a lap count, night and
/// circle flags, and near and far plane values.
/// </summary>
public class SceneData
{
	public string m_name;
	public string m_he;
	public int m_lap;
	public bool m_isNight;
	public bool m_isCircle;
	public float m_nearPlane;
	public float m_farPlane;
}
