// Stand-in for the maker's shared library: UIHelper, the NGUI label, tween, particle and button
// helpers the UI calls. Numbers go through the game's StringDefinitions so they follow its number format.
using System;
using System.Collections;
using UnityEngine;

public static class UIHelper
{
	#region Labels
	// Each form has a one-label and an every-label version.
	public static void set_value(this UILabel label, string text)
	{
		if (label != null)
			label.text = text ?? string.Empty;
	}

	public static void set_value(this UILabel[] labels, string text)
	{
		if (labels != null)
			foreach (UILabel label in labels)
				set_value(label, text);
	}

	public static void set_value(this UILabel label, string text, Color color)
	{
		set_value(label, text);
		if (label != null)
			label.color = color;
	}

	public static void set_value(this UILabel[] labels, string text, Color color)
	{
		if (labels != null)
			foreach (UILabel label in labels)
				set_value(label, text, color);
	}

	public static void set_value(this UILabel label, double value) { set_value(label, StringDefinitions.double_to_string(value)); }
	public static void set_value(this UILabel[] labels, double value) { set_value(labels, StringDefinitions.double_to_string(value)); }

	public static void set_value(this UILabel label, double value, int sig_figs, bool is_abbreviated = true) { set_value(label, StringDefinitions.double_to_string(value, sig_figs, is_abbreviated)); }
	public static void set_value(this UILabel[] labels, double value, int sig_figs, bool is_abbreviated = true) { set_value(labels, StringDefinitions.double_to_string(value, sig_figs, is_abbreviated)); }

	// An amount of a player resource, with its currency sign or name.
	public static void set_value(this UILabel label, PlayerResourceType type, double amount) { set_value(label, StringDefinitions.build_string(type, amount)); }
	public static void set_value(this UILabel[] labels, PlayerResourceType type, double amount) { set_value(labels, StringDefinitions.build_string(type, amount)); }

	public static void set_value(this UILabel label, PlayerResourceType type, double amount, int decimals, int sig_figs = 2, bool is_abbreviated = true)
	{
		set_value(label, StringDefinitions.build_string(type, amount, decimals, sig_figs, is_abbreviated));
	}

	public static void set_value(this UILabel[] labels, PlayerResourceType type, double amount, int decimals, int sig_figs = 2, bool is_abbreviated = true)
	{
		set_value(labels, StringDefinitions.build_string(type, amount, decimals, sig_figs, is_abbreviated));
	}

	public static void set_value(this UILabel label, PlayerResourceChangeData data) { set_value(label, data == null ? string.Empty : StringDefinitions.build_string(data)); }
	public static void set_value(this UILabel[] labels, PlayerResourceChangeData data) { set_value(labels, data == null ? string.Empty : StringDefinitions.build_string(data)); }

	public static void set_value(this UILabel label, PlayerResourceChangeData data, int decimals, int sig_figs = 2, bool is_abbreviated = true)
	{
		set_value(label, data == null ? string.Empty : StringDefinitions.build_string(data, decimals, sig_figs, is_abbreviated));
	}

	public static void set_value(this UILabel[] labels, PlayerResourceChangeData data, int decimals, int sig_figs = 2, bool is_abbreviated = true)
	{
		set_value(labels, data == null ? string.Empty : StringDefinitions.build_string(data, decimals, sig_figs, is_abbreviated));
	}

	public static void set_value(this UILabel label, TournamentLeauge league) { set_value(label, league == null ? string.Empty : StringDefinitions.build_string(league)); }
	public static void set_value(this UILabel[] labels, TournamentLeauge league) { set_value(labels, league == null ? string.Empty : StringDefinitions.build_string(league)); }

	// What a shop product gives: its resource amount, or its name when it grants no resource.
	public static void set_value(this UILabel label, ProductShop product, LineageType lineage)
	{
		if (product == null)
			set_value(label, string.Empty);
		else if (product.PlayerResourceType == PlayerResourceType.Invalid)
			set_value(label, product.DisplayName);
		else
			set_value(label, StringDefinitions.build_string(product.PlayerResourceType, product.Amount, 0, 2, true));
	}

