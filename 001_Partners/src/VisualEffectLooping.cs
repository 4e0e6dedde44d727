/*
 * Particle effect that plays until stopped. Spawning starts the particle systems and picks a
 * LifeSpan, which later serves as the delay between stop and completion. resume works only after a
 * spawn and replays the particles if none is still running.
 */
using UnityEngine;

public class VisualEffectLooping : VisualEffectBase
{
	public override bool on_spawned(float duration_override = -1f)
	{
		float particle_length = UIHelper.play(m_particle_systems);

		// if this item is overidden
		if (duration_override > 0f)
		{
			LifeSpan = duration_override;
		}
		// overidden on the prefab
		else if (m_life_span > 0f)
		{
			LifeSpan = m_life_span;
		}
		// use the longest particle
		else
		{
			LifeSpan = particle_length;
		}

		m_is_playing = true;

		return true;
	}
	
	public bool resume()
	{
		if (!m_is_playing)
		{
			return false;
		}

		// Coroutines on this behaviour are stopped before the particles are checked.
		StopAllCoroutines();

		if (!UIHelper.is_any_playing(m_particle_systems))
		{
			UIHelper.play(m_particle_systems);
		}

		return true;
	}

	public void stop()
	{
		UIHelper.stop(m_particle_systems, false);

		// Emission stops with false passed, and on_complete runs LifeSpan seconds later, giving
		// live particles time to end.
		GameHelper.wait_to_call(this, on_complete, LifeSpan, false);
	}
}
