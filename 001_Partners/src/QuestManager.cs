/*
 * Keeps a daily set of three quests, drawn from the QuestBase components under this object, and
 * persists slots, counters, reward tier and expiry time through SaveSystem keys. Awake collects
 * the quests, and setup must run after it to subscribe to game events, load the saved slots and
 * start the expiry coroutine. Each game event passes a delta to update_quest_progress, which
 * advances the matching active quest. When the expiry time passes, the coroutine resets the daily
 * refresh count and rolls new quests, unless all three are complete and the reward is still
 * waiting. A paid refresh rolls quests early with a new reward tier, and collecting the reward
 * resets that tier to Bronze.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class QuestManager : MonoBehaviourSingleton<QuestManager> {
	#region Enum
	/// <summary>
	/// The weight is read from ABVariables.QUEST_REFRESH_ODDS at the tier's integer value, so the
	/// odds table has to be ordered like the TierType values.
	/// </summary>
	private class QuestTier : IWeightedObject {
		public TierType TierType { get; set; }
		public int Weight {
			get { return ABVariables.QUEST_REFRESH_ODDS[(int)TierType].Value; }
		}
	}
	#endregion

	#region Action
	public static event Action<RewardPlayerResource> on_quests_reward_collected_event = null;
	public static event Action on_quests_selected_event = null;
	#endregion

	#region Constants
	/// <summary>
	/// Caps NumRefreshesDaily in refresh_quests; the daily counter goes back to 0 only when the
	/// expiry coroutine rolls new quests.
	/// </summary>
	public const int REFRESH_LIMIT = 100;

	private const int ACTIVE_QUEST_COUNT = 3;
	private const int COOLDOWN = 2;
	private const int MIN_SESSION = 2;
	private const PlayerResourceType FIRST_REWARD = PlayerResourceType.TokenGachaBronze;
	/// <summary>
	/// Formatted with a slot index from 0 to 2 in setup, giving one save key per active slot.
	/// </summary>
	private const string SAVE_KEY_ACTIVE_QUESTS = "QuestManager::ActiveQuest{0}";
	private const string SAVE_KEY_NUM_REFRESHES_DAILY = "QuestManager::NumRefreshesDaily";
	private const string SAVE_KEY_NUM_REFRESHES_LIFETIME = "QuestManager::NumRefreshLifetime";
	private const string SAVE_KEY_TIER_TYPE = "QuestManager::RewardTier";
	private const string SAVE_KEY_HAS_REWARD_BEEN_COLLECTED = "QuestManager::WasRewardCollected";
	private const string SAVE_KEY_NUM_REWARDS_COLLECTED = "QuestManager::NumRewardsCollected";
	private const string SAVE_KEY_TIME_QUESTS_EXPIRE = "QuestManager::DateQuestsExpire";
	#endregion

	#region Static Variables
	public static QuestBase[] ActiveQuests { get; private set; }
	public static PlayerResourceChangeData RefreshPrice { get; private set; }

	public static double TimeQuestsExpire {
		get { return SaveSystem.get_double(SAVE_KEY_TIME_QUESTS_EXPIRE, 0); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_QUESTS_EXPIRE, value); }
	}
	/// <summary>
	/// Returns the reason for the first unmet condition, checked in the same order as IsAvailable,
	/// and an empty string once quests are available.
	/// </summary>
	public static string DescriptionUnavailable {
		get {
			if (Main.Session < MIN_SESSION)
				return Localization.Get("DESCRIPTION_LOCKED_KEEP_PLAYING");
			if (AdvisorManager.NumAdvisorsUnlocked == 0)
				return Localization.Get("DESCRIPTION_LOCKED_ADVISOR");
			return string.Empty;
		}
	}
	public static bool IsAvailable {
		get { return Main.Session >= MIN_SESSION && AdvisorManager.NumAdvisorsUnlocked > 0; }
	}
	/// <summary>
	/// All three slots must be filled and at or past their goal, and the reward must not already
	/// have been taken for this set.
	/// </summary>
	public static bool IsRewardAvailable {
		get {
			if (HasRewardBeenCollected)
				return false;

			for (int i = 0; i < ACTIVE_QUEST_COUNT; i++) {
				if (ActiveQuests[i] == null || ActiveQuests[i].Progress < ActiveQuests[i].Goal)
					return false;
			}

			return true;
		}
	}
	public static int NumRefreshesDaily {
		get { return SaveSystem.get_int(SAVE_KEY_NUM_REFRESHES_DAILY, 0); }
		private set { SaveSystem.set_int(SAVE_KEY_NUM_REFRESHES_DAILY, value); }
	}
	public static int NumRefreshesLifetime {
		get { return SaveSystem.get_int(SAVE_KEY_NUM_REFRESHES_LIFETIME, 0); }
		private set { SaveSystem.set_int(SAVE_KEY_NUM_REFRESHES_LIFETIME, value); }
	}
	public static TierType CurrentTierType {
		get { return SaveSystem.get_enum<TierType>(SAVE_KEY_TIER_TYPE, TierType.Bronze); }
		private set { SaveSystem.set_enum<TierType>(SAVE_KEY_TIER_TYPE, value); }
	}
	public static bool HasRewardBeenCollected {
		get { return SaveSystem.get_bool(SAVE_KEY_HAS_REWARD_BEEN_COLLECTED, false); }
		private set { SaveSystem.set_bool(SAVE_KEY_HAS_REWARD_BEEN_COLLECTED, value); }
	}
	public static int NumRewardsCollected {
		get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARDS_COLLECTED, 0); }
		private set { SaveSystem.set_int(SAVE_KEY_NUM_REWARDS_COLLECTED, value); }
	}

	/// <summary>
	/// Clamped at zero so that a past expiry reads as 0 and not a negative value; for example, an
	/// expiry at 1000 with the current time at 1200 gives 0.
	/// </summary>
	public static float SecondsUntilQuestsExpire {
		get { return Mathf.Max(0, (float)(TimeQuestsExpire - Main.CurrentTime)); }
	}

	private static readonly QuestTier[] QUEST_TIERS = new QuestTier[] {
		new QuestTier() { TierType = TierType.Bronze },
		new QuestTier() { TierType = TierType.Silver },
		new QuestTier() { TierType = TierType.Gold }
	};
	/// <summary>
	/// Used by slot index on the very first selection, so it needs one entry for each of the
	/// ACTIVE_QUEST_COUNT slots.
	/// </summary>
	private static readonly QuestType[] FIRST_QUESTS = new QuestType[] {
		QuestType.TapHouse,
		QuestType.AcceptLuckyEvents,
		QuestType.UpgradeFranchise
	};
	#endregion

	#region Member Variables
	/// <summary>
	/// Filled in setup and written by select_new_quests, so quests can only be saved after setup
	/// has run.
	/// </summary>
	private static string[] s_save_keys_active_quests = new string[ACTIVE_QUEST_COUNT];
	private static QuestBase[] s_quests = null;
	private static Coroutine s_coroutine_expiration = null;
	#endregion

	/// <summary>
	/// The Conditional attributes remove calls to this method unless DEBUG or UNITY_EDITOR is
	/// defined; restarting the coroutine makes the new expiry time take effect.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void debug_expire_quests_early(double seconds) {
		TimeQuestsExpire = Main.CurrentTime + seconds;

		start_expiration_coroutine();
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void debug_increment_taps(int count, bool is_critical) {
		update_quest_progress(QuestType.TapHouse, count);

		if (is_critical)
			update_quest_progress(QuestType.CriticalTaps, count);
	}

	/// <summary>
	/// The first reward ever collected is of type FIRST_REWARD. After that, if can_award rejects
	/// CurrencyPremium, or else TokenQuest, that single type is passed to RewardManager.get_reward
	/// in a list; otherwise the list is null. Returns null while quests are unavailable.
	/// </summary>
	public static RewardBase choose_reward() {
		if (!IsAvailable)
			return null;

		RewardBase reward = null;
		if (NumRewardsCollected == 0) {
			reward = RewardManager.get_reward(CurrentTierType, RewardSouce.Quest, FIRST_REWARD);
		} else {
			if (!can_award(PlayerResourceType.CurrencyPremium)) {
				reward = RewardManager.get_reward(CurrentTierType, RewardSouce.Quest, new List<PlayerResourceType>() { PlayerResourceType.CurrencyPremium });
			} else if (!can_award(PlayerResourceType.TokenQuest)) {
				reward = RewardManager.get_reward(CurrentTierType, RewardSouce.Quest, new List<PlayerResourceType>() { PlayerResourceType.TokenQuest });
			} else {
				reward = RewardManager.get_reward(CurrentTierType, RewardSouce.Quest, null);
			}
		}

		if (reward == null) {
			return null;
		}

		return reward;
	}

	/// <summary>
	/// Only the first slot holding this quest type decides the result, which is true only while
	/// that quest is below its goal.
	/// </summary>
	public static bool is_active(QuestType quest_type) {
		for (int idx = 0; idx < ACTIVE_QUEST_COUNT; idx++) {
			if (ActiveQuests[idx] != null && ActiveQuests[idx].QuestType == quest_type)
				return ActiveQuests[idx].Progress < ActiveQuests[idx].Goal;
		}

		return false;
	}
	
	/// <summary>
	/// The expiry coroutine stops without rolling new quests when the expiry time passes while a
	/// completed set's reward is uncollected, so collecting late restarts it to roll the next set.
	/// </summary>
	public static void on_reward_collected(RewardPlayerResource reward) {
		HasRewardBeenCollected = true;
		NumRewardsCollected++;
		CurrentTierType = TierType.Bronze;

		if (SecondsUntilQuestsExpire <= 0)
			start_expiration_coroutine();

		if (on_quests_reward_collected_event != null) {
			on_quests_reward_collected_event(reward);
		}
	}

	/// <summary>
	/// Needs s_quests from Awake and touches every quest, active or not.
	/// </summary>
	public static void localize_strings() {
		for (int idx = 0; idx < s_quests.Length; idx++) {
			s_quests[idx].localize_strings();
		}
	}

	/// <summary>
	/// Availability and the daily cap are checked before the price is charged, and nothing changes
	/// if payment fails. The first refresh ever gets the Gold tier, the second Silver, and later
	/// ones a weighted random tier.
	/// </summary>
	public static void refresh_quests() {
		if (!IsAvailable || NumRefreshesDaily >= REFRESH_LIMIT)
			return;

		if (!PlayerResourceManager.remove_amount(RefreshPrice, PlayerResourceSource.QuestRefresh))
			return;

		if (NumRefreshesLifetime == 0) {
			CurrentTierType = TierType.Gold;
		} else if (NumRefreshesLifetime == 1) {
			CurrentTierType = TierType.Silver;
		} else {
			QuestTier entry = WeightedObjectHelper.get_random_weighted_entry(QUEST_TIERS);
			CurrentTierType = entry.TierType;
		}
		HasRewardBeenCollected = false;
		// Both counters rise only after a successful payment; the daily count also blocks premium
		// rewards in can_award.
		NumRefreshesDaily++;
		NumRefreshesLifetime++;

		select_new_quests();
	}

	/// <summary>
	/// Listeners are added here, so this method is meant to run once. Each saved slot type is
	/// resolved back to a QuestBase after every quest's own setup has run.
	/// </summary>
	public static void setup() {
		add_listeners();

		RefreshPrice = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, ABVariables.QUEST_REFRESH_PRICE.Value);

		// 1. initialize available quests
		ActiveQuests = new QuestBase[ACTIVE_QUEST_COUNT];
		for (int idx = 0; idx < s_quests.Length; idx++) {
			s_quests[idx].setup();
		}

		// 2. populate active quests with valid quests
		for (int idx = 0; idx < ACTIVE_QUEST_COUNT; idx++) {
			s_save_keys_active_quests[idx] = string.Format(SAVE_KEY_ACTIVE_QUESTS, idx);
			QuestType quest_type = SaveSystem.get_enum<QuestType>(s_save_keys_active_quests[idx], QuestType.Invalid);
			// Array.Find returns null when nothing matches, such as the Invalid default on a fresh
			// save; a null slot 0 later marks the first selection.
			ActiveQuests[idx] = Array.Find(s_quests, (QuestBase x) => {
				return x.QuestType == quest_type;
			});
		}

		// 3. quest expiration
		start_expiration_coroutine();
	}

	/// <summary>
	/// Forwards validation to every child QuestBase, including inactive ones collected by
	/// GetComponentsInChildren.
	/// </summary>
	public override void editor_validate() {
		QuestBase[] quests = GetComponentsInChildren<QuestBase>();
		for (int idx = 0; idx < quests.Length; idx++) {
			quests[idx].editor_validate();
		}
	}

	#region Local
	private static void add_listeners() {
		AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
		BuildingBase.on_building_purchase_event += on_building_purchase_listener;
		BuildingHouse.on_house_tap_event += on_house_tap_listener;
		GCFacebookManager.on_app_invite_completed_event += on_app_invite_completed_listener;
		GCFacebookManager.on_app_request_completed_event += on_app_request_completed_listener;
		LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
		Main.on_game_unpause_event += on_game_unpause_listener;
		PerkPrestige.on_perk_activated_event += on_perk_activated_listener;
		PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
		PlayerResource.on_crate_key_changed_event += on_crate_key_changed_listener;
		PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}
	
	/// <summary>
	/// Premium currency is refused after any refresh today, and any resource type is refused when
	/// an active quest's CompletionType equals it. Every slot is read without a null check.
	/// </summary>
	private static bool can_award(PlayerResourceType player_resource_type) {
		if (player_resource_type == PlayerResourceType.CurrencyPremium && NumRefreshesDaily > 0)
			return false;

		for (int idx = 0; idx < ACTIVE_QUEST_COUNT; idx++) {
			if (ActiveQuests[idx].CompletionType == player_resource_type)
				return false;
		}
		return true;
	}

	/// <summary>
	/// A null slot 0 means no quests have been chosen yet, so the fixed FIRST_QUESTS are used.
	/// Otherwise each slot is drawn independently from all quests by weight.
	/// </summary>
	private static void select_new_quests() {
		if (!IsAvailable)
			return;

		HasRewardBeenCollected = false;

		bool is_first_select = ActiveQuests[0] == null;
		for (int idx = 0; idx < ACTIVE_QUEST_COUNT; idx++) {
			// Array.Find runs the lambda at once, so the captured loop index is always the current
			// slot.
			ActiveQuests[idx] = is_first_select ? Array.Find(s_quests, (QuestBase x) => {
				return x.QuestType == FIRST_QUESTS[idx];
			}) : WeightedObjectHelper.get_random_weighted_entry(s_quests);
			
			// Chosen quests get a cooldown of COOLDOWN, and the loop after this one lowers the
			// cooldown of every quest not chosen.
			ActiveQuests[idx].Cooldown = COOLDOWN;
			ActiveQuests[idx].activate();
			ActiveQuests[idx].localize_strings();

			// A new PremiumTaps quest also resets TapManager's forced premium currency state.
			if (ActiveQuests[idx].QuestType == QuestType.PremiumTaps) {
				TapManager.reset_forced_currency_premium();
			}

			SaveSystem.set_enum<QuestType>(s_save_keys_active_quests[idx], ActiveQuests[idx].QuestType);
		}

		// A quest not chosen loses one cooldown point per roll; for example, one set to 2 today
		// reaches 0 after two rolls that skip it.
		for (int idx = 0; idx < s_quests.Length; idx++) {
			if (Array.IndexOf(ActiveQuests, s_quests[idx]) < 0)
				s_quests[idx].Cooldown--;
		}

		// New quests expire at Main.Midnight, and restarting the coroutine makes it wait for that
		// new time.
		TimeQuestsExpire = Main.Midnight;
		start_expiration_coroutine();

		if (on_quests_selected_event != null) {
			on_quests_selected_event();
		}
	}

	/// <summary>
	/// Only the first active slot with this type gets the delta, and empty slots are skipped.
	/// </summary>
	private static void update_quest_progress(QuestType quest_type, double delta) {
		for (int idx = 0; idx < ACTIVE_QUEST_COUNT; idx++) {
			if (ActiveQuests[idx] != null && ActiveQuests[idx].QuestType == quest_type) {
				ActiveQuests[idx].update_progress(delta);
				break;
			}
		}
	}

	private static void start_expiration_coroutine() {
		// The handle field is passed by reference so that the singleton helper can update
		// s_coroutine_expiration.
		MonoBehaviourSingleton<QuestManager>.start_coroutine(quest_expiration_coroutine(), ref s_coroutine_expiration);
	}

	private static IEnumerator quest_expiration_coroutine() {
		// time cheater check
		if (SecondsUntilQuestsExpire > Main.SECONDS_PER_DAY && !Main.IsTimeCheater) {
			TimeQuestsExpire = Main.Midnight;
		}

		// Waits in a loop and checks again after each wait, because the expiry time can change
		// while the coroutine waits.
		while (SecondsUntilQuestsExpire > 0) {
			yield return new WaitForSeconds(SecondsUntilQuestsExpire);
		}

		// defer quest expire if all quests are complete, but reward was not collected
		if (!HasRewardBeenCollected) {
			bool all_complete = true;
			for (int idx = 0; idx < ACTIVE_QUEST_COUNT; idx++) {
				QuestBase quest = ActiveQuests[idx];
				all_complete = all_complete && quest != null && quest.Progress >= quest.Goal;
			}

			if (all_complete)
				yield break;
		}

		// The daily refresh count resets only here, together with the roll of new quests.
		NumRefreshesDaily = 0;
		select_new_quests();
	}
	#endregion

	#region Listeners
	/// <summary>
	/// Unlocking an advisor is one of the IsAvailable conditions, so when slot 0 is empty this
	/// listener also rolls the first quests; select_new_quests still checks IsAvailable itself.
	/// </summary>
	private static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source) {
		update_quest_progress(QuestType.AcquireAdvisors, 1);

		if (ActiveQuests[0] == null)
			select_new_quests();
	}
	/// <summary>
	/// Restarts the wait after a pause, because clock time may have passed while the game was
	/// paused.
	/// </summary>
	private static void on_game_unpause_listener() {
		start_expiration_coroutine();
	}
	private static void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info) {
		if (building.BuildingType == BuildingType.House) {
			update_quest_progress(QuestType.BuyHouses, 1);
		}
	}
	/// <summary>
	/// Only spending counts, using the absolute delta: a delta of -50 adds 50 progress. A delta of
	/// 0 still adds 0.
	/// </summary>
	private static void on_currency_premium_changed_listener(double amount, double delta, PlayerResourceSource source) {
		if (delta > 0)
			return;

		update_quest_progress(QuestType.SpendCurrencyPremium, Math.Abs(delta));
	}
	/// <summary>
	/// Only gains count; a negative delta adds nothing.
	/// </summary>
	private static void on_crate_key_changed_listener(double amount, double delta, PlayerResourceSource source) {
		if (delta < 0)
			return;

		update_quest_progress(QuestType.AcquireCrateKeys, delta);
	}
	private static void on_app_invite_completed_listener(List<string> friends, string id) {
		update_quest_progress(QuestType.InviteFriends, friends.Count);
	}
	private static void on_app_request_completed_listener(List<string> friends, string id) {
		update_quest_progress(QuestType.SendGifts, friends.Count);
	}
	/// <summary>
	/// Every tap adds one to TapHouse. Any tap that pays out something other than soft currency
	/// also counts as a critical tap.
	/// </summary>
	private static void on_house_tap_listener(BuildingHouse.TapInfo tap_info) {
		update_quest_progress(QuestType.TapHouse, 1);

		if (tap_info.IsCritical || !PlayerResourceManager.is_currency_soft(tap_info.PlayerResourceType))
			update_quest_progress(QuestType.CriticalTaps, 1);

		switch (tap_info.PlayerResourceType) {
			case PlayerResourceType.CurrencyPremium:
				update_quest_progress(QuestType.PremiumTaps, tap_info.Amount);
				break;
			case PlayerResourceType.CurrencySoftA:
				update_quest_progress(QuestType.AcquireTapIncomeA, tap_info.Amount);
				break;
			case PlayerResourceType.CurrencySoftB:
				update_quest_progress(QuestType.AcquireTapIncomeB, tap_info.Amount);
				break;
			case PlayerResourceType.CurrencySoftC:
				update_quest_progress(QuestType.AcquireTapIncomeC, tap_info.Amount);
				break;
		}
	}
	private static void on_lucky_event_accepted_listener(LuckyEvent lucky_event) {
		update_quest_progress(QuestType.AcceptLuckyEvents, 1);

		switch (lucky_event.LuckyEventType) {
			case LuckyEventType.MaturationIncome:
				update_quest_progress(QuestType.AcceptLuckyEventsMaturationIncome, 1);
				break;
			case LuckyEventType.TapCrit:
				update_quest_progress(QuestType.AcceptLuckyEventsTapCrit, 1);
				break;
		}
	}
	/// <summary>
	/// Only activations whose source is Invalid count, and the perk's lineage selects the quest
	/// type.
	/// </summary>
	private static void on_perk_activated_listener(PerkPrestige perk, PerkPrestige.ActivateSource source) {
		if (source != PerkPrestige.ActivateSource.Invalid)
			return;

		switch (perk.LineageType) {
			case LineageType.Earth:
				update_quest_progress(QuestType.BuyPerksA, 1);
				break;
			case LineageType.Space:
				update_quest_progress(QuestType.BuyPerksB, 1);
				break;
			case LineageType.Jungle:
				update_quest_progress(QuestType.BuyPerksC, 1);
				break;
		}
	}
	/// <summary>
	/// Adds the amount of prestige currency gained to the quest that matches its currency type.
	/// </summary>
	private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta) {
		double amount = currency_prestige_delta.Amount;

		switch (currency_prestige_delta.PlayerResourceType) {
			case PlayerResourceType.CurrencyPrestigeA:
				update_quest_progress(QuestType.AcquireCurrencyPrestigeA, amount);
				break;
			case PlayerResourceType.CurrencyPrestigeB:
				update_quest_progress(QuestType.AcquireCurrencyPrestigeB, amount);
				break;
			case PlayerResourceType.CurrencyPrestigeC:
				update_quest_progress(QuestType.AcquireCurrencyPrestigeC, amount);
				break;
		}
	}
	private static void on_screen_dismiss_listener(ScreenBase screen) {
		start_expiration_coroutine();
	}
	#endregion

	protected override void Awake() {
		base.Awake();

		// Collects the quest list that setup, localize_strings and quest selection all depend on.
		s_quests = GetComponentsInChildren<QuestBase>();
	}
}