	// The localized text of the key, formatted with the arguments.
	public static void set_loc(this UILabel label, string key, params object[] args)
	{
		if (label == null)
			return;
		set_value(label, args == null || args.Length == 0 ? Localization.Get(key) : Localization.Format(key, args));
	}

	public static void set_loc(this UILabel[] labels, string key, params object[] args)
	{
		if (labels == null)
			return;
		foreach (UILabel label in labels)
			set_loc(label, key, args);
	}

	// A fraction shown as a percentage: 0.255 with one digit is "25.5%".
	public static void set_percent(this UILabel label, double fraction, int digits_max = 2) { set_value(label, StringDefinitions.build_percent(fraction, digits_max)); }
	public static void set_percent(this UILabel[] labels, double fraction, int digits_max = 2) { set_value(labels, StringDefinitions.build_percent(fraction, digits_max)); }

	// "progress/goal".
	public static void set_progress(this UILabel label, double progress, double goal) { set_value(label, format_progress(progress, goal)); }
	public static void set_progress(this UILabel[] labels, double progress, double goal) { set_value(labels, format_progress(progress, goal)); }

	private static string format_progress(double progress, double goal)
	{
		return string.Format("{0}/{1}", StringDefinitions.double_to_string(progress), StringDefinitions.double_to_string(goal));
	}

	// A countdown: "m:ss", "h:mm:ss", or "Dd hh:mm:ss" from a day on; negative reads as zero.
	public static void set_timer(this UILabel label, double seconds)
	{
		set_value(label, format_timer(seconds));
	}

	public static void set_timer(this UILabel[] labels, double seconds)
	{
		set_value(labels, format_timer(seconds));
	}

	private static string format_timer(double seconds)
	{
		long total = (long)Math.Floor(Math.Max(0.0, double.IsNaN(seconds) ? 0.0 : Math.Min(seconds, long.MaxValue / 2)));
		long days = total / 86400, hours = total / 3600 % 24, minutes = total / 60 % 60, secs = total % 60;
		if (days > 0)
			return string.Format("{0}d {1:00}:{2:00}:{3:00}", days, hours, minutes, secs);
		if (hours > 0)
			return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
		return string.Format("{0}:{1:00}", minutes, secs);
	}

	// Counts the label up from one value to the other, one step of frame_delta (0..1) a frame, each
	// value shown through the format.
	public static void incrememnt_text(this UILabel label, double from, double to, string format, float frame_delta)
	{
		if (label == null)
			return;
		if (!label.gameObject.activeInHierarchy || frame_delta <= 0f)
		{
			set_value(label, string.Format(format, StringDefinitions.double_to_string(to)));
			return;
		}
		label.StartCoroutine(increment_coroutine(label, from, to, format, frame_delta));
	}

	private static IEnumerator increment_coroutine(UILabel label, double from, double to, string format, float frame_delta)
	{
		for (float t = 0f; t < 1f; t += frame_delta)
		{
			set_value(label, string.Format(format, StringDefinitions.double_to_string(from + (to - from) * t)));
			yield return null;
		}
		set_value(label, string.Format(format, StringDefinitions.double_to_string(to)));
	}
	#endregion

	#region Tweens
	// Plays the tween in the direction, from its start when reset is set. Returns its length with the delay.
	public static float play(this UITweener tween, bool forward = true, bool reset = false)
	{
		if (tween == null)
			return 0f;
		tween.Play(forward);
		if (reset)
			tween.ResetToBeginning();
		return tween.delay + tween.duration;
	}

	// Plays every tween; returns the one that ends last (null with none).
	public static UITweener play(this UITweener[] tweens, bool forward = true, bool reset = false)
	{
		UITweener last = null;
		if (tweens == null)
			return null;
		foreach (UITweener tween in tweens)
		{
			if (tween == null)
				continue;
			play(tween, forward, reset);
			if (last == null || tween.delay + tween.duration > last.delay + last.duration)
				last = tween;
		}
		return last;
	}

	// The tween's length, with its start delay when include_delay is set.
	public static float get_duration(this UITweener tween, bool include_delay = false)
	{
		if (tween == null)
			return 0f;
		return tween.duration + (include_delay ? tween.delay : 0f);
	}

