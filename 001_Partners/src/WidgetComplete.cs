/*
 * Plays a completion effect. It shows the object, then either snaps its tweens to their end state
 * or plays a delayed sound, the tweens and the particles. Once the particles' play time has
 * passed, it hides them and raises a static event that carries this widget.
 */
using System;
using UnityEngine;

public class WidgetComplete : MonoBehaviour
{
	public static event Action<WidgetComplete> on_particles_complete_event;

	[SerializeField] private float m_sound_complete_delay = 0f;
	[SerializeField] private ParticleSystem[] m_particles_complete = null;
	[SerializeField] private UITweener[] m_tweens_complete = null;
	[SerializeField] private SoundType m_sound_complete = SoundType.Invalid;
	
	public void play(bool instant)
	{
		NGUITools.SetActive(gameObject, true);

		if (instant)
		{
			// Sampling at 1 puts each tween at its end; this path plays no sound or particles and
			// never raises the event.
			foreach (var tween in m_tweens_complete) { tween.Sample(1f, true); }
			return;
		}

		SoundManager.play_sound(m_sound_complete, m_sound_complete_delay);

		UIHelper.play(m_tweens_complete, true, true);

		NGUITools.SetActive(m_particles_complete, true);

		var seconds = UIHelper.play(m_particles_complete);
		GameHelper.wait_to_call(this, on_particles_complete, seconds);
	}

	public void reset()
	{
		UIHelper.reset(m_tweens_complete);
	}

	private void on_particles_complete()
	{
		NGUITools.SetActive(m_particles_complete, false);
		if (on_particles_complete_event != null) { on_particles_complete_event(this); }
	}
}
