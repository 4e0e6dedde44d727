// Stand-in for the Unity engine: a particle emitter. No particles exist; it keeps the play state
// and its clock (the system's time moves on with the game clock while it plays).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] private float m_duration = 1f;
		[SerializeField] private float m_start_lifetime = 1f;
		[SerializeField] private float m_start_delay;
		[SerializeField] private float m_start_size = 1f;
		[SerializeField] private bool m_loop;
		[SerializeField] private bool m_play_on_awake = true;

		private bool m_playing;
		private bool m_emitting;
		private float m_time;			// seconds since play started
		private float m_emit_end = -1f;	// m_time at which emission stopped

		public float duration => m_duration;
		public float startLifetime { get { return m_start_lifetime; } set { m_start_lifetime = value; } }
		public float startDelay { get { return m_start_delay; } set { m_start_delay = value; } }
		public float startSize { get { return m_start_size; } set { m_start_size = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public bool isPlaying => m_playing;

		// Play, Stop and Clear act on the child systems too.
		public void Play()
		{
			foreach (ParticleSystem p in self_and_children())
			{
				if (!p.m_playing) p.m_time = 0f;
				p.m_playing = p.m_emitting = true;
				p.m_emit_end = -1f;
			}
		}

		// Emission stops; the last particles live out their lifetime.
		public void Stop()
		{
			foreach (ParticleSystem p in self_and_children())
			{
				if (p.m_emitting) p.m_emit_end = p.m_time;
				p.m_emitting = false;
			}
		}

		// Removes the particles: a system that no longer emits is then done.
		public void Clear()
		{
			foreach (ParticleSystem p in self_and_children()) if (!p.m_emitting) p.m_playing = false;
		}

		private IEnumerable<ParticleSystem> self_and_children() => GetComponentsInChildren<ParticleSystem>(true);

		private void OnEnable() { if (m_play_on_awake && !m_playing) { m_time = 0f; m_playing = m_emitting = true; m_emit_end = -1f; } }
		private void OnDisable() { m_playing = m_emitting = false; m_time = 0f; m_emit_end = -1f; }

		private void Update()
		{
			if (!m_playing) return;
			m_time += Time.deltaTime;
			if (m_emitting && !m_loop && m_time >= m_start_delay + m_duration) { m_emitting = false; m_emit_end = m_start_delay + m_duration; }
			if (!m_emitting && m_time >= m_emit_end + m_start_lifetime) m_playing = false;
		}
	}
}
