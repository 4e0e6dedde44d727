/*
 * Plays one configured clip on a supplied legacy Animation component and stretches its playback
 * speed so the clip fills a requested duration. It can also schedule a callback after that
 * duration through a pause-aware wait. The AnimationState it last started is kept so that global
 * pause and unpause events can freeze that state at speed zero and later restore the computed
 * speed. Those events are subscribed only while the component is enabled. Pause handling does
 * nothing until play_animation has stored a state.
 */
using UnityEngine;
using System;

public class AnimationControllerSimple : MonoBehaviour
{
	#region Serialize Fields

	[SerializeField] private AnimationClip	m_clip_animation = null;
	[SerializeField] private bool			m_is_clip_fixed_position = false;
	[SerializeField] private bool			m_is_clip_movement = false;
	[SerializeField] private bool			m_use_queue = false;
	[SerializeField] private float			m_cross_fade_length = 0.3f;
	[SerializeField] private int			m_layer = 0;

	#endregion Serialize Fields

	#region Properties

	public float		Duration { get; protected set; }
	public string		AnimationClipName { get { return m_clip_animation != null ? m_clip_animation.name : string.Empty; } }
	public virtual float AnimationClipLength { get { return m_clip_animation != null ? m_clip_animation.length : 0f; } }

	#endregion Properties

	#region Members

	private AnimationState	m_animation_state = null;
	private float			m_speed = 1f;

	#endregion Members

	public virtual void init()
	{
		Duration = m_clip_animation.length;
	}

	public bool play_animation(Animation animation_component, float duration_override = -1f, float start_time = 0f, Action callback = null)
	{
		if (animation_component[m_clip_animation.name] == null)
		{
			return false;
		}

		// A non-positive override falls back to the clip length. For example, a 2 s clip with
		// override 4 gives Duration 4, while override -1 gives Duration 2.
		Duration = duration_override > 0f ? duration_override : AnimationClipLength;

		m_speed = 1f;

		// Speed is rescaled for every non-looping clip, and for a looping clip only when it is
		// flagged as movement; other looping clips keep speed 1. Example: a 2 s clip with Duration
		// 4 gets speed 2 / 4 = 0.5, so one pass ends at 4 s.
		if ((m_is_clip_movement && m_clip_animation.wrapMode == WrapMode.Loop) || m_clip_animation.wrapMode != WrapMode.Loop)
		{
			m_speed = m_clip_animation.length / Duration;
		}

		if (m_use_queue)
		{
			// The cross-fade time is multiplied by the same speed factor. Here the state returned
			// by the queued call is configured after it is created.
			m_animation_state = animation_component.CrossFadeQueued(m_clip_animation.name, m_cross_fade_length * m_speed, QueueMode.PlayNow);
			setup_animation_state(start_time);
		}
		else
		{
			// In this branch the clip's own state gets its speed, start time and layer before
			// CrossFade, so the fade starts with those values.
			m_animation_state = animation_component[m_clip_animation.name];
			setup_animation_state(start_time);
			animation_component.CrossFade(m_clip_animation.name, m_cross_fade_length * m_speed);
		}

		if(callback != null)
		{
			GameHelperTycoon.wait_while_paused(this, callback, Duration, false);
		}

		// A missing clip and a clip that is not fixed-position both return false.
		return m_is_clip_fixed_position;
	}

	public void stop_animation(Animation animation_component)
	{
		// Coroutines running on this behaviour are stopped before the clip itself is stopped.
		StopAllCoroutines();
		animation_component.Stop(m_clip_animation.name);
	}
	
	private void setup_animation_state(float start_time)
	{
		m_animation_state.speed = m_speed;
		m_animation_state.time = start_time;
		m_animation_state.layer = m_layer;
	}

	#region Game Pause

	private void on_game_pause_listener()
	{
		if (!gameObject.activeInHierarchy || m_animation_state == null)
		{
			return;
		}

		// Freezing at speed 0 keeps the state's time. Unpause puts back m_speed from the last play
		// call.
		m_animation_state.speed = 0f;
	}

	private void on_game_unpause_listener()
	{
		if (!gameObject.activeInHierarchy || m_animation_state == null)
		{
			return;
		}

		m_animation_state.speed = m_speed;
	}

	#endregion Game Pause

	#region Unity API

	private void add_listeners()
	{
		// Removing first means repeated enables never leave a handler subscribed twice.
		remove_listeners();

		// Handlers are attached only in play mode, not while the editor is idle.
		if (Application.isPlaying)
		{
			Main.on_game_pause_event += on_game_pause_listener;
			Main.on_game_unpause_event += on_game_unpause_listener;
		}
	}

	private void remove_listeners()
	{
		Main.on_game_pause_event -= on_game_pause_listener;
		Main.on_game_unpause_event -= on_game_unpause_listener;
	}

	private void OnEnable()
	{
		add_listeners();
	}

	private void OnDisable()
	{
		remove_listeners();
	}

	#endregion Unity API
}
