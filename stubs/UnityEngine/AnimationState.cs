// Stand-in for Unity's UnityEngine.AnimationState: one clip inside an Animation. Its time runs on
// the engine's scaled time while it is enabled; a clip that does not loop ends after its length.
namespace UnityEngine
{
	public class AnimationState
	{
		float m_Speed = 1f;
		float m_Time;
		float m_Stamp;
		bool m_Enabled;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public WrapMode wrapMode { get; set; }
		internal float length { get { return clip != null ? clip.length : 0f; } }

		internal bool enabled
		{
			get { return m_Enabled; }
			set { m_Time = time; m_Stamp = Time.time; m_Enabled = value; }
		}

		internal float time
		{
			get { return m_Enabled ? m_Time + (Time.time - m_Stamp) * m_Speed : m_Time; }
			set { m_Time = value; m_Stamp = Time.time; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Time = time; m_Stamp = Time.time; m_Speed = value; }
		}

		// Playing until a clip that does not loop has run its length.
		internal bool playing
		{
			get
			{
				if (!m_Enabled)
					return false;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong)
					return true;
				float t = time;
				return m_Speed >= 0f ? t < length : t > 0f;
			}
		}

		internal void Rewind() { time = m_Speed >= 0f ? 0f : length; }

		public static implicit operator bool(AnimationState state) { return state != null; }
	}
}