	// How long until the last of the tweens has finished, delays included.
	public static float get_duration(this UITweener[] tweens)
	{
		float result = 0f;
		if (tweens != null)
			foreach (UITweener tween in tweens)
				result = Math.Max(result, get_duration(tween, true));
		return result;
	}

	public static bool is_any_playing(this UITweener[] tweens)
	{
		if (tweens != null)
			foreach (UITweener tween in tweens)
				if (tween != null && tween.enabled && tween.gameObject.activeInHierarchy)
					return true;
		return false;
	}

	public static void set_enabled(this UITweener[] tweens, bool enabled)
	{
		if (tweens != null)
			foreach (UITweener tween in tweens)
				if (tween != null)
					tween.enabled = enabled;
	}

	// Back at the forward start, stopped.
	public static void reset(this UITweener tween)
	{
		if (tween == null)
			return;
		tween.Play(true);
		tween.ResetToBeginning();
		tween.enabled = false;
	}

	public static void reset(this UITweener[] tweens)
	{
		if (tweens != null)
			foreach (UITweener tween in tweens)
				reset(tween);
	}

	// Stops the animation and puts it (or the named clip) back at its first frame.
	public static void reset(this Animation animation, string clip_name = null)
	{
		if (animation == null)
			return;
		animation.Stop();
		if (clip_name != null && animation[clip_name] != null)
			animation[clip_name].time = 0f;
		else
			animation.Rewind();
		animation.Sample();
	}
	#endregion

	#region Particles
	// Plays every system; returns the longest playing time (delay, emission and particle lifetime).
	public static float play(this ParticleSystem[] systems)
	{
		float result = 0f;
		if (systems == null)
			return result;
		foreach (ParticleSystem ps in systems)
		{
			if (ps == null)
				continue;
			ps.Play();
			result = Math.Max(result, ps.startDelay + ps.duration + ps.startLifetime);
		}
		return result;
	}

	public static void stop(this ParticleSystem[] systems, bool clear)
	{
		if (systems == null)
			return;
		foreach (ParticleSystem ps in systems)
		{
			if (ps == null)
				continue;
			ps.Stop();
			if (clear)
				ps.Clear();
		}
	}

	public static bool is_any_playing(this ParticleSystem[] systems)
	{
		if (systems != null)
			foreach (ParticleSystem ps in systems)
				if (ps != null && ps.isPlaying)
					return true;
		return false;
	}
	#endregion

	#region Objects
	// Lifts the input lock off every button under the object, restoring each one's availability from
	// before the lock, so a tutorial can point at it while its UI is locked.
	public static void restore_buttons(this Component root)
	{
		if (root == null)
			return;
		foreach (UIButton button in root.GetComponentsInChildren<UIButton>(true))
		{
			if (button.WasAvailable != null)
				button.IsAvailable = button.WasAvailable.Value;
			button.WasAvailable = null;
			button.DisableRequests = null;
		}
	}

	public static void set_available(this UIButton[] buttons, bool available)
	{
		if (buttons != null)
			foreach (UIButton button in buttons)
				if (button != null)
					button.IsAvailable = available;
	}

	public static void set_sprite(this UISprite[] sprites, string sprite_name)
	{
		if (sprites != null)
			foreach (UISprite sprite in sprites)
				if (sprite != null)
					sprite.spriteName = sprite_name;
	}

	public static void set_sprite(this WidgetIcon2D[] icons, string sprite_name)
	{
		if (icons != null)
			foreach (WidgetIcon2D icon in icons)
				if (icon != null)
					icon.change_sprite(sprite_name);
	}

	// Moves the object under the parent where it stands on screen; reset_transform zeroes its locals instead.
	public static void reparent(this Component child, Transform parent, bool reset_transform)
	{
		if (child == null)
			return;
		child.transform.SetParent(parent, true);
		if (reset_transform)
			GameHelper.reset_locals(child.transform);
		NGUITools.MarkParentAsChanged(child.gameObject);
	}

	// The advisor's portrait from the pool, placed under the attach point; null without one.
	public static AdvisorPortrait attach_advisor_portrait(this Transform attach, AdvisorBase advisor)
	{
		if (attach == null || advisor == null)
			return null;
		return ResourceManager.create<AdvisorPortrait>(advisor.PortraitID, attach);
	}
	#endregion
}
