// Stand-in for Unity's legacy UnityEngine.Animation: a list of named clip states. Play starts one
// state and stops the others; isPlaying follows the states' scaled time (see AnimationState).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();

		// The default clip, played by Play().
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name]
		{
			get { return m_States.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return m_States.Exists(s => s.playing); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.playing;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				return;
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState(clip, newName));
		}

		public void RemoveClip(string clipName)
		{
			m_States.RemoveAll(s => s.name == clipName);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			if (this[clip.name] == null)
				AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Plays the named state (from its beginning unless it is already playing) and stops the
		// others; false if no state has that name.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in m_States)
				if (s != state)
					s.enabled = false;
			if (!state.playing)
				state.Rewind();
			state.enabled = true;
			return true;
		}

		// No blending here: a cross-fade is a play.
		public void CrossFade(string animation) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in m_States)
			{
				s.enabled = false;
				s.Rewind();
			}
		}

		// Enumerates a copy, so callers may remove clips while they loop.
		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}
	}
}
