// Stand-in for the ad service (AdSystem and its networks): no partner ad is shown here. Interstitial
// placements fill only from the game's own InternalInterstitial waterfall; a video is "watched to the
// end" on the next frame (reward granted, then dismissed); an offer wall shows nothing and closes
// with no reward.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void RewardInfoHandler(ref RewardInfo info);

public static class AdSystem
{
	private static readonly InternalInterstitialAdapter s_internal = new InternalInterstitialAdapter();
	private static readonly LocalVideoAdapter s_video = new LocalVideoAdapter();
	private static readonly TapjoyAdapter s_offer_wall = new TapjoyAdapter();

	public static event Action<string, string> OnInterstitialLoadedEvent;
	public static event Action<string, string> OnInterstitialDisplayedEvent;
	public static event Action<string, string> OnInterstitialFailedEvent;
	public static event Action<string, string> OnInterstitialDismissedEvent;
	public static event Action OnInterstitialQuitCancelledEvent;
	public static event Action<string, string> OnIncentivizedFailedEvent;
	public static event Action<string, string> OnIncentivizedDismissedEvent;
	public static event RewardInfoHandler OnRewardGrantedEvent;
	public static event RewardInfoHandler OnRewardFailedToGrantEvent;

	public static string quit_interstitial_placement = null;

	public static bool IsInitialized { get; private set; }
	public static string Profile { get; private set; }
	/// <summary>An ad over the game: a video or an offer wall. An internal interstitial is one of the game's own popups, which
	/// may hand on to a video as it closes.</summary>
	public static bool IsBusy { get { return s_video.IsShowing || TapjoyAdapter.IsViewShowing; } }

	public static void initialize()
	{
		IsInitialized = true;
	}

	/// <summary>
	/// The ad profile (which networks serve which placement) comes from the ad server, which is not
	/// here: only the local waterfalls exist.
	/// </summary>
	public static void request_profile(string os)
	{
		Profile = os;
		Debug.Log("AdSystem: profile '" + os + "': no ad server here, local placements only");
	}

	public static bool is_interstitial_active()
	{
		return InternalInterstitialAdapter.Active != null;
	}

	public static void cache_interstitial(string placement_alias)
	{
		s_internal.cache(placement_alias, placement_alias);
	}

	public static void show_interstitial(string placement_alias, string placement_id)
	{
		s_internal.show(placement_alias, placement_id ?? placement_alias);
	}

	/// <summary>
	/// The quit placement has no partner ad here, so the game quits at once.
	/// </summary>
	public static void quit_game()
	{
		Debug.Log("AdSystem: no ad for " + quit_interstitial_placement + ", quitting");
		Application.Quit();
	}

	public static void cache_incentivized(string placement_alias)
	{
		s_video.cache(placement_alias, placement_alias);
	}

	public static bool has_cached_incentivized(string placement_alias = null)
	{
		return s_video.has_cached(placement_alias);
	}

	public static void show_incentivized(string placement_alias)
	{
		if (placement_alias != null && placement_alias.Contains("offer_wall"))
		{
			s_offer_wall.show(placement_alias, placement_alias);
		}
		else
		{
			s_video.show(placement_alias, placement_alias);
		}
	}

	internal static void report_interstitial(Action<string, string> handler, string provider, string placement_alias)
	{
		if (handler != null) handler(provider, placement_alias);
	}

	internal static void interstitial_loaded(string provider, string alias) { report_interstitial(OnInterstitialLoadedEvent, provider, alias); }
	internal static void interstitial_displayed(string provider, string alias) { report_interstitial(OnInterstitialDisplayedEvent, provider, alias); }
	internal static void interstitial_failed(string provider, string alias) { report_interstitial(OnInterstitialFailedEvent, provider, alias); }
	internal static void interstitial_dismissed(string provider, string alias) { report_interstitial(OnInterstitialDismissedEvent, provider, alias); }
	internal static void incentivized_dismissed(string alias, string id) { report_interstitial(OnIncentivizedDismissedEvent, alias, id); }

