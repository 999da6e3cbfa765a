/// <summary>
/// The stage's AI difficulty: the scale applied to the speeds of every AIKDTrigger entry.
/// </summary>
public class AIDegreeTrigger : SingletonMonoBehaviour<AIDegreeTrigger>
{
	public float m_scale = 1.0f;
}
