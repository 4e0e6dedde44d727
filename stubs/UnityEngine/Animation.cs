// Stand-in for the Unity engine: the legacy Animation component. It keeps each clip's state and
// moves its time on every frame; nothing is drawn. Art may be missing, so a state is made for any
// clip name asked for (its length is 0 when no clip of that name is on the component); a clip's events send their
// messages to the object as its time passes them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		[SerializeField] private AnimationClip m_clip;	// the default clip
		[SerializeField] private AnimationClip[] m_animations = new AnimationClip[0];

		private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		public bool isPlaying => m_states.Values.Any(s => s.enabled);

		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				AnimationState state;
				if (!m_states.TryGetValue(name, out state))
					m_states[name] = state = new AnimationState(m_animations.Append(m_clip).FirstOrDefault(c => c != null && c.name == name), this);
				return state;
			}
		}

		public bool Play() => m_clip != null && Play(m_clip.name);

		// Starts the clip from its beginning and stops the others on its layer.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState other in m_states.Values)
				if (other != state && other.layer == state.layer) stop_state(other);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		// No blending here: a cross-fade starts the clip at once.
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			Play(animation);
			return this[animation];
		}

		public void Stop() { foreach (AnimationState s in m_states.Values) stop_state(s); }
		public void Stop(string name) { if (name != null && m_states.TryGetValue(name, out AnimationState s)) stop_state(s); }
		public void Rewind() { foreach (AnimationState s in m_states.Values) s.time = 0f; }
		public void Sample() { }

		private static void stop_state(AnimationState s) { s.enabled = false; s.time = 0f; }

		private void Update()
		{
			foreach (AnimationState s in m_states.Values.ToArray()) s.advance(Time.deltaTime);
		}
	}
}
