using System;
using System.Diagnostics;
using Diagnostics = System.Diagnostics; // NOTE: Need this to get around UnityEngine.Debug confusion!

using UnityEngine;

/// <summary>
/// Shared gate for internal interstitial popups: nothing else on screen, map active, level met, and
/// global cooldown passed.
/// </summary>
public abstract class InternalInterstitialPopupBase : InternalInterstitial
{
	private const string SAVE_KEY_TIME_LAST_SHOWN = "InternalInterstitialPopupBase::TimeLastShown";
	public static double TimeLastShown
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_LAST_SHOWN); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_LAST_SHOWN, value); }
	}

	/// <summary>
	/// Clamped to zero so a clock moving backwards cannot give a negative gap.
	/// </summary>
	public static double SecondsSinceLastShown { get { return Math.Max(0d, Main.CurrentTime - TimeLastShown); } }

	[Diagnostics.Conditional("DEBUG")]
	[Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_skip_popup_interstitial_cooldown()
	{
		// Debug only: backdates the last show time by one cooldown so the next check passes.
		TimeLastShown = Main.CurrentTime - ABVariables.INTERSTITIALS_COOLDOWN_POPUP.Value;
	}

	[Diagnostics.Conditional("UNITY_EDITOR")]
	[Diagnostics.Conditional("DEBUG")]
	protected static void debug_try_show<T>(bool ignore_conditions) where T: InternalInterstitialPopupBase, new()
	{
		// Debug Menu action - bypass show conditions for testing?

		T Interstitial = new T();

		// Checks conditions first, which also assigns any advisor or product the popup needs.
		if (!Interstitial.can_show() && !ignore_conditions)
			return;

		Interstitial.show(string.Empty, string.Empty);
	}
	
	// PROTECTED INTERFACE

	protected InternalInterstitialPopupBase()
	{
	}

	// InternalInterstitialBase - Override

	public override bool can_show()
	{
		// Already showing a popup? Loading/tutorial?
		if (Main.IsPaused || ScreenManager.IsInstantiating)
		{
			return false;
		}

		// Blocks when a popup or tutorial is active, or when the map screen is not showing.
		if (PopupManager.is_any_active(false) || TutorialManager.is_any_active() || !ScreenManager.is_active<ScreenMap>())
		{
			return false;
		}

		if (PopupManager.IsWebRedirectActive)
		{
			return false;
		}

		// Check player level (has lineages and kingdoms unlocked!)
		if (PlayerManager.Level < ABVariables.INTERSTITIALS_REQUIRED_LEVEL_INTERNAL.Value)
		{
			return false;
		}

		// Last time shown in the future (bug AB2-6)? Reset timer
		if (TimeLastShown > Main.CurrentTime)
		{
			// A saved time ahead of the clock would block shows for a long time, so it is pulled
			// back to now.
			TimeLastShown = Main.CurrentTime;
		}
		
		// Has elapsed enough time
		return (SecondsSinceLastShown >= ABVariables.INTERSTITIALS_COOLDOWN_POPUP.Value);
	}

	public override void show(string placement_alias, string placement_id)
	{
		// The shared cooldown is stamped after the subclass has shown its popup.
		base.show(placement_alias, placement_id);
		TimeLastShown = Main.CurrentTime;
	}
}
