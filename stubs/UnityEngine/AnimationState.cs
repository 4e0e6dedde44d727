// Stand-in for the Unity engine: the playback state of one clip on an Animation component.
namespace UnityEngine
{
	public class AnimationState
	{
		private readonly AnimationClip m_clip;
		private readonly Component m_owner;

		internal AnimationState(AnimationClip clip, Component owner) { m_clip = clip; m_owner = owner; }

		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public float length => m_clip != null ? m_clip.length : 0f;

		// Moves the time on; a clip that does not repeat stops at its end.
		internal void advance(float delta)
		{
			if (!enabled) return;
			float previous = time;
			time += delta * speed;
			// The clip's events between the previous time and this one send their messages to the animated object.
			if (m_clip != null && m_owner != null)
				foreach (AnimationClip.Event e in m_clip.events)
					if (e.time >= previous && e.time < time && enabled)
					{
						if (e.parameter.Length > 0) m_owner.SendMessage(e.function, e.parameter[0]);
						else m_owner.SendMessage(e.function);
					}
			WrapMode mode = m_clip != null ? m_clip.wrapMode : WrapMode.Default;
			bool repeats = mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
			if (!repeats && (time >= length || time < 0f))
			{
				enabled = false;
				time = 0f;
			}
		}
	}
}