	internal static void reward(string provider, string alias, string id, bool is_offerwall, int amount)
	{
		RewardInfo info = new RewardInfo(provider, alias, id, is_offerwall, amount, amount > 0 ? null : "No reward", null);
		RewardInfoHandler handler = (amount > 0) ? OnRewardGrantedEvent : OnRewardFailedToGrantEvent;
		if (handler != null) handler(ref info);
	}
}

/// <summary>
/// A game-made interstitial (a popup offer). The adapter picks the first of a placement's waterfall
/// whose can_show passes.
/// </summary>
public abstract class InternalInterstitial
{
	public static event Action<InternalInterstitial> on_show_event;

	public abstract string Identifier { get; }
	public string PlacementAlias { get; internal set; }
	public string PlacementID { get; internal set; }

	public virtual bool can_show()
	{
		return true;
	}

	public virtual void show(string placement_alias, string placement_id)
	{
		PlacementAlias = placement_alias;
		PlacementID = placement_id;
		if (on_show_event != null) on_show_event(this);
	}

	protected void on_click(string button_name)
	{
		Debug.Log("InternalInterstitial " + Identifier + ": " + button_name + " clicked");
	}

	protected void dismiss()
	{
		InternalInterstitialAdapter.on_dismissed(this);
	}
}

public class InternalInterstitialAdapter : IInterstitial
{
	public const string PROVIDER = "InternalInterstitial";

	private static readonly Dictionary<string, string[]> s_placements = new Dictionary<string, string[]>();
	private static readonly Dictionary<string, InternalInterstitial> s_instances = new Dictionary<string, InternalInterstitial>();
	private static readonly Dictionary<string, InternalInterstitial> s_cached = new Dictionary<string, InternalInterstitial>();

	public static InternalInterstitial Active { get; private set; }

	/// <summary>
	/// waterfall: the interstitials to try in order (names that are not InternalInterstitials belong to
	/// partner networks, which serve nothing here).
	/// </summary>
	public static void add_placement(string placement, string[] waterfall)
	{
		s_placements[placement] = waterfall;
	}

	public void cache(string placement_alias, string placement_id)
	{
		InternalInterstitial interstitial = find(placement_alias);
		if (interstitial == null)
		{
			s_cached.Remove(placement_alias);
			AdSystem.interstitial_failed(PROVIDER, placement_alias);
			return;
		}
		s_cached[placement_alias] = interstitial;
		AdSystem.interstitial_loaded(PROVIDER, placement_alias);
	}

	public bool has_cached(string placement_id)
	{
		return placement_id != null && s_cached.ContainsKey(placement_id);
	}

	public void show(string placement_alias, string placement_id)
	{
		InternalInterstitial interstitial = null;
		s_cached.TryGetValue(placement_alias, out interstitial);
		s_cached.Remove(placement_alias);
		if (Active != null || !can_show(interstitial))
		{
			AdSystem.interstitial_failed(PROVIDER, placement_alias);
			return;
		}
		Active = interstitial;
		interstitial.PlacementAlias = placement_alias;
		interstitial.PlacementID = placement_id;
		AdSystem.interstitial_displayed(PROVIDER, placement_alias);
		interstitial.show(placement_alias, placement_id);
	}

	public void on_pause() { }
	public void on_unpause() { }
	public void on_quit() { }

	internal static void on_dismissed(InternalInterstitial interstitial)
	{
		if (Active != interstitial)
		{
			return;
		}
		Active = null;
		AdSystem.interstitial_dismissed(PROVIDER, interstitial.PlacementAlias);
	}

