/*
 * Particle effect that advances its particle systems' time by hand each frame, so its playback can
 * be stretched or compressed to a requested duration and held during game pause. on_spawned
 * measures the active systems and sets LifeSpan and a time scale. Update then advances a shared
 * clock and calls on_complete once the clock reaches LifeSpan.
 */
using UnityEngine;

public class VisualEffectTimeScaled : VisualEffectBase
{
	private float m_current_time = 0f;
	private float m_time_scale = 1f;

	#region Initialization

	public override bool on_spawned(float duration_override = -1f)
	{
		m_current_time = 0f;
		m_time_scale = 1f;

		float duration = 0f;
		float length = 0f;

		for (int i = 0, size = m_particle_systems.Length; i < size; ++i)
		{
			ParticleSystem particle_system = m_particle_systems[i];

			if(particle_system == null)
			{
				continue;
			}

			if (particle_system.gameObject.activeInHierarchy)
			{
				particle_system.time = 0f;
				// LifeSpan adds the longest start lifetime plus delay to the longest duration
				// among active systems. Systems with duration 2, lifetime 1 and delay 0.5 give
				// LifeSpan 3.5.
				length = Mathf.Max(length, particle_system.startLifetime + particle_system.startDelay);
				duration = Mathf.Max(duration, particle_system.duration);
			}	
		}

		LifeSpan = length + duration;

		// override, time how fast to go through particle system
		if (duration_override > 0f)
		{
			// With that 3.5 s effect and an override of 7, the scale is 0.5, so the effect clock
			// reaches 3.5 after 7 real seconds.
			m_time_scale = (duration + length) / duration_override;
		}
		
		return true;
	}

	#endregion Initialization
	
	#region Unity API
	
	private void Update()
	{
		if (Main.IsPaused)
		{
			return;
		}

		// Once the clock has reached LifeSpan, Update stops advancing, so on_complete fires once
		// per spawn.
		if (m_current_time >= LifeSpan)
		{
			return;
		}
		
		m_current_time += Time.deltaTime * m_time_scale;
		
		for (int i = 0, size = m_particle_systems.Length; i < size; ++i)
		{
			ParticleSystem particle_system = m_particle_systems[i];
			
			if (particle_system == null)
			{
				continue;
			}

			// A system's time is written only while it is before its own end, so finished systems
			// are left where they are.
			if (particle_system.time < (particle_system.duration+particle_system.startDelay + particle_system.startLifetime))
			{
				particle_system.time = m_current_time;
			}
		}
		
		if (m_current_time >= LifeSpan)
		{
			on_complete();
		}
	}
	
	#endregion Unity API
}
