using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows flyoffs: pooled FlyoffBase prefabs (UI/<type>) played under one root per depth. Resource
/// flyoffs come in bursts, one flyoff per unit up to a cap, a short step apart; while a burst is in
/// flight the counter widget it flies to is paused, so the count rises once the icons land.
/// </summary>
public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager>
{
	#region Constants
	private const int MAX_FLYOFFS = 10;			// Most flyoffs in one burst.
	private const float STAGGER = 0.05f;		// Seconds between the flyoffs of a burst.

	/// <summary>
	/// Flyoff of each resource when it is granted by a popup or screen.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, Type> RESOURCE_FLYOFFS = new Dictionary<PlayerResourceType, Type>() {
		{ PlayerResourceType.CurrencySoftA,				typeof(FlyoffPopupCurrencySoftA01) },
		{ PlayerResourceType.CurrencySoftB,				typeof(FlyoffPopupCurrencySoftB01) },
		{ PlayerResourceType.CurrencySoftC,				typeof(FlyoffPopupCurrencySoftC01) },
		{ PlayerResourceType.CurrencyPrestigeA,			typeof(FlyoffPopupCurrencyPrestigeA00) },
		{ PlayerResourceType.CurrencyPrestigeB,			typeof(FlyoffPopupCurrencyPrestigeB00) },
		{ PlayerResourceType.CurrencyPrestigeC,			typeof(FlyoffPopupCurrencyPrestigeC00) },
		{ PlayerResourceType.CurrencyPremium,			typeof(FlyoffScreenCurrencyPremium) },
		{ PlayerResourceType.CrateKey,					typeof(FlyoffScreenCrateKey) },
		{ PlayerResourceType.CurrencyGoldEmpire,		typeof(FlyoffScreenCurrencyGoldEmpire) },
		{ PlayerResourceType.CurrencyFestivalEaster,	typeof(FlyoffScreenCurrencyFestival) },
		{ PlayerResourceType.CurrencyFestivalSummer,	typeof(FlyoffScreenCurrencyFestival) }
	};

	/// <summary>
	/// Midas Tap soft currency flyoff of each lineage.
	/// </summary>
	private static readonly Dictionary<LineageType, Type> MIDAS_TAP_FLYOFFS = new Dictionary<LineageType, Type>() {
		{ LineageType.Earth,	typeof(FlyoffPopupCurrencySoftA02) },
		{ LineageType.Space,	typeof(FlyoffPopupCurrencySoftB02) },
		{ LineageType.Jungle,	typeof(FlyoffPopupCurrencySoftC02) }
	};
	#endregion

	#region Serialize Fields
	/// <summary>
	/// Root of each depth, by FlyoffDepth; a missing one is made under the manager.
	/// </summary>
	[SerializeField] private Transform[] m_depth_roots = new Transform[0];
	#endregion

	#region Static Variables
	private static Transform[] s_roots = null;
	private static Dictionary<Type, float> s_durations = new Dictionary<Type, float>();
	private static Dictionary<Type, List<FlyoffBase>> s_pool = new Dictionary<Type, List<FlyoffBase>>();
	private static Dictionary<PlayerResourceType, int> s_num_in_flight = new Dictionary<PlayerResourceType, int>();
	#endregion

	#region Public Methods
	public static void setup()
	{
		Array depths = Enum.GetValues(typeof(FlyoffDepth));
		s_roots = new Transform[depths.Length];
		foreach (FlyoffDepth depth in depths)
		{
			Transform root = Data.m_depth_roots.Length > (int)depth ? Data.m_depth_roots[(int)depth] : null;
			if (root == null)
			{
				root = new GameObject(depth.ToString()).transform;
				root.parent = Data.transform;
			}
			s_roots[(int)depth] = root;
		}

		FlyoffBase.on_dismiss_event -= on_flyoff_dismiss_listener;
		FlyoffBase.on_dismiss_event += on_flyoff_dismiss_listener;
	}

	/// <summary>
	/// Called by each flyoff as it wakes: how long one flyoff of its type lasts.
	/// </summary>
	public static void register_duration(Type type, float duration)
	{
		s_durations[type] = duration;
	}

	/// <summary>
	/// How long a burst of count flyoffs of T lasts.
	/// </summary>
	public static float get_flyoff_duration<T>(int count) where T : FlyoffBase
	{
		return get_duration(typeof(T), count);
	}

	public static bool is_any_active(PlayerResourceType player_resource_type)
	{
		int count;
		return s_num_in_flight.TryGetValue(player_resource_type, out count) && count > 0;
	}

	/// <summary>
	/// Shows or hides a depth. Hiding ends the flyoffs playing there and puts them back in the pool.
	/// </summary>
	public static void toggle_depth(FlyoffDepth depth, bool is_enabled)
	{
		if (s_roots == null)
		{
			return;
		}

		if (!is_enabled)
		{
			foreach (FlyoffBase flyoff in s_roots[(int)depth].GetComponentsInChildren<FlyoffBase>())
			{
				flyoff.gameObject.SetActive(false);
				on_flyoff_dismiss_listener(flyoff);
			}
		}

		NGUITools.SetActive(s_roots[(int)depth].gameObject, is_enabled);
	}

	public static void toggle_all_depths(bool is_enabled)
	{
		foreach (FlyoffDepth depth in Enum.GetValues(typeof(FlyoffDepth)))
		{
			toggle_depth(depth, is_enabled);
		}
	}

	public static T show_flyoff<T>(Choreography.Options options) where T : FlyoffBase
	{
		return show_flyoff(typeof(T), options) as T;
	}

	/// <summary>
	/// A burst of count flyoffs of T from a screen position; returns when the last one lands.
	/// </summary>
	public static float show_resource_flyoffs<T>(double count, float delay, Vector3 screen_position, bool pause_widget = true, bool play_sound = true) where T : FlyoffBase
	{
		return show_burst(typeof(T), get_resource_type(typeof(T)), count, delay, screen_position, null, null, null, pause_widget, play_sound);
	}

	/// <summary>
	/// A burst of count flyoffs of T from a transform; returns when the last one lands.
	/// </summary>
	public static float show_resource_flyoffs<T>(double count, float delay, Transform origin, bool pause_widget = true, bool play_sound = true) where T : FlyoffBase
	{
		return show_burst(typeof(T), get_resource_type(typeof(T)), count, delay, Vector3.zero, origin, null, null, pause_widget, play_sound);
	}

	/// <summary>
	/// Flyoffs for an amount of a resource granted by a popup or screen, from origin (the owner
	/// when null) to the resource's counter, preferring one inside the owner. Returns when the last
	/// one lands, or 0 when the resource has no flyoff.
	/// </summary>
	public static float show_popup_resource_flyoffs(MonoBehaviour owner, PlayerResourceType player_resource_type, double amount, float delay = 0f, Transform origin = null)
	{
		Type type;
		if (amount <= 0.0 || !RESOURCE_FLYOFFS.TryGetValue(player_resource_type, out type))
		{
			return 0f;
		}

		return show_burst(type, player_resource_type, amount, delay, Vector3.zero, origin != null ? origin : owner.transform, null, owner, true, true);
	}

	public static float show_popup_resource_flyoffs(MonoBehaviour owner, PlayerResourceChangeData player_resource, float delay = 0f, Transform origin = null)
	{
		if (player_resource == null)
		{
			return 0f;
		}

		return show_popup_resource_flyoffs(owner, player_resource.PlayerResourceType, player_resource.Amount, delay, origin);
	}

	/// <summary>
	/// Midas Tap flyoffs of the lineage from origin to destination. Returns when the last one
	/// lands.
	/// </summary>
	public static float show_popup_midas_tap_flyoffs(MonoBehaviour owner, LineageType lineage_type, int count, float delay, Transform origin, Transform destination)
	{
		Type type;
		if (!MIDAS_TAP_FLYOFFS.TryGetValue(lineage_type, out type))
		{
			return 0f;
		}

		return show_burst(type, KingdomManager.CURRENCY_SOFT[lineage_type], count, delay, Vector3.zero, origin != null ? origin : owner.transform, destination, owner, false, true);
	}

	public override void editor_validate()
	{
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Flyoffs start from the origin transform (or the screen position when it is null) and fly to
	/// the destination, or to the resource's counter when it is null.
	/// </summary>
	private static float show_burst(Type type, PlayerResourceType player_resource_type, double amount, float delay, Vector3 screen_position, Transform origin, Transform destination, MonoBehaviour owner, bool pause_widget, bool play_sound)
	{
		int count = (int)Math.Min(MAX_FLYOFFS, Math.Max(1.0, Math.Ceiling(amount)));

		WidgetPlayerResource widget = find_widget(owner, player_resource_type);
		if (destination == null && widget != null)
		{
			destination = widget.FlyoffDestination != null ? widget.FlyoffDestination : widget.transform;
		}

		for (int i = 0; i < count; ++i)
		{
			Choreography.Options options = new Choreography.Options();
			options.ShowDelay = delay + i * STAGGER;
			if (origin != null)
			{
				options.ChoreographyOrigin = origin;
			}
			else
			{
				options.BezierOptions.Start = screen_position;
			}
			if (destination != null)
			{
				options.BezierOptions.End = destination.position;
			}
			show_flyoff(type, options);
		}

		float duration = delay + get_duration(type, count);

		if (play_sound)
		{
			SoundManager.play_sound(player_resource_type == PlayerResourceType.CurrencyPremium ? SoundType.CurrencyPremiumFlyoff : SoundType.CurrencyCashFlyoff, delay);
		}

		// The counter is held while the burst flies and counts up once it has landed; a counter the
		// owner already holds for the burst (ScreenPrestige) is released by the landing too.
		WidgetPlayerResource paused_widget = pause_widget ? widget : null;
		if (paused_widget != null && !paused_widget.IsPaused)
		{
			paused_widget.pause();
		}

		int num_in_flight;
		s_num_in_flight.TryGetValue(player_resource_type, out num_in_flight);
		s_num_in_flight[player_resource_type] = num_in_flight + 1;

		wait_to_call(() =>
		{
			s_num_in_flight[player_resource_type] = Math.Max(0, s_num_in_flight[player_resource_type] - 1);
			if (paused_widget != null)
			{
				paused_widget.unpause();
			}
		}, duration);

		return duration;
	}

	/// <summary>
	/// Takes an idle flyoff of the type from the pool (or makes one) and plays it at its depth.
	/// </summary>
	private static FlyoffBase show_flyoff(Type type, Choreography.Options options)
	{
		FlyoffBase flyoff = fetch(type);
		if (flyoff == null)
		{
			return null;
		}

		if (s_roots != null)
		{
			flyoff.transform.parent = s_roots[(int)flyoff.Depth];
		}

		flyoff.gameObject.SetActive(true);
		flyoff.play(options);

		return flyoff;
	}

	private static FlyoffBase fetch(Type type)
	{
		List<FlyoffBase> pool;
		if (!s_pool.TryGetValue(type, out pool))
		{
			pool = new List<FlyoffBase>();
			s_pool[type] = pool;
		}

		pool.RemoveAll(x => x == null);
		if (pool.Count > 0)
		{
			FlyoffBase pooled = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			return pooled;
		}

		GameObject prefab = ResourceManager.load_prefab(UIPrefabReferences.get_resrouce_id(type));
		if (prefab == null)
		{
			Debug.LogWarning("No flyoff prefab for " + type.Name);
			return null;
		}

		GameObject created_object = GameObject.Instantiate(prefab) as GameObject;
		created_object.name = prefab.name;
		created_object.transform.parent = Data.transform;

		return created_object.GetComponent(type) as FlyoffBase;
	}

	private static float get_duration(Type type, int count)
	{
		float duration;
		if (!s_durations.TryGetValue(type, out duration))
		{
			// A flyoff registers its duration as it wakes, so one is made and kept idle.
			FlyoffBase flyoff = fetch(type);
			if (flyoff != null)
			{
				flyoff.gameObject.SetActive(false);
				s_pool[type].Add(flyoff);
			}
			s_durations.TryGetValue(type, out duration);
		}

		return duration + STAGGER * Math.Max(0, count - 1);
	}

	/// <summary>
	/// The counter a resource flies to: one inside the owner first, then the HUD's, then the
	/// toaster's festival counter.
	/// </summary>
	private static WidgetPlayerResource find_widget(MonoBehaviour owner, PlayerResourceType player_resource_type)
	{
		if (owner != null)
		{
			WidgetPlayerResource[] widgets = owner.GetComponentsInChildren<WidgetPlayerResource>();
			for (int i = 0; i < widgets.Length; ++i)
			{
				if (widgets[i].PlayerResourceType == player_resource_type)
				{
					return widgets[i];
				}
			}
		}

		if (PlayerResourceManager.is_currency_festival(player_resource_type))
		{
			return UIManager.Toaster.WidgetCurrencyFestival;
		}

		return UIManager.HUDTop.get_widget(player_resource_type);
	}

	/// <summary>
	/// The resource a map flyoff type carries.
	/// </summary>
	private static PlayerResourceType get_resource_type(Type type)
	{
		foreach (KeyValuePair<PlayerResourceType, Type> entry in RESOURCE_FLYOFFS)
		{
			if (entry.Value == type)
			{
				return entry.Key;
			}
		}

		foreach (KeyValuePair<LineageType, Type> entry in MIDAS_TAP_FLYOFFS)
		{
			if (entry.Value == type)
			{
				return KingdomManager.CURRENCY_SOFT[entry.Key];
			}
		}

		return type == typeof(FlyoffPopupLuckyEvent) ? KingdomManager.ActiveCurrencySoft : PlayerResourceType.Invalid;
	}

	private static void on_flyoff_dismiss_listener(FlyoffBase flyoff)
	{
		List<FlyoffBase> pool;
		if (flyoff != null && s_pool.TryGetValue(flyoff.GetType(), out pool) && !pool.Contains(flyoff))
		{
			pool.Add(flyoff);
		}
	}
	#endregion
}