	private static InternalInterstitial find(string placement_alias)
	{
		// Aliases are "<placement>_<variant>"; the longest registered placement prefix is used.
		string placement = placement_alias ?? string.Empty;
		while (!s_placements.ContainsKey(placement) && placement.Contains("_"))
		{
			placement = placement.Substring(0, placement.LastIndexOf('_'));
		}
		string[] waterfall = null;
		if (!s_placements.TryGetValue(placement, out waterfall))
		{
			return null;
		}
		foreach (string entry in waterfall)
		{
			InternalInterstitial interstitial = get_instance(entry.Trim());
			if (can_show(interstitial))
			{
				return interstitial;
			}
		}
		return null;
	}

	/// <summary>
	/// An interstitial whose check throws is skipped, as a failing network is in a waterfall.
	/// </summary>
	private static bool can_show(InternalInterstitial interstitial)
	{
		try
		{
			return interstitial != null && interstitial.can_show();
		}
		catch (Exception exception)
		{
			Debug.LogWarning("InternalInterstitial " + interstitial.Identifier + ": " + exception.Message);
			return false;
		}
	}

	/// <summary>
	/// A waterfall entry names an interstitial by its Identifier or its type name.
	/// </summary>
	private static InternalInterstitial get_instance(string name)
	{
		if (s_instances.Count == 0)
		{
			foreach (Type type in typeof(InternalInterstitial).Assembly.GetTypes())
			{
				if (type.IsAbstract || !typeof(InternalInterstitial).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) continue;
				InternalInterstitial instance = (InternalInterstitial)Activator.CreateInstance(type);
				s_instances[type.Name] = instance;
				s_instances[instance.Identifier] = instance;
			}
		}
		InternalInterstitial found = null;
		s_instances.TryGetValue(name, out found);
		return found;
	}
}

/// <summary>
/// Rewarded videos: one "loads" at once when cached, and a shown video plays to the end on the next
/// frame, granting its reward of one completed view.
/// </summary>
public class LocalVideoAdapter : IIncentivized
{
	public const string PROVIDER = "LocalVideo";
	private readonly HashSet<string> m_cached = new HashSet<string>();

	public bool IsShowing { get; private set; }

	public void cache(string placement_alias, string placement_id)
	{
		m_cached.Add(placement_id);
	}

	public bool has_cached(string placement_id)
	{
		return (placement_id == null) ? m_cached.Count > 0 : m_cached.Contains(placement_id);
	}

	public void show(string placement_alias, string placement_id)
	{
		m_cached.Remove(placement_id);
		IsShowing = true;
		Debug.Log("AdSystem: video " + placement_alias + " played to the end");
		ServiceRunner.next_frame(() =>
		{
			IsShowing = false;
			AdSystem.reward(PROVIDER, placement_alias, placement_id, false, 1);
			AdSystem.incentivized_dismissed(placement_alias, placement_id);
		});
	}

	public void on_pause() { }
	public void on_unpause() { }
	public void on_quit() { }
}

/// <summary>
/// The offer wall network: its wall has no offers here, so it closes on the next frame with no reward.
/// </summary>
public class TapjoyAdapter : IIncentivized
{
	public enum Method
	{
		KeyedByApp,
		KeyedByServer,
		KeyEarnedCurrency,
	}

	public static Method RewardMethod { get; set; }
	public static bool IsViewShowing { get; private set; }

	public static void action_complete(string event_id)
	{
		Debug.Log("Tapjoy: action complete " + event_id);
	}

	public void cache(string placement_alias, string placement_id) { }

	public bool has_cached(string placement_id)
	{
		return false;
	}

	public void show(string placement_alias, string placement_id)
	{
		IsViewShowing = true;
		Debug.Log("AdSystem: offer wall " + placement_alias + " has no offers here");
		ServiceRunner.next_frame(() =>
		{
			IsViewShowing = false;
			AdSystem.incentivized_dismissed(placement_alias, placement_id);
		});
	}

	public void on_pause() { }
	public void on_unpause() { }
	public void on_quit() { }
}
