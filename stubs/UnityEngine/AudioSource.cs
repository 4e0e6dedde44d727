// Stand-in for the Unity engine: a sound player. Nothing is heard: it only keeps the state
// (clip, volume, mute, loop, play position) as a device's player would, on the game clock.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_clip;
		[SerializeField] private float m_volume = 1f;
		[SerializeField] private bool m_mute;
		[SerializeField] private bool m_loop;
		[SerializeField] private bool m_play_on_awake = true;

		private bool m_playing;
		private bool m_paused;
		private float m_start_time;		// game time at which the clip's position 0 was (or would have been) played
		private float m_paused_at;		// clip position while paused

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool mute { get { return m_mute; } set { m_mute = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_play_on_awake; } set { m_play_on_awake = value; } }

		private float clip_length => m_clip != null ? m_clip.length : 0f;

		// A clip that does not loop ends after its length.
		public bool isPlaying => m_playing && !m_paused && m_clip != null && (m_loop || Time.time - m_start_time < clip_length);

		public float time
		{
			get
			{
				if (m_paused) return m_paused_at;
				if (!isPlaying) return 0f;
				float t = Time.time - m_start_time;
				return clip_length > 0f ? t % clip_length : 0f;
			}
			set
			{
				if (m_paused) m_paused_at = value;
				else m_start_time = Time.time - value;
			}
		}

		public void Play()
		{
			m_playing = true;
			m_paused = false;
			m_start_time = Time.time;
		}
		public void Stop() { m_playing = false; m_paused = false; }
		public void Pause()
		{
			if (!isPlaying) return;
			m_paused_at = time;
			m_paused = true;
		}

		private void OnEnable()
		{
			if (m_play_on_awake && m_clip != null && !m_playing) Play();
		}

		private void OnDisable() { m_playing = false; m_paused = false; }
	}
}
