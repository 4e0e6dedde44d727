using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// VIP status. The level follows the VIP points the player has earned (one level per threshold
/// met); the status is active while VIP time remains. Earning points renews the time to the
/// level's duration, VIP time rewards add hours, and the level's bonuses apply only while active.
/// </summary>
public class VIPManager : MonoBehaviourSingleton<VIPManager>
{
	#region Classes
	/// <summary>
	/// One VIP level, as set on the manager's prefab.
	/// </summary>
	[Serializable]
	private class LevelDefinition
	{
		public double m_required_points = 0.0;
		public double m_seconds_duration = 0.0;
		public double m_coefficient_currency_premium = 0.0;
		public double m_coefficient_currency_prestige = 0.0;
		public double m_coefficient_offline_income = 0.0;
		public double m_seconds_lucky_event = 0.0;
		public int m_num_crate_key = 0;
	}
	#endregion

	#region Constants
	private const string SAVE_KEY_EXPIRE_TIME = "VIPManager::ExpireTime";
	private const string SAVE_KEY_IS_NEW_LEVEL = "VIPManager::IsNewLevel";
	private const string SAVE_KEY_LEVEL = "VIPManager::Level";
	private const double SECONDS_PER_HOUR = 60.0 * 60.0;
	#endregion

	#region Serialize Fields
	/// <summary>
	/// Levels from 1 up, by rising required points.
	/// </summary>
	[SerializeField] private List<LevelDefinition> m_levels = new List<LevelDefinition>();
	/// <summary>
	/// What a VIP video grants: points, or hours of VIP time when the status has run out.
	/// </summary>
	[SerializeField] private double m_incent_points = 0.0;
	[SerializeField] private double m_incent_hours = 0.0;
	#endregion

	#region Properties
	public static int MaxLevel { get { return Data.m_levels.Count; } }

	/// <summary>
	/// Highest level whose required points the player's VIP points meet; 0 before the first.
	/// </summary>
	public static int Level
	{
		get
		{
			double points = PlayerResourceManager.get_amount(PlayerResourceType.VIP);
			int level = 0;
			while (level < MaxLevel && points >= Data.m_levels[level].m_required_points)
			{
				++level;
			}
			return level;
		}
	}

	public static bool IsMaxLevel { get { return Level >= MaxLevel; } }

	/// <summary>
	/// Set when a level is reached, until the VIP screen has been seen.
	/// </summary>
	public static bool IsNewLevel
	{
		get { return SaveSystem.get_bool(SAVE_KEY_IS_NEW_LEVEL, false); }
		set { SaveSystem.set_bool(SAVE_KEY_IS_NEW_LEVEL, value); }
	}

	/// <summary>
	/// Share of the way from the current level's points to the next level's (1 at max level).
	/// </summary>
	public static double Progress
	{
		get
		{
			int level = Level;
			if (level >= MaxLevel)
			{
				return 1.0;
			}

			double from = get_required_points(level);
			double to = get_required_points(level + 1);
			double points = PlayerResourceManager.get_amount(PlayerResourceType.VIP);
			return to > from ? Math.Max(0.0, Math.Min(1.0, (points - from) / (to - from))) : 0.0;
		}
	}

	public static double SecondsRemaining { get { return Math.Max(0.0, ExpireTime - Main.CurrentTime); } }

	public static double CoefficientCurrencyPremium { get { return IsActive ? get_coefficient_currency_premium(Level) : 0.0; } }
	public static double CoefficientCurrencyPrestige { get { return IsActive ? get_coefficient_currency_prestige(Level) : 0.0; } }
	public static double CoefficientOfflineIncome { get { return IsActive ? get_coefficient_offline_income(Level) : 0.0; } }
	public static double SecondsLuckyEvent { get { return IsActive ? get_seconds_lucky_event(Level) : 0.0; } }
	public static int NumCrateKey { get { return IsActive ? get_num_crate_keys(Level) : 0; } }

