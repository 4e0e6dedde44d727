// Stand-in for the Unity engine: the playback state of one clip on an Animation component.
namespace UnityEngine
{
	public class AnimationState
	{
		private readonly AnimationClip m_clip;

		internal AnimationState(AnimationClip clip) { m_clip = clip; }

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
			time += delta * speed;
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
