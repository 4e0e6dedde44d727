/*
 * Plays sound effects and music for a singleton whose Awake builds a lookup from each child sound
 * item's type and registers two pools of audio sources, looping and standard, each mapped to the
 * sound item it last played or null when free. Effect requests run through coroutines that wait
 * for a delay, apply per-item rate limits, then claim a pooled source. Music has its own source
 * whose volume moves between states (fading, ducking, lifting, paused, stopped) through one
 * transition coroutine at a time, tracked by a shared id and a static state. Pause and resume
 * listeners pause sources and later resume them at their saved time. setup must run after Awake,
 * which sets the transform it repositions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

/// <summary>
/// Singleton to control the playing of sounds.
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
	#region Properties

	#region Class Constants

	private const string MUTE_MUSIC_SAVE_KEY = "SoundManager::MuteMusic";
	private const string MUTE_SFX_SAVE_KEY = "SoundManager::MuteSFX";

	/// <summary>
	/// Cap on each pool's size: a pool only grows below this count, and at this count a busy source
	/// is reused instead.
	/// </summary>
	private const int MAX_NUM_AUDIO_SOURCE = 16;

	#endregion	// Class Constants

	#region Member Variables

	//The source for the music.
	[SerializeField]
	private AudioSource m_music_source;
	[SerializeField]
	private AnimationCurve m_music_fade_in_curve;
	[SerializeField]
	private float m_music_fade_in_duration;
	[SerializeField]
	private AnimationCurve m_music_fade_out_curve;
	[SerializeField]
	private float m_music_fade_out_duration;
	[SerializeField]
	[Range(0, 1)]
	private float m_music_ducked_modifier;
	[SerializeField]
	private AnimationCurve m_music_ducking_curve;
	[SerializeField]
	private float m_music_ducking_duration;
	[SerializeField]
	private AnimationCurve m_music_lifting_curve;
	[SerializeField]
	private float m_music_lifting_duration;

	[SerializeField]
	private GameObject m_node_audio_sources_looping;
	[SerializeField]
	private GameObject m_node_audio_sources_standard;

	/// <summary>
	/// Value is the sound item the source was last assigned, or null while the source has never
	/// been claimed.
	/// </summary>
	private static Dictionary<AudioSource, SoundItemBase> s_audio_sources_looping = new Dictionary<AudioSource, SoundItemBase>(MAX_NUM_AUDIO_SOURCE);
	private static Dictionary<AudioSource, SoundItemBase> s_audio_sources_standard = new Dictionary<AudioSource, SoundItemBase>(MAX_NUM_AUDIO_SOURCE);
	private static Dictionary<AudioSource, float> s_audio_source_pause_times = new Dictionary<AudioSource, float>(MAX_NUM_AUDIO_SOURCE*2 + 1);	// Music is not in the audio dictionaries, so it's included in buffer length

	/// <summary>
	/// Null until Awake fills it, so any lookup through get_sound before Awake throws on the null
	/// dictionary.
	/// </summary>
	private static Dictionary<SoundType, SoundItemBase> s_sounds = null;
	private static MusicState s_music_state = MusicState.Stopped;

	#endregion // Member Variables
	
	#region Static Properties

	//Properties
	public static bool MuteSFX
	{
		get { return SaveSystem.get_bool(MUTE_MUSIC_SAVE_KEY); }
		// Stores the flag, then applies it to every pooled effect source and to the NGUI sound
		// volume (0 when muted, 1 otherwise).
		set
		{
			SaveSystem.set_bool(MUTE_MUSIC_SAVE_KEY, value);
			foreach(var item in s_audio_sources_looping)
			{
				item.Key.mute = value;
			}

			foreach(var item in s_audio_sources_standard)
			{
				item.Key.mute = value;
			}

			NGUITools.soundVolume = value ? 0f : 1f;
		}
	}
	public static bool MuteMusic
	{
		get { return SaveSystem.get_bool(MUTE_SFX_SAVE_KEY); }
		set
		{
			// Only the music source needs updating; effect sources are untouched by this flag.
			SaveSystem.set_bool(MUTE_SFX_SAVE_KEY, value);
			MonoBehaviourSingleton<SoundManager>.Data.m_music_source.mute = value;
		}
	}
	public static MusicState MusicState
	{
		get { return s_music_state; }
	}

	private static Transform s_transform = null;

	#endregion // Static Properties

	#endregion // Properties
	
	#region Methods

	#region Static Methods

	/// <summary>
	/// Incremented by each new music transition; older transition coroutines compare their own id
	/// to it and exit when it has moved on, so the latest request wins.
	/// </summary>
	static int s_music_transition_coroutine_id = 0;

	/// <summary>
	/// Must run after Awake, because s_transform is assigned there and would otherwise be null
	/// here.
	/// </summary>
	public static void setup()
	{
		add_listeners();

		// Set the transform to the camera, so calculations are consistent across all scenes
		s_transform.position = Main.Camera.transform.position;

		// Reapplies the saved mute flags to the sources once listeners are in place.
		restore_audio();
	}

	public static float get_duration(SoundType sound)
	{
		SoundItemBase item = get_sound(sound);
		if (item == null)
		{
			return 0f;
		}

		// Length in seconds of the item's clip; an unknown or Invalid type gives 0.
		return item.AudioClip.length;
	}

	public static float get_default_volume(SoundType sound)
	{
		SoundItemBase item = get_sound(sound);
		if (item == null)
		{
			return 0f;
		}

		return item.Volume;
	}

	/// <summary>
	/// Call from the application when it's being paused or stopped to ensure that audio is silenced
	/// </summary>
	public static void suspend_audio()
	{
		// Mutes directly without writing the saved flags, so restore_audio can later reapply the
		// saved choice.
		foreach (var item in s_audio_sources_looping)
		{
			item.Key.mute = true;
		}

		foreach (var item in s_audio_sources_standard)
		{
			item.Key.mute = true;
		}

		NGUITools.soundVolume = 0f;
		MonoBehaviourSingleton<SoundManager>.Data.m_music_source.mute = true;
	}


	/// <summary>
	/// Call from the application when it's being resumed to restore audio to its default state
	/// </summary>
	public static void restore_audio()
	{
		// Each property is assigned to itself so its setter runs again and pushes the stored flag
		// onto the live sources.
		MuteMusic = MuteMusic;
		MuteSFX = MuteSFX;
	}

	public AudioSource get_audio_source(SoundType sound_type, bool looping)
	{
		SoundItemBase sound_item = get_sound(sound_type);
		if (sound_item == null)
		{
			return null;
		}

		// Returns the first source in the chosen pool whose last assigned item has this type,
		// whether or not it is still playing.
		Dictionary<AudioSource, SoundItemBase> sources = looping ? s_audio_sources_looping : s_audio_sources_standard;

		foreach (var item in sources)
		{
			if (item.Value != null && item.Value.SoundType == sound_type)
			{
				return item.Key;
			}
		}

		return null;
	}

	public static void play_sound(SoundType sound_type, float delay = 0f)
	{
		MonoBehaviourSingleton<SoundManager>.start_coroutine(play_sound_coroutine(sound_type, false, delay));
	}

	public static void play_looping_sound(SoundType sound_type, bool unique = true, float delay = 0f)
	{
		// The duplicate check runs at call time, so two delayed requests for the same loop can
		// both pass before either starts.
		if (unique)
		{
			foreach (var item in s_audio_sources_looping)
			{
				if (item.Value != null && item.Value.SoundType == sound_type && item.Key.isPlaying)
				{
					return;
				}
			}
		}

		MonoBehaviourSingleton<SoundManager>.start_coroutine(play_sound_coroutine(sound_type, true, delay));
	}

	public static void stop_sound(SoundType sound_type)
	{
		stop_sound(s_audio_sources_looping, sound_type);
		stop_sound(s_audio_sources_standard, sound_type);
	}

	public static void play_music(SoundType sound_type, bool fade_in = false, float delay = 0f, bool loop = true)
	{
		AudioSource source = MonoBehaviourSingleton<SoundManager>.Data.m_music_source;
		if (source == null)
		{
			return;
		}

		SoundItemBase sound_item = get_sound(sound_type);
		if (sound_item == null)
		{
			return;
		}

		// Requesting the clip that is already playing is ignored, so it does not restart.
		if (source.isPlaying && source.clip == sound_item.AudioClip)
		{
			return;
		}

		source.loop = loop;
		MonoBehaviourSingleton<SoundManager>.start_coroutine(play_music_coroutine(source, sound_item, fade_in, delay));
	}

	public static float stop_music(bool fade_out = false, float delay = 0f)
	{
		// Handle delayed call
		if (delay > 0f)
		{
			MonoBehaviourSingleton<SoundManager>.wait_to_call(new System.Action(() => { stop_music(fade_out, 0f); }), delay);
			// Reports when the music will be silent: for example delay 1 with fade_out and a
			// fade-out duration of 0.5 returns 1.5.
			return delay + (fade_out ? Data.m_music_fade_out_duration : 0f);
		}

		if (s_music_state == MusicState.Stopped)
		{
			return 0f;
		}

		MonoBehaviourSingleton<SoundManager>.start_coroutine
		(
			transition_music_coroutine
			(
				MusicState.FadingOut,
				MusicState.Stopped,
				0f,
				fade_out ? Data.m_music_fade_out_duration : 0f,
				Data.m_music_fade_out_curve
			)
		);

		// Without fading, the duration is 0 and the transition coroutine snaps the volume and
		// stops the source on its first run.
		return fade_out ? Data.m_music_fade_out_duration : 0f;
	}

	public static void pause_music(bool fade_out = false, float delay = 0f)
	{
		// Handle delayed call
		if (delay > 0f)
		{
			MonoBehaviourSingleton<SoundManager>.wait_to_call(new System.Action(() => { pause_music(fade_out, 0f); }), delay);
			return;
		}

		if (s_music_state == MusicState.Stopped || s_music_state == MusicState.Paused)
		{
			return;
		}

		MonoBehaviourSingleton<SoundManager>.start_coroutine
		(
			transition_music_coroutine
			(
				MusicState.FadingOut,
				MusicState.Paused,
				0f,
				fade_out ? Data.m_music_fade_out_duration : 0f,
				Data.m_music_fade_out_curve
			)
		);
	}

	public static void duck_music(float delay = 0f)
	{
		// Handle delayed call
		if (delay > 0f)
		{
			MonoBehaviourSingleton<SoundManager>.wait_to_call(new System.Action(() => { duck_music(0f); }), delay);
			return;
		}

		// Ducking only starts from a state not listed here; a repeat duck while ducking or ducked
		// is ignored.
		switch (s_music_state)
		{
			case MusicState.Stopped:
			case MusicState.Paused:
			case MusicState.FadingOut:
			case MusicState.Ducking:
			case MusicState.Ducked:
			{
				return;
			}
		}

		MonoBehaviourSingleton<SoundManager>.start_coroutine
		(
			transition_music_coroutine
			(
				MusicState.Ducking,
				MusicState.Ducked,
				Data.m_music_ducked_modifier,
				Data.m_music_ducking_duration,
				Data.m_music_ducking_curve
			)
		);
	}

	public static void lift_music(float delay = 0f)
	{
		// Handle delayed call
		if (delay > 0f)
		{
			MonoBehaviourSingleton<SoundManager>.wait_to_call(new System.Action(() => { lift_music(0f); }), delay);
			return;
		}

		// Any state not listed here, such as Ducking or Ducked, is raised back to full
		// volume.
		switch (s_music_state)
		{
			case MusicState.Stopped:
			case MusicState.Playing:
			case MusicState.Paused:
			case MusicState.FadingIn:
			case MusicState.FadingOut:
			case MusicState.Lifting:
			{
				return;
			}
		}

		MonoBehaviourSingleton<SoundManager>.start_coroutine
		(
			transition_music_coroutine
			(
				MusicState.Lifting,
				MusicState.Playing,
				1f,
				Data.m_music_lifting_duration,
				Data.m_music_lifting_curve
			)
		);
	}

	public override void editor_validate()
	{
		SoundItemBase[] sound_items = gameObject.GetComponentsInChildren<SoundItemBase>();

		for (int i = 0; i < sound_items.Length; i++)
		{

		}
	}

	/// <summary>
	/// Eases the music source's volume from its current value to volume_end over duration, with the
	/// state set to state_start during the move and state_end after it, then stops or pauses the
	/// source if the end state calls for it.
	/// </summary>
	private static IEnumerator transition_music_coroutine(MusicState state_start, MusicState state_end, float volume_end, float duration, AnimationCurve transition_curve)
	{
		AudioSource source = Data.m_music_source;
		int coroutine_id = ++s_music_transition_coroutine_id;
		float time_start = Time.time;
		float time_normilized = 0f;
		float volume_start = source.volume;

		// Already at the target state or no duration: the end volume and state are applied at
		// once, with no frames waited.
		if (s_music_state == state_end || duration <= 0f)
		{
			source.volume = volume_end;
			s_music_state = state_end;
			if (state_end == MusicState.Stopped)
			{
				source.Stop();
			}
			else if (state_end == MusicState.Paused)
			{
				source.Pause();
			}
			yield break;
		}

		s_music_state = state_start;

		// The loop also ends if another caller changes the state away from state_start.
		while (s_music_state == state_start)
		{
			yield return null;
			// A newer transition has started, so this one exits without touching volume or state.
			if (coroutine_id != s_music_transition_coroutine_id)
			{
				yield break;
			}

			// Max keeps progress from going backwards; for example with duration 2 and 1 second
			// elapsed the value is 0.5, and the volume is the lerp at the curve's value for 0.5.
			time_normilized = Mathf.Max(time_normilized, (Time.time - time_start) / duration);
			source.volume = Mathf.Lerp(volume_start, volume_end, transition_curve.Evaluate(time_normilized));

			if (time_normilized >= 1f)
			{
				s_music_state = state_end;
			}
		}

		source.volume = volume_end;
		if (s_music_state == MusicState.Stopped)
		{
			source.Stop();
		}
		else if (s_music_state == MusicState.Paused)
		{
			source.Pause();
		}
	}

	private static IEnumerator play_music_coroutine(AudioSource source, SoundItemBase sound_item, bool fade_in, float delay)
	{
		if (source == null)
		{
			yield break;
		}

		if (delay > 0f)
		{
			// The clip is only set after the wait, so a delayed call replaces whatever music is
			// playing when the delay ends.
			yield return new WaitForSeconds(delay);
		}

		AudioClip clip = sound_item.AudioClip;
		if (clip == null)
		{
			yield break;
		}

		source.clip = clip;
		if (fade_in && s_music_state == MusicState.Stopped || s_music_state == MusicState.Paused)
		{
			// A zero start volume gives the fade-in transition something to rise from.
			source.volume = 0f;
		}

		if (!source.isPlaying)
		{
			source.Play();
		}

		// With fade_in false the duration is 0, so the transition snaps straight to the item's
		// volume and the Playing state.
		MonoBehaviourSingleton<SoundManager>.start_coroutine
		(
			transition_music_coroutine
			(
				MusicState.FadingIn,
				MusicState.Playing,
				sound_item.Volume,
				fade_in ? Data.m_music_fade_in_duration : 0f,
				Data.m_music_fade_in_curve
			)
		);
	}

	private static IEnumerator play_sound_coroutine(SoundType sound_type, bool looping, float delay)
	{
		SoundItemBase sound_item = get_sound(sound_type);
		// Type lookup and clip check happen before any delay; the item overload below does the
		// waiting and playback.
		if (sound_item == null || sound_item.AudioClip == null)
		{
			yield break;
		}

		MonoBehaviourSingleton<SoundManager>.start_coroutine(play_sound_coroutine(sound_item, looping, delay));
	}

	private static IEnumerator play_sound_coroutine(SoundItemBase sound_item, bool looping, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		// Rate limit: with DelayBetweenPlays 0.2 and a last play at 10.0 seconds, a request at
		// 10.1 is dropped.
		if (sound_item.DelayBetweenPlays > 0f && Time.time - sound_item.LastPlayTime < sound_item.DelayBetweenPlays)
		{
			yield break;
		}

		Dictionary<AudioSource, SoundItemBase> sources = looping ? s_audio_sources_looping : s_audio_sources_standard;
		AudioSource available_source = get_next_available_audio_source(sources);

		// The source is claimed and set up before the world-pause check, so while paused it keeps
		// this item and clip without playing, and a later request can reuse it since it is not
		// playing.
		sources[available_source] = sound_item;
		available_source.loop = looping;
		available_source.clip = sound_item.AudioClip;
		available_source.volume = sound_item.Volume;

		// Can't play sound while the game is paused, unless its already playing.
		if (sound_item.PauseWithWorld && Main.IsPaused)
		{
			yield break;
		}

		// LastPlayTime only moves when the sound really starts, so dropped or paused requests do
		// not extend the rate limit.
		sound_item.LastPlayTime = Time.time;
		available_source.Play();
	}

	/// <summary>
	/// Picks a source for a new sound: the first free one (no item, no clip or not playing); if
	/// none is free and the pool is full, a busy one is taken; otherwise a new AudioSource is added
	/// next to the pool's first source. The pool must hold at least one source from Awake, since
	/// First throws on an empty dictionary.
	/// </summary>
	private static AudioSource get_next_available_audio_source(Dictionary<AudioSource, SoundItemBase> sources)
	{
		AudioSource return_source = null;
		float min_length = float.MaxValue;

		foreach (var item in sources)
		{
			if (item.Value == null || item.Key.clip == null || !item.Key.isPlaying)
			{
				return_source = item.Key;
				break;
			}

			if (sources.Count == MAX_NUM_AUDIO_SOURCE)
			{
				if (return_source == null || return_source.clip.length < min_length)
				{
					return_source = item.Key;
					min_length = return_source.clip.length;
				}
			}
		}

		if (return_source == null)
		{
			return_source = sources.Keys.First().gameObject.AddComponent<AudioSource>();
			sources[return_source] = null;
		}

		// Whatever the chosen source was playing is cut off, and it gets the current effect mute
		// flag.
		return_source.Stop();
		return_source.mute = MuteSFX;
		return_source.playOnAwake = false;

		return return_source;
	}

	private static SoundItemBase get_sound(SoundType sound)
	{
		if (sound == SoundType.Invalid)
		{
			return null;
		}

		SoundItemBase return_item = null;
		// Unknown types give null rather than an exception.
		if (!s_sounds.TryGetValue(sound, out return_item))
		{
			return null;
		}

		return return_item;
	}

	private static void stop_sound(Dictionary<AudioSource, SoundItemBase> sources, SoundType sound_type)
	{
		foreach (var item in sources)
		{
			if (item.Value != null && item.Value.SoundType == sound_type)
			{
				item.Key.Stop();
				// Clearing the clip marks the source as free for get_next_available_audio_source.
				item.Key.clip = null;
			}
		}
	}

	private static void toggle_audio_source(AudioSource source, bool pause)
	{
		if (pause)
		{
			if (source.isPlaying)
			{
				// Saves the playback position so resume can continue where it stopped.
				s_audio_source_pause_times[source] = source.time;
				source.Pause();
			}
		}
		else
		{
			float play_time = 0;
			if (s_audio_source_pause_times.TryGetValue(source, out play_time))
			{
				// Time is set after Play so the clip resumes from the saved position, and the
				// entry is removed so only sources paused here are resumed.
				source.Play();
				source.time = play_time;
				s_audio_source_pause_times.Remove(source);
			}
		}
	}

	private static void toggle_sounds_that_pause_with_world(Dictionary<AudioSource, SoundItemBase> sources, bool pause)
	{
		foreach (var item in sources)
		{
			// Only sources whose last item is flagged to pause with the world are affected; free
			// sources are skipped.
			if (item.Value == null || !item.Value.PauseWithWorld)
			{
				continue;
			}

			toggle_audio_source(item.Key, pause);
		}
	}

	#region Listeners

	private static void add_listeners()
	{
		Main.on_game_pause_event += on_game_pause_listener;
		Main.on_game_unpause_event += on_game_unpause_listener;

		PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
		PlayerResource.on_currency_prestige_changed_event += on_currency_prestige_changed_listener;

		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
	}

	private static void on_game_pause_listener()
	{
		toggle_sounds_that_pause_with_world(s_audio_sources_looping, true);
		toggle_sounds_that_pause_with_world(s_audio_sources_standard, true);
	}

	private static void on_game_unpause_listener()
	{
		toggle_sounds_that_pause_with_world(s_audio_sources_looping, false);
		toggle_sounds_that_pause_with_world(s_audio_sources_standard, false);
	}

	private static void on_application_pause_listener(bool should_start_new_session)
	{
		toggle_audio_source(Data.m_music_source, true);
	}

	private static void on_application_resume_listener(bool should_start_new_session)
	{
		// Stopped music stays silent on resume; otherwise the source resumes only if the pause
		// listener saved a time for it.
		if(s_music_state != MusicState.Stopped)
			toggle_audio_source(Data.m_music_source, false);
	}

	private static void on_currency_premium_changed_listener(double amount, double delta, PlayerResourceSource source)
	{
		// Changes from cloud save resolution and the debug menu make no sound.
		if (source == PlayerResourceSource.CloudSaveResolution || source == PlayerResourceSource.DebugMenu)
		{
			return;
		}

		// A spend sound for any decrease; an increase only makes a sound when it came from an
		// in-app purchase.
		if (delta < 0)
		{
			SoundManager.play_sound(SoundType.UIPremiumSpend, 0f);
		}
		else if (source == PlayerResourceSource.IAP)
		{
			SoundManager.play_sound(SoundType.UIPremiumPurchase, 0f);
		}
	}

	private static void on_currency_prestige_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		if (source == PlayerResourceSource.CloudSaveResolution || source == PlayerResourceSource.DebugMenu)
		{
			return;
		}

		if (delta < 0)
		{
			SoundManager.play_sound(SoundType.UISacrificeBizbot, 0f);
		}
	}

	#endregion	// Listeners

	#endregion // Static Methods

	#region Monobehaviour

	protected override void Awake()
	{
		base.Awake();

		SoundItemBase[] sound_items = gameObject.GetComponentsInChildren<SoundItemBase>();
		s_sounds = new Dictionary<SoundType, SoundItemBase>(sound_items.Length);
		s_transform = this.transform;

		for (int i = 0; i < sound_items.Length; i++)
		{
			SoundItemBase sound_item = sound_items[i];
			if (sound_item.SoundType == SoundType.Invalid)
			{
				continue;
			}

			// If two items share a type, the later child overwrites the earlier one; Invalid items
			// are never registered.
			s_sounds[sound_item.SoundType] = sound_item;
		}

		// Every AudioSource on each node joins its pool as free (null item); these are the pools'
		// starting sources.
		AudioSource[] looping_sources = m_node_audio_sources_looping.GetComponents<AudioSource>();
		for (int i = 0; i < looping_sources.Length; i++)
		{
			s_audio_sources_looping.Add(looping_sources[i], null);
		}

		looping_sources = m_node_audio_sources_standard.GetComponents<AudioSource>();
		for (int i = 0; i < looping_sources.Length; ++i)
		{
			s_audio_sources_standard.Add(looping_sources[i], null);
		}
	}

	#endregion // Monobehaviour

	#endregion // Methods
}