	/// <summary>
	/// A VIP video can be offered once VIP is unlocked, while online and a video is ready.
	/// </summary>
	public static bool IsIncentAvailable
	{
		get
		{
			return Level > 0
				&& NetworkStateManager.isConnected
				&& (Application.isEditor || AdSystem.has_cached_incentivized("default_video"));
		}
	}

	private static bool IsActive { get { return SecondsRemaining > 0.0; } }

	private static double ExpireTime
	{
		get { return SaveSystem.get_double(SAVE_KEY_EXPIRE_TIME, 0.0); }
		set { SaveSystem.set_double(SAVE_KEY_EXPIRE_TIME, value); }
	}
	#endregion

	#region Public Methods
	public static void setup()
	{
		PlayerResource.on_vip_changed_event -= on_vip_changed_listener;
		PlayerResource.on_vip_changed_event += on_vip_changed_listener;
		PlayerResource.on_vip_time_changed_event -= on_vip_time_changed_listener;
		PlayerResource.on_vip_time_changed_event += on_vip_time_changed_listener;
	}

	/// <summary>
	/// Points needed for the level; 0 for level 0, the top level's for anything above it.
	/// </summary>
	public static double get_required_points(int level)
	{
		LevelDefinition definition = get_level(level);
		return definition != null ? definition.m_required_points : 0.0;
	}

	public static double get_coefficient_currency_premium(int level) { LevelDefinition d = get_level(level); return d != null ? d.m_coefficient_currency_premium : 0.0; }
	public static double get_coefficient_currency_prestige(int level) { LevelDefinition d = get_level(level); return d != null ? d.m_coefficient_currency_prestige : 0.0; }
	public static double get_coefficient_offline_income(int level) { LevelDefinition d = get_level(level); return d != null ? d.m_coefficient_offline_income : 0.0; }
	public static double get_seconds_lucky_event(int level) { LevelDefinition d = get_level(level); return d != null ? d.m_seconds_lucky_event : 0.0; }
	public static int get_num_crate_keys(int level) { LevelDefinition d = get_level(level); return d != null ? d.m_num_crate_key : 0; }

	/// <summary>
	/// The reward of a VIP video: VIP time when the status has run out, otherwise points towards
	/// the next level; null when neither applies.
	/// </summary>
	public static RewardPlayerResource get_incent_reward()
	{
		if (Level > 0 && !IsActive && Data.m_incent_hours > 0.0)
		{
			return new RewardPlayerResource(PlayerResourceType.VIPTime, Data.m_incent_hours, RewardSouce.AdVideo, TierType.None);
		}

		if (!IsMaxLevel && Data.m_incent_points > 0.0)
		{
			return new RewardPlayerResource(PlayerResourceType.VIP, Data.m_incent_points, RewardSouce.AdVideo, TierType.None);
		}

		return null;
	}

	public override void editor_validate()
	{
	}
	#endregion

	#region Private Methods
	private static LevelDefinition get_level(int level)
	{
		if (level <= 0 || MaxLevel == 0)
		{
			return null;
		}

		return Data.m_levels[Math.Min(level, MaxLevel) - 1];
	}

	/// <summary>
	/// Earned points renew the VIP time to the level's duration and flag a level reached.
	/// </summary>
	private static void on_vip_changed_listener(double new_amount, double delta, PlayerResourceSource source)
	{
		if (delta <= 0.0)
		{
			return;
		}

		int level = Level;
		if (level > SaveSystem.get_int(SAVE_KEY_LEVEL, 0))
		{
			SaveSystem.set_int(SAVE_KEY_LEVEL, level);
			IsNewLevel = true;
		}

		LevelDefinition definition = get_level(level);
		if (definition != null)
		{
			ExpireTime = Math.Max(ExpireTime, Main.CurrentTime + definition.m_seconds_duration);
		}
	}

	/// <summary>
	/// VIP time is counted in hours and adds to the time left.
	/// </summary>
	private static void on_vip_time_changed_listener(double new_amount, double delta, PlayerResourceSource source)
	{
		if (delta <= 0.0)
		{
			return;
		}

		ExpireTime = Math.Max(ExpireTime, Main.CurrentTime) + delta * SECONDS_PER_HOUR;
	}
	#endregion
}
