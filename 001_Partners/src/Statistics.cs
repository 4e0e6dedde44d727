/*
 * Keeps lifetime and per-player-level gameplay counters in the save store and answers queries
 * about them. Each counter lives under a string key looked up from an enum-indexed table. setup
 * subscribes static listeners to game events, passes every key table through
 * GameHelperTycoon.pad_missing_enums, and then runs patch, which copies values from unsuffixed key
 * names into the first-lineage keys and seeds the cached max-income kingdom for each lineage.
 * Listeners update counters through the private increment_value read-add-write helpers, and
 * getters read the same keys with a zero default. The no-lineage getters sum, or take the maximum,
 * over every EnumList.LINEAGE_TYPE entry after index 0; get_statistic maps a StatisticType onto
 * these getters, and a player-level change wipes the this-level keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// The readonly tables hold only key strings; the real state is in the save store and in the two s_
/// caches, and every member of the class shares both.
/// </summary>
public static class Statistics
{
	// PlayerResourceType => Acquired Save Key
	public static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_PLAYER_RESOURCE_ACQUIRED = new Dictionary<PlayerResourceType, string>()
	{
		{PlayerResourceType.CurrencyFestivalEaster,	"Statistics::AcquiredCurrencyFestivalEaster"},
		{PlayerResourceType.CurrencyFestivalSummer,	"Statistics::AcquiredCurrencyFestivalSummer"},
		{PlayerResourceType.CurrencyGoldEmpire,		"Statistics::AcquiredCurrentGoldEmpire"},
		{PlayerResourceType.CurrencyPremium,		"Statistics::AcquiredCurrencyPremium"},
		{PlayerResourceType.CurrencyPrestigeA,		"Statistics::AcquiredCurrencyPrestigeA"},
		{PlayerResourceType.CurrencyPrestigeB,		"Statistics::AcquiredCurrencyPrestigeB"},
		{PlayerResourceType.CurrencyPrestigeC,		"Statistics::AcquiredCurrencyPrestigeC"},
		{PlayerResourceType.CurrencySoftA,			"Statistics::AcquiredCurrencySoftA"},
		{PlayerResourceType.CurrencySoftB,			"Statistics::AcquiredCurrencySoftB"},
		{PlayerResourceType.CurrencySoftC,			"Statistics::AcquiredCurrencySoftC"},
		{PlayerResourceType.IncomeMultiplierA,		"Statistics::AcquiredIncomeMultiplierA"},
		{PlayerResourceType.IncomeMultiplierB,		"Statistics::AcquiredIncomeMultiplierB"},
		{PlayerResourceType.IncomeMultiplierC,		"Statistics::AcquiredIncomeMultiplierC"},
		{PlayerResourceType.TokenGachaBronze,		"Statistics::AcquiredGachaSoftOneFive"},
		{PlayerResourceType.TokenGachaSilver,		"Statistics::AcquiredGachaPremiumOneFive"},
		{PlayerResourceType.TokenGachaGold,			"Statistics::AcquiredGachaPremiumThreeFive"},
		{PlayerResourceType.TokenPrestige,			"Statistics::AcquiredPrestigeWithoutReset"},
		{PlayerResourceType.TokenProfitBoost,		"Statistics::AcquiredProfitBoostRefill"},
		{PlayerResourceType.TokenQuest,				"Statistics::AcquiredQuestCompletion"},
		{PlayerResourceType.CrateKey,				"Statistics::AcquiredCrateKey"},
		{PlayerResourceType.VIP,					"Statistics::AcquiredVIP"},
		{PlayerResourceType.VIPTime,				"Statistics::AcquiredVIPTime"},
	};

	/// <summary>
	/// Summed from every CrateKey change whose source is the app-request source tested in
	/// on_player_resource_changed_listener; it is read back through NumAcquiredCrateKeyFacebook.
	/// </summary>
	private const string SAVE_KEY_NUM_ACQUIRED_CRATE_KEY_FACEBOOK 	= "Statistics::NumAcquiredCrateKeyFacebook";
	/// <summary>
	/// Summed from the delta of any resource change from the same source that feeds
	/// OfferWallCurrencyPremium, with no filter on resource type or sign. reset_level_stats deletes
	/// it, so it restarts from zero after a player-level change.
	/// </summary>
	private const string SAVE_KEY_NUM_ACQUIRED_OFFERWALL_THIS_LEVEL	= "Statistics::NumAcquiredOfferwallThisLevel";
	/// <summary>
	/// Advisor level-ups are split by source: AdvisorSource.Shop goes to the shop key, and every
	/// other source value lands on this gacha key.
	/// </summary>
	private const string SAVE_KEY_NUM_ADVISORS_LEVEL_UP_GACHA 		= "Statistics::NumAdvisorsLevelUpGacha";
	private const string SAVE_KEY_NUM_ADVISORS_LEVEL_UP_SHOP 		= "Statistics::NumAdvisorsLevelUpShop";
	/// <summary>
	/// Summed from CurrencyPremium changes whose source is PlayerResourceSource.ProductGacha, by
	/// the signed delta of each change.
	/// </summary>
	private const string SAVE_KEY_NUM_CURRENCY_PREMIUM_GACHA 		= "Statistics::NumCurrencyPremiumGacha";
	/// <summary>
	/// Summed from any resource change whose source is PlayerResourceSource.PushNotificationRefund,
	/// whatever the resource type.
	/// </summary>
	private const string SAVE_KEY_NUM_CURRENCY_PREMIUM_REFUND 		= "Statistics::NumCurrencyPremiumRefund";
	/// <summary>
	/// Gets the same upgrade count that goes to the franchise-category table on each franchise
	/// upgrade, and is deleted on every player-level change.
	/// </summary>
	private const string SAVE_KEY_NUM_FRANCHISE_UPGRADES_THIS_LEVEL	= "Statistics::NumFranchiseUpgradesThisLevel";
	/// <summary>
	/// Counts non-tournament reward claims whose source is RewardSouce.DailyGift.
	/// </summary>
	private const string SAVE_KEY_NUM_REWARD_CRATES_DAILY_GIFT		= "Statistics::NumDailyGiftCollected";
	/// <summary>
	/// Counts non-tournament reward claims whose TierType is Gold. This count overlaps the
	/// daily-gift and quest counts, because one claim can bump several keys.
	/// </summary>
	private const string SAVE_KEY_NUM_REWARD_CRATES_GOLD			= "Statistics::NumRewardsCratesGold";
	/// <summary>
	/// Counts profit-boost changes that report is_active; deactivations are not counted.
	/// </summary>
	private const string SAVE_KEY_NUM_PROFIT_BOOST					= "Statistics::NumProfitBoost";
	/// <summary>
	/// Counts rewarded ad grants with a positive amount and the offerwall flag set, over the whole
	/// save.
	/// </summary>
	private const string SAVE_KEY_NUM_OFFER_WALL_COMPLETED			= "Statistics::NumOfferWallCompleted";
	/// <summary>
	/// Per-player-level twin of the offerwall completion count; reset_level_stats deletes it.
	/// </summary>
	private const string SAVE_KEY_NUM_OFFER_WALL_COMPLETED_THIS_LEVEL	= "Statistics::NumOfferWallCompletedThisLevel";
	/// <summary>
	/// Counts one per completed quest, with no filter on the quest.
	/// </summary>
	private const string SAVE_KEY_NUM_QUESTS_COMPLETE				= "Statistics::NumQuestsComplete";
	/// <summary>
	/// Counts every reward claim except those whose source is RewardSouce.Tournament. Claims from
	/// that source go to the tournament keys instead.
	/// </summary>
	private const string SAVE_KEY_NUM_REWARD_CRATES					= "Statistics::NumRewardCrates";
	/// <summary>
	/// Counts non-tournament reward claims whose source is RewardSouce.Quest.
	/// </summary>
	private const string SAVE_KEY_NUM_REWARD_CRATES_QUEST			= "Statistics::NumQuestRewards";
	private const string SAVE_KEY_NUM_REWARD_TOURNAMENT				= "Statistics::NumRewardTournament";
	/// <summary>
	/// Counts completed app requests whose request type equals the cached name of
	/// PlayerResourceType.CrateKey, one per request.
	/// </summary>
	private const string SAVE_KEY_NUM_SENT_REQUESTS_CRATE_KEY		= "Statistics::NumSentRequestsCrateKey";
	/// <summary>
	/// Counts tournament reward claims made through TournamentReward's claim event.
	/// </summary>
	private const string SAVE_KEY_NUM_TOURNAMENT_REWARD				= "Statistics::NumTournamentReward";
	/// <summary>
	/// Counts rewarded ad grants with a positive amount that do not carry the offerwall flag.
	/// </summary>
	private const string SAVE_KEY_NUM_VIDEOS_COMPLETED				= "Statistics::NumVideosCompleted";
	/// <summary>
	/// Per-player-level twin of the video count; reset_level_stats deletes it.
	/// </summary>
	private const string SAVE_KEY_NUM_VIDEOS_COMPLETED_THIS_LEVEL	= "Statistics::NumVideosCompletedThisLevel";
	/// <summary>
	/// Sum of positive CurrencyPremium gains from the same source that also feeds the this-level
	/// offerwall key. The gain only counts while the resource is not maxed.
	/// </summary>
	private const string SAVE_KEY_OFFER_WALL_CURRENCY_PREMIUM		= "Statistics::OfferWallCurrencyPremium";
	/// <summary>
	/// Soft currency spent, as a positive magnitude, on changes whose source is UpgradeFranchise.
	/// This covers every soft currency that PlayerResourceManager.is_currency_soft accepts.
	/// </summary>
	private const string SAVE_KEY_UPGRADE_FRANCHISE_CURRENCY_SOFT	= "Statistics::UpgradeFranchiseCurrencySoft";
	/// <summary>
	/// Soft currency spent on changes whose source is UpgradeHouse, added the same way as the
	/// franchise spending total.
	/// </summary>
	private const string SAVE_KEY_UPGRADE_HOUSE_CURRENCY_SOFT		= "Statistics::UpgradeHouseCurrencySoft";

	/// <summary>
	/// Per-lineage cache of the kingdom with the highest income per second. patch seeds it, the
	/// getter reloads it from save when an entry is missing or Invalid, and the upgrade listener
	/// writes it together with the save key.
	/// </summary>
	private static readonly Dictionary<LineageType, KingdomType> s_max_income_per_second_kingdom_type 	= new Dictionary<LineageType, KingdomType>();
	/// <summary>
	/// Per-lineage cache of the franchise type that holds the highest level. The getter fills it
	/// lazily, and the upgrade listener overwrites it whenever the max level rises.
	/// </summary>
	private static readonly Dictionary<LineageType, FranchiseType> s_max_level_franchise_type 			= new Dictionary<LineageType, FranchiseType>();

	/// <summary>
	/// Highest franchise level ever seen per lineage. The upgrade listener raises it when a
	/// franchise's current level is above it, and it never lowers it.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_MAX_LEVEL_FRANCHISE 					= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::MaxLevelFranchiseLevelA"},
		{LineageType.Space,		"Statistics::MaxLevelFranchiseLevelB"},
		{LineageType.Jungle,	"Statistics::MaxLevelFranchiseLevelC"},
	};

	/// <summary>
	/// Stores the FranchiseType enum that reached the max level. When nothing is saved,
	/// get_max_level_franchise_type falls back to FranchiseType.FireworkFoundry.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_MAX_LEVEL_FRANCHISE_TYPE 				= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::MaxLevelFranchiseTypeA"},
		{LineageType.Space,		"Statistics::MaxLevelFranchiseTypeB"},
		{LineageType.Jungle,	"Statistics::MaxLevelFranchiseTypeC"},
	};

	/// <summary>
	/// Highest franchise tier per lineage. It is only raised on milestone upgrades, and raising it
	/// fires on_max_franchise_tier_changed_event.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_MAX_FRANCHISE_TIER					= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::MaxFranchiseTierA"},
		{LineageType.Space,		"Statistics::MaxFranchiseTierB"},
		{LineageType.Jungle,	"Statistics::MaxFranchiseTierC"},
	};

	/// <summary>
	/// Stores a KingdomType enum per lineage. Reads default to KingdomType.DustValley, and patch
	/// replaces that default when the kingdom belongs to another lineage.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_MAX_INCOME_PER_SECOND_KINGDOM_TYPE= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::MaxIncomePerSecondKingdomTypeLineageA"},
		{LineageType.Space,		"Statistics::MaxIncomePerSecondKingdomTypeLineageB"},
		{LineageType.Jungle,	"Statistics::MaxIncomePerSecondKingdomTypeLineageC"},
	};

	/// <summary>
	/// Counts activations where a slot already held an advisor and receives another one; a null old
	/// or new advisor is not counted.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_ADVISORS_SWAPPED				= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumAdvisorsSwapped"},
		{LineageType.Space,		"Statistics::NumAdvisorsSwappedB"},
		{LineageType.Jungle,	"Statistics::NumAdvisorsSwappedC"},
	};

	/// <summary>
	/// This is the only per-lineage table with an Invalid entry. That entry holds a count outside
	/// any lineage, which get_num_advisors_unlocked() adds to the lineage sums, and patch fills it
	/// from an older key name.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_ADVISORS_UNLOCKED				= new Dictionary<LineageType, string>()
	{
		{LineageType.Invalid,	"Statistics::NumAdvisorsUnlockedGlobal"},
		{LineageType.Earth,		"Statistics::NumAdvisorsUnlocked"},
		{LineageType.Space,		"Statistics::NumAdvisorsUnlockedB"},
		{LineageType.Jungle,	"Statistics::NumAdvisorsUnlockedC"},
	};

	/// <summary>
	/// Total gacha spin products bought per lineage, whatever their tier.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_GACHA_SPINS					= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumGachaSpins"},
		{LineageType.Space,		"Statistics::NumGachaSpinsB"},
		{LineageType.Jungle,	"Statistics::NumGachaSpinsC"},
	};

	/// <summary>
	/// Gacha spin products bought, split by the lineage and the TierType of the
	/// ProductAdvisorGachaSpin. Each lineage lists Bronze, Silver and Gold.
	/// </summary>
	private static readonly Dictionary<LineageType, Dictionary<TierType, string>> SAVE_KEY_NUM_GACHA_SPINS_TYPE= new Dictionary<LineageType, Dictionary<TierType, string>>()
	{
		{LineageType.Earth,		new Dictionary<TierType, string>()
			{
				{TierType.Bronze,	"Statistics::GachaSoftOneFive"},
				{TierType.Silver,	"Statistics::GachaPremiumOneFive"},
				{TierType.Gold,		"Statistics::GachaPremiumThreeFive"},
			}
		},
		{LineageType.Space,		new Dictionary<TierType, string>()
			{
				{TierType.Bronze,	"Statistics::GachaSoftOneFiveB"},
				{TierType.Silver,	"Statistics::GachaPremiumOneFiveB"},
				{TierType.Gold,		"Statistics::GachaPremiumThreeFiveB"},
			}
		},
		{LineageType.Jungle,	new Dictionary<TierType, string>()
			{
				{TierType.Bronze,	"Statistics::GachaBronzeC"},
				{TierType.Silver,	"Statistics::GachaSilverC"},
				{TierType.Gold,		"Statistics::GachaGoldC"},
			}
		},
	};

	/// <summary>
	/// Counts taps whose awarded resource was CrateKey, once per tap; the awarded amount is
	/// ignored.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_TAP_CRATE_KEY				= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumTapsCrateKeyA"},
		{LineageType.Space,		"Statistics::NumTapsCrateKeyB"},
		{LineageType.Jungle,	"Statistics::NumTapsCrateKeyC"},
	};

	/// <summary>
	/// Counts critical house taps, one per tap event. The debug increment_taps can also add to it
	/// by its count.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_CRIT_TAPS_INCOME			= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumTapsIncomeCrit"},
		{LineageType.Space,		"Statistics::NumTapsIncomeCritB"},
		{LineageType.Jungle,	"Statistics::NumTapsIncomeCritC"},
	};

	/// <summary>
	/// Counts every house tap per lineage, whatever resource the tap awarded.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_TAPS_HOUSE				= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumTapsHouse"},
		{LineageType.Space,		"Statistics::NumTapsHouseB"},
		{LineageType.Jungle,	"Statistics::NumTapsHouseC"},
	};

	/// <summary>
	/// Counts accepted lucky events, keyed by the lineage of the event.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_LUCKY_EVENTS_COLLECTED	= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumLuckyEventsCollected"},
		{LineageType.Space,		"Statistics::NumLuckyEventsCollectedB"},
		{LineageType.Jungle,	"Statistics::NumLuckyEventsCollectedC"},
	};

	/// <summary>
	/// Sum of the soft currency amounts awarded by house taps, per lineage. Unlike the other tap
	/// keys, which count one per tap, this one adds the amount.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_TAPS_CURRENCY_SOFT			= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::TapsCurrencySoftLineageA"},
		{LineageType.Space,		"Statistics::TapsCurrencySoftLineageB"},
		{LineageType.Jungle,	"Statistics::TapsCurrencySoftLineageC"},
	};

	/// <summary>
	/// Counts taps whose awarded resource was CurrencyGoldEmpire, one per tap and not by amount.
	/// The key is keyed by the tapped house's lineage.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_TAPS_CURRENCY_GOLD_EMPIRE	= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::TapsCurrencyGoldEmpireA"},
		{LineageType.Space,		"Statistics::TapsCurrencyGoldEmpireB"},
		{LineageType.Jungle,	"Statistics::TapsCurrencyGoldEmpireC"},
	};

	/// <summary>
	/// Highest Amount each resource has reached after a positive, non-maxed change. Spending never
	/// lowers it.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT	= new Dictionary<PlayerResourceType, string>()
	{
		{PlayerResourceType.CurrencyFestivalEaster,	"Statistics::MaxCurrencyFestivalEaster"},
		{PlayerResourceType.CurrencyFestivalSummer,	"Statistics::MaxCurrencyFestivalSummer"},
		{PlayerResourceType.CurrencyGoldEmpire,		"Statistics::MaxCurrentGoldEmpire"},
		{PlayerResourceType.CurrencyPremium,		"Statistics::MaxCurrencyPremium"},
		{PlayerResourceType.CurrencyPrestigeA,		"Statistics::MaxCurrencyPrestigeA"},
		{PlayerResourceType.CurrencyPrestigeB,		"Statistics::MaxCurrencyPrestigeB"},
		{PlayerResourceType.CurrencyPrestigeC,		"Statistics::MaxCurrencyPrestigeC"},
		{PlayerResourceType.CurrencySoftA,			"Statistics::MaxCurrencySoftA"},
		{PlayerResourceType.CurrencySoftB,			"Statistics::MaxCurrencySoftB"},
		{PlayerResourceType.CurrencySoftC,			"Statistics::MaxCurrencySoftC"},
		{PlayerResourceType.IncomeMultiplierA,		"Statistics::MaxIncomeMultiplierA"},
		{PlayerResourceType.IncomeMultiplierB,		"Statistics::MaxIncomeMultiplierB"},
		{PlayerResourceType.IncomeMultiplierC,		"Statistics::MaxIncomeMultiplierC"},
		{PlayerResourceType.TokenGachaBronze,		"Statistics::GachaSoftOneFive"},
		{PlayerResourceType.TokenGachaSilver,		"Statistics::GachaPremiumOneFive"},
		{PlayerResourceType.TokenGachaGold,			"Statistics::GachaPremiumThreeFive"},
		{PlayerResourceType.TokenPrestige,			"Statistics::PrestigeWithoutReset"},
		{PlayerResourceType.TokenProfitBoost,		"Statistics::ProfitBoostRefill"},
		{PlayerResourceType.TokenQuest,				"Statistics::QuestCompletion"},
		{PlayerResourceType.CrateKey,				"Statistics::CrateKey"},
		{PlayerResourceType.VIP,					"Statistics::VIP"},
		{PlayerResourceType.VIPTime,				"Statistics::VIPTime"},
	};

	/// <summary>
	/// This-level twin of the lifetime acquired table. reset_level_stats deletes every non-empty
	/// key here, but no code in this class adds to these keys.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL= new Dictionary<PlayerResourceType, string>()
	{
		{PlayerResourceType.CurrencyFestivalEaster,	"Statistics::AcquiredLevelCurrencyFestivalEaster"},
		{PlayerResourceType.CurrencyFestivalSummer,	"Statistics::AcquiredLevelCurrencyFestivalSummer"},
		{PlayerResourceType.CurrencyGoldEmpire,		"Statistics::AcquiredLevelCurrentGoldEmpire"},
		{PlayerResourceType.CurrencyPremium,		"Statistics::AcquiredLevelCurrencyPremium"},
		{PlayerResourceType.CurrencyPrestigeA,		"Statistics::AcquiredLevelCurrencyPrestigeA"},
		{PlayerResourceType.CurrencyPrestigeB,		"Statistics::AcquiredLevelCurrencyPrestigeB"},
		{PlayerResourceType.CurrencyPrestigeC,		"Statistics::AcquiredLevelCurrencyPrestigeC"},
		{PlayerResourceType.CurrencySoftA,			"Statistics::AcquiredLevelCurrencySoftA"},
		{PlayerResourceType.CurrencySoftB,			"Statistics::AcquiredLevelCurrencySoftB"},
		{PlayerResourceType.CurrencySoftC,			"Statistics::AcquiredLevelCurrencySoftC"},
		{PlayerResourceType.IncomeMultiplierA,		"Statistics::AcquiredLevelIncomeMultiplierA"},
		{PlayerResourceType.IncomeMultiplierB,		"Statistics::AcquiredLevelIncomeMultiplierB"},
		{PlayerResourceType.IncomeMultiplierC,		"Statistics::AcquiredLevelIncomeMultiplierC"},
		{PlayerResourceType.TokenGachaBronze,		"Statistics::AcquiredLevelGachaSoftOneFive"},
		{PlayerResourceType.TokenGachaSilver,		"Statistics::AcquiredLevelGachaPremiumOneFive"},
		{PlayerResourceType.TokenGachaGold,			"Statistics::AcquiredLevelGachaPremiumThreeFive"},
		{PlayerResourceType.TokenPrestige,			"Statistics::AcquiredLevelPrestigeWithoutReset"},
		{PlayerResourceType.TokenProfitBoost,		"Statistics::AcquiredLevelProfitBoostRefill"},
		{PlayerResourceType.TokenQuest,				"Statistics::AcquiredLevelQuestCompletion"},
		{PlayerResourceType.CrateKey,				"Statistics::AcquiredLevelCrateKey"},
		{PlayerResourceType.VIP,					"Statistics::AcquiredLevelVIP"},
		{PlayerResourceType.VIPTime,				"Statistics::AcquiredLevelVIPTime"},
	};

	/// <summary>
	/// Lifetime spending per resource. Each negative delta is stored as a positive magnitude, so a
	/// change of -30 adds 30.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_PLAYER_RESOURCE_SPENT	= new Dictionary<PlayerResourceType, string>()
	{
		{PlayerResourceType.CurrencyFestivalEaster,	"Statistics::SpentCurrencyFestivalEaster"},
		{PlayerResourceType.CurrencyFestivalSummer,	"Statistics::SpentCurrencyFestivalSummer"},
		{PlayerResourceType.CurrencyGoldEmpire,		"Statistics::SpentCurrentGoldEmpire"},
		{PlayerResourceType.CurrencyPremium,		"Statistics::SpentCurrencyPremium"},
		{PlayerResourceType.CurrencyPrestigeA,		"Statistics::SpentCurrencyPrestigeA"},
		{PlayerResourceType.CurrencyPrestigeB,		"Statistics::SpentCurrencyPrestigeB"},
		{PlayerResourceType.CurrencyPrestigeC,		"Statistics::SpentCurrencyPrestigeC"},
		{PlayerResourceType.CurrencySoftA,			"Statistics::SpentCurrencySoftA"},
		{PlayerResourceType.CurrencySoftB,			"Statistics::SpentCurrencySoftB"},
		{PlayerResourceType.CurrencySoftC,			"Statistics::SpentCurrencySoftC"},
		{PlayerResourceType.IncomeMultiplierA,		"Statistics::SpentIncomeMultiplierA"},
		{PlayerResourceType.IncomeMultiplierB,		"Statistics::SpentIncomeMultiplierB"},
		{PlayerResourceType.IncomeMultiplierC,		"Statistics::SpentIncomeMultiplierC"},
		{PlayerResourceType.TokenGachaBronze,		"Statistics::SpentGachaSoftOneFive"},
		{PlayerResourceType.TokenGachaSilver,		"Statistics::SpentGachaPremiumOneFive"},
		{PlayerResourceType.TokenGachaGold,			"Statistics::SpentGachaPremiumThreeFive"},
		{PlayerResourceType.TokenPrestige,			"Statistics::SpentPrestigeWithoutReset"},
		{PlayerResourceType.TokenProfitBoost,		"Statistics::SpentProfitBoostRefill"},
		{PlayerResourceType.TokenQuest,				"Statistics::SpentQuestCompletion"},
		{PlayerResourceType.CrateKey,				"Statistics::SpentCrateKey"},
		{PlayerResourceType.VIP,					"Statistics::SpentVIP"},
		{PlayerResourceType.VIPTime,				"Statistics::SpentVIPTime"},
	};


	/// <summary>
	/// This-level twin of the spent table. reset_level_stats deletes every non-empty key here, but
	/// no code in this class adds to these keys.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL	= new Dictionary<PlayerResourceType, string>()
	{
		{PlayerResourceType.CurrencyFestivalEaster,	"Statistics::SpentLevelCurrencyFestivalEaster"},
		{PlayerResourceType.CurrencyFestivalSummer,	"Statistics::SpentLevelCurrencyFestivalSummer"},
		{PlayerResourceType.CurrencyGoldEmpire,		"Statistics::SpentLevelCurrentGoldEmpire"},
		{PlayerResourceType.CurrencyPremium,		"Statistics::SpentLevelCurrencyPremium"},
		{PlayerResourceType.CurrencyPrestigeA,		"Statistics::SpentLevelCurrencyPrestigeA"},
		{PlayerResourceType.CurrencyPrestigeB,		"Statistics::SpentLevelCurrencyPrestigeB"},
		{PlayerResourceType.CurrencyPrestigeC,		"Statistics::SpentLevelCurrencyPrestigeC"},
		{PlayerResourceType.CurrencySoftA,			"Statistics::SpentLevelCurrencySoftA"},
		{PlayerResourceType.CurrencySoftB,			"Statistics::SpentLevelCurrencySoftB"},
		{PlayerResourceType.CurrencySoftC,			"Statistics::SpentLevelCurrencySoftC"},
		{PlayerResourceType.IncomeMultiplierA,		"Statistics::SpentLevelIncomeMultiplierA"},
		{PlayerResourceType.IncomeMultiplierB,		"Statistics::SpentLevelIncomeMultiplierB"},
		{PlayerResourceType.IncomeMultiplierC,		"Statistics::SpentLevelIncomeMultiplierC"},
		{PlayerResourceType.TokenGachaBronze,		"Statistics::SpentLevelGachaSoftOneFive"},
		{PlayerResourceType.TokenGachaSilver,		"Statistics::SpentLevelGachaPremiumOneFive"},
		{PlayerResourceType.TokenGachaGold,			"Statistics::SpentLevelGachaPremiumThreeFive"},
		{PlayerResourceType.TokenPrestige,			"Statistics::SpentLevelPrestigeWithoutReset"},
		{PlayerResourceType.TokenProfitBoost,		"Statistics::SpentLevelProfitBoostRefill"},
		{PlayerResourceType.TokenQuest,				"Statistics::SpentLevelQuestCompletion"},
		{PlayerResourceType.CrateKey,				"Statistics::SpentLevelCrateKey"},
		{PlayerResourceType.VIP,					"Statistics::SpentLevelVIP"},
		{PlayerResourceType.VIPTime,				"Statistics::SpentLevelVIPTime"},
	};

	/// <summary>
	/// Upgrades per lineage and building type. The count leaves out the level step that takes a
	/// building from level 0, as worked through in the upgrade listener.
	/// </summary>
	private static readonly Dictionary<LineageType, Dictionary<BuildingType, string>> SAVE_KEY_NUM_BUILDING_TYPE_UPGRADES = new Dictionary<LineageType, Dictionary<BuildingType, string>>()
	{
		{LineageType.Earth,		new Dictionary<BuildingType, string>()
			{
				{BuildingType.Franchise,	"Statistics::UpgradeFranchise"},
				{BuildingType.House,		"Statistics::UpgradeHouse"},
			}
		},
		{LineageType.Space,		new Dictionary<BuildingType, string>()
			{
				{BuildingType.Franchise,	"Statistics::UpgradeFranchiseB"},
				{BuildingType.House,		"Statistics::UpgradeHouseB"},
			}
		},
		{LineageType.Jungle,	new Dictionary<BuildingType, string>()
			{
				{BuildingType.Franchise,	"Statistics::UpgradeFranchiseC"},
				{BuildingType.House,		"Statistics::UpgradeHouseC"},
			}
		},
	};

	/// <summary>
	/// Purchases per lineage and building type. Every purchase event adds one here, on top of the
	/// per-kingdom or per-franchise key.
	/// </summary>
	private static readonly Dictionary<LineageType, Dictionary<BuildingType, string>> SAVE_KEY_NUM_BUILDING_TYPE_PURCHASES = new Dictionary<LineageType, Dictionary<BuildingType, string>>()
	{
		{LineageType.Earth,		new Dictionary<BuildingType, string>()
			{
				{BuildingType.Franchise,	"Statistics::PurchaseFranchise"},
				{BuildingType.House,		"Statistics::PurchaseHouse"},
			}
		},
		{LineageType.Space,		new Dictionary<BuildingType, string>()
			{
				{BuildingType.Franchise,	"Statistics::PurchaseFranchiseB"},
				{BuildingType.House,		"Statistics::PurchaseHouseB"},
			}
		},
		{LineageType.Jungle,	new Dictionary<BuildingType, string>()
			{
				{BuildingType.Franchise,	"Statistics::PurchaseFranchiseC"},
				{BuildingType.House,		"Statistics::PurchaseHouseC"},
			}
		},
	};


	/// <summary>
	/// Purchase count per individual FranchiseType. The purchase listener adds one per purchase,
	/// and patch_num_purchases lifts a count from 0 to 1 when a franchise already has a level.
	/// </summary>
	private static readonly Dictionary<FranchiseType, string> SAVE_KEY_NUM_FRANCHISE_TYPE_PURCHASES= new Dictionary<FranchiseType, string>()
	{
		{FranchiseType.FireworkFoundry,			"Statistics::PurchaseFranchise_000"},
		{FranchiseType.PaydayPawn,				"Statistics::PurchaseFranchise_001"},
		{FranchiseType.SlurpeeMart,				"Statistics::PurchaseFranchise_002"},
		{FranchiseType.ArchBurger,				"Statistics::PurchaseFranchise_003"},
		{FranchiseType.BassetHoundBuses,		"Statistics::PurchaseFranchise_004"},
		{FranchiseType.MotoCityStadium,			"Statistics::PurchaseFranchise_005"},
		{FranchiseType.AutoPartOutlet,			"Statistics::PurchaseFranchise_006"},
		{FranchiseType.SodaworksShop,			"Statistics::PurchaseFranchise_007"},
		{FranchiseType.CoffeeBeanBistro,		"Statistics::PurchaseFranchise_008"},
		{FranchiseType.MuseumOfRiches,			"Statistics::PurchaseFranchise_009"},
		{FranchiseType.NationalSpySupply,		"Statistics::PurchaseFranchise_010"},
		{FranchiseType.KickbackBank,			"Statistics::PurchaseFranchise_011"},
		{FranchiseType.CashCouture,				"Statistics::PurchaseFranchise_012"},
		{FranchiseType.MillionaireMovies,		"Statistics::PurchaseFranchise_013"},
		{FranchiseType.TimelessDiamonds,		"Statistics::PurchaseFranchise_014"},
		{FranchiseType.PlanetMoneywood,			"Statistics::PurchaseFranchise_015"},
		{FranchiseType.ToylandTreasury,			"Statistics::PurchaseFranchise_016"},
		{FranchiseType.PrizePaidArcade,			"Statistics::PurchaseFranchise_017"},
		{FranchiseType.TapTempura,				"Statistics::PurchaseFranchise_018"},
		{FranchiseType.NASTAPExchange,			"Statistics::PurchaseFranchise_019"},
		{FranchiseType.VolcanoVault,			"Statistics::PurchaseFranchise_020"},
		{FranchiseType.TycoonTowers,			"Statistics::PurchaseFranchise_021"},
		{FranchiseType.TriassicPark,			"Statistics::PurchaseFranchise_022"},
		{FranchiseType.LavaLabsEnergy,			"Statistics::PurchaseFranchise_023"},
		{FranchiseType.RayGunEmporium,			"Statistics::PurchaseFranchise_024"},
		{FranchiseType.DroidDepot,				"Statistics::PurchaseFranchise_025"},
		{FranchiseType.GalaxyNewsNetwork,		"Statistics::PurchaseFranchise_026"},
		{FranchiseType.Area52Labs,				"Statistics::PurchaseFranchise_027"},
		{FranchiseType.MilkyWayMine,			"Statistics::PurchaseFranchise_028"},
		{FranchiseType.SpaceJamCafe,			"Statistics::PurchaseFranchise_029"},
		{FranchiseType.Moonwalkers,				"Statistics::PurchaseFranchise_030"},
		{FranchiseType.MoonRockMarket,			"Statistics::PurchaseFranchise_031"},
		{FranchiseType.BlackHoleBank,			"Statistics::PurchaseFranchise_032"},
		{FranchiseType.PlutoniumPizza,			"Statistics::PurchaseFranchise_033"},
		{FranchiseType.KorbenCabs,				"Statistics::PurchaseFranchise_034"},
		{FranchiseType.GalacticGateway,			"Statistics::PurchaseFranchise_035"},
		{FranchiseType.DeepSeaSandwiches,		"Statistics::PurchaseFranchise_036"},
		{FranchiseType.UnderwaterLoans,			"Statistics::PurchaseFranchise_037"},
		{FranchiseType.ShipwreckFunpark,		"Statistics::PurchaseFranchise_038"},
		{FranchiseType.FishOilFracking,			"Statistics::PurchaseFranchise_039"},
		{FranchiseType.WarpSpeedWeddings,		"Statistics::PurchaseFranchise_040"},
		{FranchiseType.MultiverseMagic,			"Statistics::PurchaseFranchise_041"},
		{FranchiseType.BlackjackBeyond,			"Statistics::PurchaseFranchise_042"},
		{FranchiseType.SteakSpace,				"Statistics::PurchaseFranchise_043"},
		{FranchiseType.SuperStarSolar,			"Statistics::PurchaseFranchise_044"},
		{FranchiseType.EZMoneyHedgeFund,		"Statistics::PurchaseFranchise_045"},
		{FranchiseType.HatchmartSupercenter,	"Statistics::PurchaseFranchise_046"},
		{FranchiseType.EventHorizonFuels,		"Statistics::PurchaseFranchise_047"},
		{FranchiseType.BananaHammocks,			"Statistics::PurchaseFranchise_048"},
		{FranchiseType.NanasPrimeEats,			"Statistics::PurchaseFranchise_049"},
		{FranchiseType.PrimatePrimary,			"Statistics::PurchaseFranchise_050"},
		{FranchiseType.HungryHoard,				"Statistics::PurchaseFranchise_051"},
		{FranchiseType.BananaORama,				"Statistics::PurchaseFranchise_052"},
		{FranchiseType.TarPitTires,				"Statistics::PurchaseFranchise_053"},
		{FranchiseType.BarrelBoutique,			"Statistics::PurchaseFranchise_054"},
		{FranchiseType.CopaBanana,				"Statistics::PurchaseFranchise_055"},
		{FranchiseType.AlabananaUniversity,		"Statistics::PurchaseFranchise_056"},
		{FranchiseType.MonkeyMint,				"Statistics::PurchaseFranchise_057"},
		{FranchiseType.CircusBananimus,			"Statistics::PurchaseFranchise_058"},
		{FranchiseType.InfernoForge,			"Statistics::PurchaseFranchise_059"},
		{FranchiseType.MonkeyMarket,			"Statistics::PurchaseFranchise_060"},
		{FranchiseType.CandyConfections,		"Statistics::PurchaseFranchise_061"},
		{FranchiseType.DamselDungeon,			"Statistics::PurchaseFranchise_062"},
		{FranchiseType.AbracadabraAlchemy,		"Statistics::PurchaseFranchise_063"},
		{FranchiseType.MajesticMelodrama,		"Statistics::PurchaseFranchise_064"},
		{FranchiseType.MonkeyWrenchWorks,		"Statistics::PurchaseFranchise_065"},
		{FranchiseType.CavalierCuts,			"Statistics::PurchaseFranchise_066"},
		{FranchiseType.ApeXShipping,			"Statistics::PurchaseFranchise_067"},
		{FranchiseType.FancifulBananciful,		"Statistics::PurchaseFranchise_068"},
		{FranchiseType.MonkeyhattanProject,		"Statistics::PurchaseFranchise_069"},
		{FranchiseType.BANANASDAQ,				"Statistics::PurchaseFranchise_070"},
		{FranchiseType.ChimpDales,				"Statistics::PurchaseFranchise_071"},
	};

	/// <summary>
	/// Franchise upgrades per lineage and category. The category comes from the franchise's
	/// Definition.FranchiseCategory, and the counts use the same level-0 rule as the building-type
	/// table.
	/// </summary>
	private static readonly Dictionary<LineageType, Dictionary<FranchiseCategory, string>> SAVE_KEY_NUM_FRANCHISE_CATEGORY_UPGRADES = new Dictionary<LineageType, Dictionary<FranchiseCategory, string>>()
	{
		{LineageType.Earth,		new Dictionary<FranchiseCategory, string>()
			{
				{FranchiseCategory.Food,			"Statistics::UpgradeFood"},
				{FranchiseCategory.Shopping,		"Statistics::UpgradeShopping"},
				{FranchiseCategory.Entertainment,	"Statistics::UpgradeEntertainment"},
				{FranchiseCategory.Industrial,		"Statistics::UpgradeIndustrial"},
				{FranchiseCategory.Public,			"Statistics::UpgradePublic"},
				{FranchiseCategory.Commerce,		"Statistics::UpgradeCommerce"},
			}
		},
		{LineageType.Space,		new Dictionary<FranchiseCategory, string>()
			{
				{FranchiseCategory.Food,			"Statistics::UpgradeFoodB"},
				{FranchiseCategory.Shopping,		"Statistics::UpgradeShoppingB"},
				{FranchiseCategory.Entertainment,	"Statistics::UpgradeEntertainmentB"},
				{FranchiseCategory.Industrial,		"Statistics::UpgradeIndustrialB"},
				{FranchiseCategory.Public,			"Statistics::UpgradePublicB"},
				{FranchiseCategory.Commerce,		"Statistics::UpgradeCommerceB"},
			}
		},
		{LineageType.Jungle,	new Dictionary<FranchiseCategory, string>()
			{
				{FranchiseCategory.Food,			"Statistics::UpgradeFoodC"},
				{FranchiseCategory.Shopping,		"Statistics::UpgradeShoppingC"},
				{FranchiseCategory.Entertainment,	"Statistics::UpgradeEntertainmentC"},
				{FranchiseCategory.Industrial,		"Statistics::UpgradeIndustrialC"},
				{FranchiseCategory.Public,			"Statistics::UpgradePublicC"},
				{FranchiseCategory.Commerce,		"Statistics::UpgradeCommerceC"},
			}
		},
	};

	/// <summary>
	/// Purchase count per kingdom. House purchases add here, and the PurchasedHouseA to
	/// PurchasedHouseI statistics read fixed kingdoms from this table, whatever lineage was asked
	/// for.
	/// </summary>
	private static readonly Dictionary<KingdomType, string> SAVE_KEY_NUM_HOUSE_PURCHASES	= new Dictionary<KingdomType, string>()
	{
		{KingdomType.DustValley,	"Statistics::PurchaseKingdomA"},
		{KingdomType.MotoCity,		"Statistics::PurchaseKingdomB"},
		{KingdomType.CapitalistHill,"Statistics::PurchaseKingdomC"},
		{KingdomType.MoneyWood,		"Statistics::PurchaseKingdomD"},
		{KingdomType.Tapan,			"Statistics::PurchaseKingdomE"},
		{KingdomType.TycoonIsland,	"Statistics::PurchaseKingdomF"},
		{KingdomType.SkyForceOne,	"Statistics::PurchaseKingdomG"},
		{KingdomType.Moonwaukee,	"Statistics::PurchaseKingdomH"},
		{KingdomType.Marstropolis,	"Statistics::PurchaseKingdomI"},
		{KingdomType.PortEuropa,	"Statistics::PurchaseKingdomJ"},
		{KingdomType.SpaceVegas,	"Statistics::PurchaseKingdomK"},
		{KingdomType.HomeworldZeta,	"Statistics::PurchaseKingdomL"},
		{KingdomType.RioDeBonobo,	"Statistics::PurchaseKingdomCA"},
		{KingdomType.Bananarock,	"Statistics::PurchaseKingdomCB"},
		{KingdomType.Apelantis,		"Statistics::PurchaseKingdomCC"},
		{KingdomType.Bananalot,		"Statistics::PurchaseKingdomCD"},
		{KingdomType.Gorillondon,	"Statistics::PurchaseKingdomCE"},
		{KingdomType.Chimpopolis,	"Statistics::PurchaseKingdomCF"},
		{KingdomType.RocketToSpace,	"Statistics::PurchaseTransitionAB"},
		{KingdomType.PortalToJungle,"Statistics::PurchaseTransitionBC"},
		{KingdomType.ComingSoon,	"Statistics::PurchaseComingSoon"},
	};

	/// <summary>
	/// Upgrade count per kingdom. Every upgraded building that is neither Franchise nor Invalid is
	/// counted here under the building's KingdomType.
	/// </summary>
	private static readonly Dictionary<KingdomType, string> SAVE_KEY_NUM_HOUSE_UPGRADES	= new Dictionary<KingdomType, string>()
	{
		{KingdomType.DustValley,	"Statistics::UpgradeKingdomA"},
		{KingdomType.MotoCity,		"Statistics::UpgradeKingdomB"},
		{KingdomType.CapitalistHill,"Statistics::UpgradeKingdomC"},
		{KingdomType.MoneyWood,		"Statistics::UpgradeKingdomD"},
		{KingdomType.Tapan,			"Statistics::UpgradeKingdomE"},
		{KingdomType.TycoonIsland,	"Statistics::UpgradeKingdomF"},
		{KingdomType.SkyForceOne,	"Statistics::UpgradeKingdomG"},
		{KingdomType.Moonwaukee,	"Statistics::UpgradeKingdomH"},
		{KingdomType.Marstropolis,	"Statistics::UpgradeKingdomI"},
		{KingdomType.PortEuropa,	"Statistics::UpgradeKingdomJ"},
		{KingdomType.SpaceVegas,	"Statistics::UpgradeKingdomK"},
		{KingdomType.HomeworldZeta,	"Statistics::UpgradeKingdomL"},
		{KingdomType.RioDeBonobo,	"Statistics::UpgradeKingdomCA"},
		{KingdomType.Bananarock,	"Statistics::UpgradeKingdomCB"},
		{KingdomType.Apelantis,		"Statistics::UpgradeKingdomCC"},
		{KingdomType.Bananalot,		"Statistics::UpgradeKingdomCD"},
		{KingdomType.Gorillondon,	"Statistics::UpgradeKingdomCE"},
		{KingdomType.Chimpopolis,	"Statistics::UpgradeKingdomCF"},
		{KingdomType.RocketToSpace,	"Statistics::UpgradeTransitionAB"},
		{KingdomType.PortalToJungle,"Statistics::UpgradeTransitionBC"},
		{KingdomType.ComingSoon,	"Statistics::UpgradeComingSoon"},
	};

	/// <summary>
	/// The TierType.None slot counts franchises that reach gilded level 1, and
	/// get_num_gilded_franchise reads it. The Gold and Platinum slots count gilded-tier events of
	/// that tier.
	/// </summary>
	private static readonly Dictionary<LineageType, Dictionary<TierType, string>> SAVE_KEY_NUM_TIER_TYPE_UNLOCK = new Dictionary<LineageType, Dictionary<TierType, string>>()
	{
		{LineageType.Earth,		new Dictionary<TierType, string>()
			{
				{TierType.None,		"Statistics::PaletteUnlockDefaultA"},
				{TierType.Gold,		"Statistics::PaletteUnlockGoldA"},
				{TierType.Platinum,	"Statistics::PaletteUnlockPlatinumA"},
			}
		},
		{LineageType.Space,		new Dictionary<TierType, string>()
			{
				{TierType.None,		"Statistics::PaletteUnlockDefaultB"},
				{TierType.Gold,		"Statistics::PaletteUnlockGoldB"},
				{TierType.Platinum,	"Statistics::PaletteUnlockPlatinumB"},
			}
		},
		{LineageType.Jungle,	new Dictionary<TierType, string>()
			{
				{TierType.None,		"Statistics::PaletteUnlockDefaultC"},
				{TierType.Gold,		"Statistics::PaletteUnlockGoldC"},
				{TierType.Platinum,	"Statistics::PaletteUnlockPlatinumC"},
			}
		},
	};

	/// <summary>
	/// Completed prestiges per lineage. The lineage is derived from the prestige currency's
	/// resource type in the prestige listener.
	/// </summary>
	private static readonly Dictionary<LineageType, string> SAVE_KEY_NUM_PRESTIGES	= new Dictionary<LineageType, string>()
	{
		{LineageType.Earth,		"Statistics::NumlPrestiges"},
		{LineageType.Space,		"Statistics::NumlPrestigesB"},
		{LineageType.Jungle,	"Statistics::NumlPrestigesC"},
	};


	/// <summary>
	/// Tournament reward claims per percentile. The percentile is
	/// TournamentManager.CurrentPercentile at the moment of the claim, not a value carried by the
	/// reward.
	/// </summary>
	private static readonly Dictionary<Percentile, string> SAVE_KEY_TOURNAMENT_PERCENTILE	= new Dictionary<Percentile, string>()
	{
		{Percentile.TopOne,			"Statistics::TournamentTopOne"},
		{Percentile.TopTwo,			"Statistics::TournamentTopTwo"},
		{Percentile.TopThree,		"Statistics::TournamentTopThree"},
		{Percentile.TopTen,			"Statistics::TournamentTopTen"},
		{Percentile.TopTwentyFive,	"Statistics::TournamentTopTwentyFive"},
		{Percentile.TopFifty,		"Statistics::TournamentTopFifty"},
		{Percentile.TopEighty,		"Statistics::TournamentTopEighty"},
		{Percentile.TopNinety,		"Statistics::TournamentTopNinety"},
		{Percentile.TopHundred,		"Statistics::TournamentTopHundred"},
	};


	/// <summary>
	/// Each property re-reads the save store on every access, with a zero default, so a key deleted
	/// by reset_level_stats reads back as 0 right away.
	/// </summary>
	public static int NumAcquiredCrateKeyFacebook { get { return SaveSystem.get_int(SAVE_KEY_NUM_ACQUIRED_CRATE_KEY_FACEBOOK, 0); } }
	/// <summary>
	/// Read as a double because the resource-change listener adds raw double deltas to this key.
	/// </summary>
	public static double NumAcquiredOfferWallThisLevel { get { return SaveSystem.get_double(SAVE_KEY_NUM_ACQUIRED_OFFERWALL_THIS_LEVEL, 0.0); } }
	public static int NumCurrencyPremiumGacha { get { return SaveSystem.get_int(SAVE_KEY_NUM_CURRENCY_PREMIUM_GACHA, 0); } }
	public static int NumCurrencyPremiumRefund { get { return SaveSystem.get_int(SAVE_KEY_NUM_CURRENCY_PREMIUM_REFUND, 0); } }
	public static int NumFranchiseUpgradesThisLevel { get { return SaveSystem.get_int(SAVE_KEY_NUM_FRANCHISE_UPGRADES_THIS_LEVEL, 0); } }
	public static int NumOfferWallsCompletedThisLevel { get { return SaveSystem.get_int(SAVE_KEY_NUM_OFFER_WALL_COMPLETED_THIS_LEVEL, 0); } }
	public static int NumOfferWallsCompleted { get { return SaveSystem.get_int(SAVE_KEY_NUM_OFFER_WALL_COMPLETED, 0); } }
	public static int NumProfitBoost { get { return SaveSystem.get_int(SAVE_KEY_NUM_PROFIT_BOOST, 0); } }
	public static int NumQuestsComplete { get { return SaveSystem.get_int(SAVE_KEY_NUM_QUESTS_COMPLETE, 0); } }
	public static int NumRewardCratesDailyGift { get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARD_CRATES_DAILY_GIFT, 0); } }
	public static int NumRewardCratesGold { get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARD_CRATES_GOLD, 0); } }
	public static int NumRewardCratesQuest { get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARD_CRATES_QUEST, 0); } }
	public static int NumRewardCrates { get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARD_CRATES, 0); } }
	public static int NumSentRequestsCrateKey { get { return SaveSystem.get_int(SAVE_KEY_NUM_SENT_REQUESTS_CRATE_KEY, 0); } }
	public static int NumTournamentRewards { get { return SaveSystem.get_int(SAVE_KEY_NUM_TOURNAMENT_REWARD, 0); } }
	public static int NumVideosCompleted { get { return SaveSystem.get_int(SAVE_KEY_NUM_VIDEOS_COMPLETED, 0); } }
	public static int NumVideosCompletedThisLevel { get { return SaveSystem.get_int(SAVE_KEY_NUM_VIDEOS_COMPLETED_THIS_LEVEL, 0); } }
	/// <summary>
	/// The double getters here read keys that are fed by fractional currency deltas rather than by
	/// event counts.
	/// </summary>
	public static double OfferWallCurrencyPremium { get { return SaveSystem.get_double(SAVE_KEY_OFFER_WALL_CURRENCY_PREMIUM, 0.0); } }
	public static double UpgradeFranchiseCurrencySoft { get { return SaveSystem.get_double(SAVE_KEY_UPGRADE_FRANCHISE_CURRENCY_SOFT, 0.0); } }
	public static double UpgradeHouseCurrencySoft { get { return SaveSystem.get_double(SAVE_KEY_UPGRADE_HOUSE_CURRENCY_SOFT, 0.0); } }

	/// <summary>
	/// Raised only by the upgrade listener, after a milestone upgrade pushes a lineage's saved max
	/// franchise tier higher and the new tier is saved.
	/// </summary>
	public static event Action on_max_franchise_tier_changed_event;

	/// <summary>
	/// Must run once before any statistic is used. A second call would subscribe every listener
	/// again through +=, so each event would be counted twice.
	/// </summary>
	public static void setup()
	{
		// Listeners are attached before the tables are padded and patched, so anything they record
		// goes through the same key tables the later steps prepare.
		add_listeners();
		// Each key table is passed with string.Empty to GameHelperTycoon.pad_missing_enums for its
		// key enum, or for the enum pair of a nested table. reset_level_stats skips any entry
		// whose key string is null or empty.
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>							(SAVE_KEY_PLAYER_RESOURCE_ACQUIRED, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_MAX_LEVEL_FRANCHISE, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_MAX_LEVEL_FRANCHISE_TYPE, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_MAX_FRANCHISE_TIER, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_MAX_INCOME_PER_SECOND_KINGDOM_TYPE, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_ADVISORS_SWAPPED, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_ADVISORS_UNLOCKED, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_GACHA_SPINS, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType, TierType>						(SAVE_KEY_NUM_GACHA_SPINS_TYPE, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_TAPS_HOUSE, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_TAP_CRATE_KEY, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_CRIT_TAPS_INCOME, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_LUCKY_EVENTS_COLLECTED, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_TAPS_CURRENCY_SOFT, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_TAPS_CURRENCY_GOLD_EMPIRE, string.Empty);
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>							(SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT, string.Empty);
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>							(SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL, string.Empty);
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>							(SAVE_KEY_PLAYER_RESOURCE_SPENT, string.Empty);
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>							(SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType, BuildingType>					(SAVE_KEY_NUM_BUILDING_TYPE_UPGRADES, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType, BuildingType>					(SAVE_KEY_NUM_BUILDING_TYPE_PURCHASES, string.Empty);
		GameHelperTycoon.pad_missing_enums<FranchiseType>								(SAVE_KEY_NUM_FRANCHISE_TYPE_PURCHASES, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType, FranchiseCategory>				(SAVE_KEY_NUM_FRANCHISE_CATEGORY_UPGRADES, string.Empty);
		GameHelperTycoon.pad_missing_enums<KingdomType>									(SAVE_KEY_NUM_HOUSE_PURCHASES, string.Empty);
		GameHelperTycoon.pad_missing_enums<KingdomType>									(SAVE_KEY_NUM_HOUSE_UPGRADES, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType, TierType>						(SAVE_KEY_NUM_TIER_TYPE_UNLOCK, string.Empty);
		GameHelperTycoon.pad_missing_enums<LineageType>									(SAVE_KEY_NUM_PRESTIGES, string.Empty);
		// Runs after padding. It copies the unsuffixed keys and seeds
		// s_max_income_per_second_kingdom_type for every lineage after index 0.
		patch();
	}

	/// <summary>
	/// Lists the statistics answered without a lineage. Each type that returns true here has a case
	/// in the one-argument get_statistic, and any other type returns false.
	/// </summary>
	public static bool is_statistic_supported_globaly(StatisticType statistic_type)
	{
		switch (statistic_type)
		{
			case StatisticType.UnlockedAdvisors:
			case StatisticType.BuildingAdvisors:
			case StatisticType.PurchasedHouses:
			case StatisticType.PurchasedFranchises:
			case StatisticType.UpgradedHouses:
			case StatisticType.UpgradedFranchises:
			case StatisticType.CurrentHighestLevelFranchise:
			case StatisticType.UpgradedFood:
			case StatisticType.UpgradedShopping:
			case StatisticType.UpgradedEntertainment:
			case StatisticType.UpgradedIndustrial:
			case StatisticType.UpgradedPublic:
			case StatisticType.UpgradedCommerce:
			case StatisticType.PurchasedHouseA:
			case StatisticType.PurchasedHouseB:
			case StatisticType.PurchasedHouseC:
			case StatisticType.PurchasedHouseD:
			case StatisticType.PurchasedHouseE:
			case StatisticType.PurchasedHouseF:
			case StatisticType.PurchasedHouseG:
			case StatisticType.PurchasedHouseH:
			case StatisticType.PurchasedHouseI:
			case StatisticType.Taps:
			case StatisticType.TapCritical:
			case StatisticType.TapCurrencyGoldEmpire:
			case StatisticType.TapCrateKey:
			case StatisticType.SecondsInGame:
			case StatisticType.SecondsSinceInstall:
			case StatisticType.NumQuestsComplete:
			case StatisticType.NumRewardCrates:
			case StatisticType.NumRewardsCratesGold:
			case StatisticType.GildedFranchise:
			case StatisticType.GildedTierGold:
			case StatisticType.GildedTierPlatinum:
			case StatisticType.CollectedLuckyEvents:
			case StatisticType.SwappedAdvisors:
			case StatisticType.AcquiredCurrencyPremium:
			case StatisticType.SpentCurrencyPremium:
			case StatisticType.CurrentCurrencyPremium:
			case StatisticType.MaxCurrencyPremium:
			case StatisticType.NumVideosCompleted:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// A lineage of Invalid means the query is global, so the global list answers it instead of
	/// this per-lineage list.
	/// </summary>
	public static bool is_statistic_supported(LineageType lineage_type, StatisticType statistic_type)
	{
		if (lineage_type == LineageType.Invalid)
		{
			return is_statistic_supported_globaly(statistic_type);
		}

		// The per-lineage list adds the lineage's prestige, soft and multiplier currency stats,
		// CurrentIncomeSoft and TapCurrencySoft. It leaves out time, quest, crate, video,
		// gold-empire-tap and crate-key-tap stats, and each type listed has a case in the
		// two-argument get_statistic.
		switch (statistic_type)
		{
			case StatisticType.UnlockedAdvisors:
			case StatisticType.BuildingAdvisors:
			case StatisticType.PurchasedHouses:
			case StatisticType.PurchasedFranchises:
			case StatisticType.UpgradedHouses:
			case StatisticType.UpgradedFranchises:
			case StatisticType.CurrentHighestLevelFranchise:
			case StatisticType.UpgradedFood:
			case StatisticType.UpgradedShopping:
			case StatisticType.UpgradedEntertainment:
			case StatisticType.UpgradedIndustrial:
			case StatisticType.UpgradedPublic:
			case StatisticType.UpgradedCommerce:
			case StatisticType.PurchasedHouseA:
			case StatisticType.PurchasedHouseB:
			case StatisticType.PurchasedHouseC:
			case StatisticType.PurchasedHouseD:
			case StatisticType.PurchasedHouseE:
			case StatisticType.PurchasedHouseF:
			case StatisticType.PurchasedHouseG:
			case StatisticType.PurchasedHouseH:
			case StatisticType.PurchasedHouseI:
			case StatisticType.CurrentCurrencyPremium:
			case StatisticType.CurrentCurrencyPrestige:
			case StatisticType.CurrentCurrencySoft:
			case StatisticType.CurrentIncomeMultiplier:
			case StatisticType.CurrentIncomeSoft:
			case StatisticType.AcquiredCurrencyPremium:
			case StatisticType.AcquiredCurrencyPrestige:
			case StatisticType.AcquiredCurrencySoft:
			case StatisticType.AcquiredIncomeMultiplier:
			case StatisticType.SpentCurrencyPremium:
			case StatisticType.SpentCurrencyPrestige:
			case StatisticType.SpentCurrencySoft:
			case StatisticType.SpentIncomeMultiplier:
			case StatisticType.MaxCurrencyPremium:
			case StatisticType.MaxCurrencyPrestige:
			case StatisticType.MaxCurrencySoft:
			case StatisticType.MaxIncomeMultiplier:
			case StatisticType.Taps:
			case StatisticType.TapCritical:
			case StatisticType.TapCurrencySoft:
			case StatisticType.GildedFranchise:
			case StatisticType.GildedTierGold:
			case StatisticType.GildedTierPlatinum:
			case StatisticType.CollectedLuckyEvents:
			case StatisticType.SwappedAdvisors:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// Global form: lineage-split counters are summed across lineages, except the highest franchise
	/// level, which takes the maximum. Any type without a case returns 0.0.
	/// </summary>
	public static double get_statistic(StatisticType statistic_type)
	{
		switch (statistic_type)
		{
			case StatisticType.AcquiredCurrencyPremium:
				return get_num_acquired(PlayerResourceType.CurrencyPremium);

			case StatisticType.SpentCurrencyPremium:
				return get_num_spent(PlayerResourceType.CurrencyPremium);

			// This is the live balance from PlayerResourceManager, not a saved statistic, so it
			// can fall below the saved max.
			case StatisticType.CurrentCurrencyPremium:
				return PlayerResourceManager.get_amount(PlayerResourceType.CurrencyPremium);

			case StatisticType.MaxCurrencyPremium:
				return get_max_amount(PlayerResourceType.CurrencyPremium);

			// Taps adds every house tap in each lineage, whatever resource the tap awarded.
			case StatisticType.Taps:
				return get_num_taps_house();

			case StatisticType.TapCritical:
				return get_num_crit_taps();

			case StatisticType.TapCurrencyGoldEmpire:
				return get_tap_currency_gold_empire();

			case StatisticType.TapCrateKey:
				return get_tap_crate_keys();

			case StatisticType.CollectedLuckyEvents:
				return get_num_lucky_events_collected();

			// Takes the highest franchise level over all lineages, not a sum; for example, levels
			// 120 and 45 give 120.
			case StatisticType.CurrentHighestLevelFranchise:
				return get_highest_level_franchise();

			// Includes the Invalid-keyed global count on top of the per-lineage counts.
			case StatisticType.UnlockedAdvisors:
				return get_num_advisors_unlocked();

			case StatisticType.SwappedAdvisors:
				return get_num_advisors_swapped();

			// Adds the per-lineage maximum advisor counts that BuildingManager reports, so maxima
			// of 4 and 6 give 10.
			case StatisticType.BuildingAdvisors:
				return get_max_affecting_advisors_count();

			case StatisticType.PurchasedHouses:
				return get_num_purchases(BuildingType.House);

			case StatisticType.PurchasedFranchises:
				return get_num_purchases(BuildingType.Franchise);

			case StatisticType.UpgradedHouses:
				return get_num_upgrades(BuildingType.House);

			case StatisticType.UpgradedFranchises:
				return get_num_upgrades(BuildingType.Franchise);

			case StatisticType.UpgradedFood:
				return get_num_upgrades(FranchiseCategory.Food);

			case StatisticType.UpgradedShopping:
				return get_num_upgrades(FranchiseCategory.Shopping);

			case StatisticType.UpgradedEntertainment:
				return get_num_upgrades(FranchiseCategory.Entertainment);

			case StatisticType.UpgradedIndustrial:
				return get_num_upgrades(FranchiseCategory.Industrial);

			case StatisticType.UpgradedPublic:
				return get_num_upgrades(FranchiseCategory.Public);

			case StatisticType.UpgradedCommerce:
				return get_num_upgrades(FranchiseCategory.Commerce);

			// Each lettered house statistic reads one fixed kingdom's purchase key; HouseA reads
			// DustValley and HouseI reads Marstropolis.
			case StatisticType.PurchasedHouseA:
				return get_num_house_purchases(KingdomType.DustValley);

			case StatisticType.PurchasedHouseB:
				return get_num_house_purchases(KingdomType.MotoCity);

			case StatisticType.PurchasedHouseC:
				return get_num_house_purchases(KingdomType.CapitalistHill);

			case StatisticType.PurchasedHouseD:
				return get_num_house_purchases(KingdomType.MoneyWood);

			case StatisticType.PurchasedHouseE:
				return get_num_house_purchases(KingdomType.Tapan);

			case StatisticType.PurchasedHouseF:
				return get_num_house_purchases(KingdomType.TycoonIsland);

			case StatisticType.PurchasedHouseG:
				return get_num_house_purchases(KingdomType.SkyForceOne);

			case StatisticType.PurchasedHouseH:
				return get_num_house_purchases(KingdomType.Moonwaukee);

			case StatisticType.PurchasedHouseI:
				return get_num_house_purchases(KingdomType.Marstropolis);

			case StatisticType.GildedFranchise:
				return get_num_gilded_franchise();

			case StatisticType.GildedTierGold:
				return get_num_gilded_tier_unlock(TierType.Gold);

			case StatisticType.GildedTierPlatinum:
				return get_num_gilded_tier_unlock(TierType.Platinum);

			case StatisticType.NumVideosCompleted:
				return NumVideosCompleted;

			// The time values come from Main and are passed through unchanged as doubles.
			case StatisticType.SecondsInGame:
				return Main.SecondsInGame;

			case StatisticType.SecondsSinceInstall:
				return Main.SecondsSinceInstall;

			case StatisticType.NumQuestsComplete:
				return NumQuestsComplete;

			case StatisticType.NumRewardCrates:
				return NumRewardCrates;

			case StatisticType.NumRewardsCratesGold:
				return NumRewardCratesGold;

			default:
				return 0.0;
		}
	}

	/// <summary>
	/// Lineage form: resource-based cases turn the lineage into a PlayerResourceType through
	/// KingdomManager's lookup tables. The premium-currency cases and the lettered house cases
	/// ignore lineage_type.
	/// </summary>
	public static double get_statistic(LineageType lineage_type, StatisticType statistic_type)
	{
		switch (statistic_type)
		{
			case StatisticType.AcquiredCurrencyPremium:
				return get_num_acquired(PlayerResourceType.CurrencyPremium);

			case StatisticType.AcquiredCurrencyPrestige:
				// The lineage is mapped through KingdomManager.CURRENCY_PRESTIGE before the
				// acquired key is read, so a lineage missing from that lookup throws.
				return get_num_acquired(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);

			case StatisticType.AcquiredCurrencySoft:
				return get_num_acquired(KingdomManager.CURRENCY_SOFT[lineage_type]);

			case StatisticType.AcquiredIncomeMultiplier:
				return get_num_acquired(KingdomManager.INCOME_MULTIPLIER[lineage_type]);

			case StatisticType.SpentCurrencyPremium:
				return get_num_spent(PlayerResourceType.CurrencyPremium);

			case StatisticType.SpentCurrencyPrestige:
				return get_num_spent(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);

			case StatisticType.SpentCurrencySoft:
				return get_num_spent(KingdomManager.CURRENCY_SOFT[lineage_type]);

			case StatisticType.SpentIncomeMultiplier:
				return get_num_spent(KingdomManager.INCOME_MULTIPLIER[lineage_type]);

			case StatisticType.CurrentCurrencyPremium:
				return PlayerResourceManager.get_amount(PlayerResourceType.CurrencyPremium);

			case StatisticType.CurrentCurrencyPrestige:
				return PlayerResourceManager.get_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);

			case StatisticType.CurrentCurrencySoft:
				return PlayerResourceManager.get_amount(KingdomManager.CURRENCY_SOFT[lineage_type]);

			case StatisticType.CurrentIncomeMultiplier:
				return PlayerResourceManager.get_amount(KingdomManager.INCOME_MULTIPLIER[lineage_type]);

			// Reads live income from BuildingManager, leaving timed bonuses out, instead of a
			// saved value.
			case StatisticType.CurrentIncomeSoft:
				return get_current_income_per_second(lineage_type);

			case StatisticType.CurrentHighestLevelFranchise:
				return get_highest_level_franchise(lineage_type);

			case StatisticType.MaxCurrencyPremium:
				return get_max_amount(PlayerResourceType.CurrencyPremium);

			case StatisticType.MaxCurrencyPrestige:
				return get_max_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);

			case StatisticType.MaxCurrencySoft:
				return get_max_amount(KingdomManager.CURRENCY_SOFT[lineage_type]);

			case StatisticType.MaxIncomeMultiplier:
				return get_max_amount(KingdomManager.INCOME_MULTIPLIER[lineage_type]);

			case StatisticType.Taps:
				return get_num_taps_house(lineage_type);

			case StatisticType.TapCritical:
				return get_num_crit_taps(lineage_type);

			case StatisticType.TapCurrencySoft:
				return get_tap_currency_soft(lineage_type);

			case StatisticType.TapCurrencyGoldEmpire:
				return get_tap_currency_gold_empire(lineage_type);

			case StatisticType.TapCrateKey:
				return get_tap_crate_keys(lineage_type);

			case StatisticType.CollectedLuckyEvents:
				return get_num_lucky_events_collected(lineage_type);

			case StatisticType.UnlockedAdvisors:
				return get_num_advisors_unlocked(lineage_type);

			case StatisticType.SwappedAdvisors:
				return get_num_advisors_swapped(lineage_type);

			case StatisticType.BuildingAdvisors:
				return get_max_affecting_advisors_count(lineage_type);

			case StatisticType.PurchasedHouses:
				return get_num_purchases(lineage_type, BuildingType.House);

			case StatisticType.PurchasedFranchises:
				return get_num_purchases(lineage_type, BuildingType.Franchise);

			case StatisticType.UpgradedHouses:
				return get_num_upgrades(lineage_type, BuildingType.House);

			case StatisticType.UpgradedFranchises:
				return get_num_upgrades(lineage_type, BuildingType.Franchise);

			case StatisticType.UpgradedFood:
				return get_num_upgrades(lineage_type, FranchiseCategory.Food);

			case StatisticType.UpgradedShopping:
				return get_num_upgrades(lineage_type, FranchiseCategory.Shopping);

			case StatisticType.UpgradedEntertainment:
				return get_num_upgrades(lineage_type, FranchiseCategory.Entertainment);

			case StatisticType.UpgradedIndustrial:
				return get_num_upgrades(lineage_type, FranchiseCategory.Industrial);

			case StatisticType.UpgradedPublic:
				return get_num_upgrades(lineage_type, FranchiseCategory.Public);

			case StatisticType.UpgradedCommerce:
				return get_num_upgrades(lineage_type, FranchiseCategory.Commerce);

			// Same fixed-kingdom mapping as the global form; lineage_type plays no part in these
			// nine cases.
			case StatisticType.PurchasedHouseA:
				return get_num_house_purchases(KingdomType.DustValley);

			case StatisticType.PurchasedHouseB:
				return get_num_house_purchases(KingdomType.MotoCity);

			case StatisticType.PurchasedHouseC:
				return get_num_house_purchases(KingdomType.CapitalistHill);

			case StatisticType.PurchasedHouseD:
				return get_num_house_purchases(KingdomType.MoneyWood);

			case StatisticType.PurchasedHouseE:
				return get_num_house_purchases(KingdomType.Tapan);

			case StatisticType.PurchasedHouseF:
				return get_num_house_purchases(KingdomType.TycoonIsland);

			case StatisticType.PurchasedHouseG:
				return get_num_house_purchases(KingdomType.SkyForceOne);

			case StatisticType.PurchasedHouseH:
				return get_num_house_purchases(KingdomType.Moonwaukee);

			case StatisticType.PurchasedHouseI:
				return get_num_house_purchases(KingdomType.Marstropolis);

			case StatisticType.GildedFranchise:
				return get_num_gilded_franchise(lineage_type);

			case StatisticType.GildedTierGold:
				return get_num_gilded_tier_unlock(lineage_type, TierType.Gold);

			case StatisticType.GildedTierPlatinum:
				return get_num_gilded_tier_unlock(lineage_type, TierType.Platinum);

			// Types without a case here, such as the time or quest counters, return 0.0 even for a
			// valid lineage.
			default:
				return 0.0;
		}
	}

	/// <summary>
	/// Passes straight through to BuildingManager; nothing is saved or cached here.
	/// </summary>
	public static double get_current_income_per_second(LineageType lineage_type)
	{
		return BuildingManager.get_income_per_second_no_timed_bonus(lineage_type);
	}

	/// <summary>
	/// The table indexer throws KeyNotFoundException if the resource type has no entry.
	/// </summary>
	public static double get_max_amount(PlayerResourceType player_resource_type)
	{
		return SaveSystem.get_double(SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT[player_resource_type], 0.0);
	}

	/// <summary>
	/// Lifetime acquired amount, which grows only on positive changes made while the resource is
	/// not maxed.
	/// </summary>
	public static double get_num_acquired(PlayerResourceType player_resource_type)
	{
		return SaveSystem.get_double(SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[player_resource_type], 0.0);
	}

	/// <summary>
	/// Reads the this-level acquired key, which returns 0.0 once reset_level_stats has deleted it.
	/// </summary>
	public static double get_num_acquired_this_level(PlayerResourceType player_resource_type)
	{
		return SaveSystem.get_double(SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL[player_resource_type], 0.0);
	}

	/// <summary>
	/// The loop starts at index 1, so the first EnumList.LINEAGE_TYPE entry is never included in
	/// the sum.
	/// </summary>
	public static int get_num_advisors_swapped()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_advisors_swapped(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	/// <summary>
	/// Invalid returns 0 without a lookup. Unlike the unlocked table, the swapped table lists no
	/// Invalid entry of its own.
	/// </summary>
	public static int get_num_advisors_swapped(LineageType lineage_type)
	{
		if (lineage_type == LineageType.Invalid)
		{
			return 0;
		}
		return SaveSystem.get_int(SAVE_KEY_NUM_ADVISORS_SWAPPED[lineage_type], 0);
	}

	/// <summary>
	/// Starts from the Invalid-keyed global count and then adds each lineage after index 0; for
	/// example, a global 2 with lineage counts 5 and 3 gives 10.
	/// </summary>
	public static int get_num_advisors_unlocked()
	{
		int sum = get_num_advisors_unlocked(LineageType.Invalid);
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_advisors_unlocked(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	/// <summary>
	/// Unlike the swapped getter there is no Invalid guard here, because this table has an Invalid
	/// entry.
	/// </summary>
	public static int get_num_advisors_unlocked(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_ADVISORS_UNLOCKED[lineage_type], 0);
	}

	/// <summary>
	/// Sums completed prestiges over the lineages after index 0.
	/// </summary>
	public static int get_num_prestiges()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_prestiges(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_num_prestiges(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_PRESTIGES[lineage_type], 0);
	}

	/// <summary>
	/// Sums house taps over the lineages after index 0.
	/// </summary>
	public static int get_num_taps_house()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_taps_house(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_num_taps_house(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_TAPS_HOUSE[lineage_type], 0);
	}

	/// <summary>
	/// Sums critical taps over the lineages after index 0.
	/// </summary>
	public static int get_num_crit_taps()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_crit_taps(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_num_crit_taps(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_CRIT_TAPS_INCOME[lineage_type], 0);
	}

	/// <summary>
	/// Sums accepted lucky events over the lineages after index 0.
	/// </summary>
	public static int get_num_lucky_events_collected()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_lucky_events_collected(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_num_lucky_events_collected(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_LUCKY_EVENTS_COLLECTED[lineage_type], 0);
	}

	/// <summary>
	/// Lifetime spending, stored as a positive total of negative deltas.
	/// </summary>
	public static double get_num_spent(PlayerResourceType player_resource_type)
	{
		return SaveSystem.get_double(SAVE_KEY_PLAYER_RESOURCE_SPENT[player_resource_type], 0.0);
	}

	public static double get_num_spent_this_level(PlayerResourceType player_resource_type)
	{
		return SaveSystem.get_double(SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL[player_resource_type], 0.0);
	}

	/// <summary>
	/// Sums the per-lineage purchase key for the given building type across the lineages after
	/// index 0.
	/// </summary>
	public static int get_num_purchases(BuildingType building_type)
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_purchases(EnumList.LINEAGE_TYPE[i], building_type);
		}
		return sum;
	}

	/// <summary>
	/// Nested lookup: the lineage picks an inner table and building_type picks the key, and either
	/// indexer throws when its key is absent.
	/// </summary>
	public static int get_num_purchases(LineageType lineage_Type, BuildingType building_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_BUILDING_TYPE_PURCHASES[lineage_Type][building_type], 0);
	}

	public static int get_num_purchases(FranchiseType franchise_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_FRANCHISE_TYPE_PURCHASES[franchise_type], 0);
	}

	/// <summary>
	/// Dispatches on the building's type. Franchises read their per-FranchiseType key, houses read
	/// their per-kingdom key, and any other type gives 0. The as cast assumes a Franchise-typed
	/// building is a BuildingFranchise.
	/// </summary>
	public static int get_num_purchases(BuildingBase building)
	{
		switch (building.BuildingType)
		{
			case BuildingType.Franchise: return get_num_purchases((building as BuildingFranchise).FranchiseType);
			case BuildingType.House:	return get_num_house_purchases(building.KingdomType);
			default:					return 0;
		}
	}

	/// <summary>
	/// Per-kingdom purchase count, used by the lettered house statistics and by
	/// patch_num_purchases.
	/// </summary>
	public static int get_num_house_purchases(KingdomType kingdom_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_HOUSE_PURCHASES[kingdom_type], 0);
	}

	/// <summary>
	/// Sums lineage spin totals over the lineages after index 0.
	/// </summary>
	public static int get_num_gacha_spins()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_gacha_spins(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_num_gacha_spins(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_GACHA_SPINS[lineage_type], 0);
	}

	/// <summary>
	/// spin_type must be a tier present in that lineage's inner table.
	/// </summary>
	public static int get_num_gacha_spins(LineageType lineage_type, TierType spin_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_GACHA_SPINS_TYPE[lineage_type][spin_type], 0);
	}

	/// <summary>
	/// Sums per-lineage upgrades of the given building type over the lineages after index 0.
	/// </summary>
	public static int get_num_upgrades(BuildingType building_type)
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_upgrades(EnumList.LINEAGE_TYPE[i], building_type);
		}
		return sum;
	}

	public static int get_num_upgrades(LineageType lineage_type, BuildingType building_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_BUILDING_TYPE_UPGRADES[lineage_type][building_type], 0);
	}

	/// <summary>
	/// Keeps a running maximum that starts at 0, so if every lineage reports a lower value the
	/// result is 0.
	/// </summary>
	public static int get_highest_level_franchise()
	{
		int max_level = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			max_level = Math.Max(max_level, BuildingManager.get_highest_level(EnumList.LINEAGE_TYPE[i], BuildingType.Franchise));
		}
		return max_level;
	}

	/// <summary>
	/// Live value from BuildingManager, separate from the saved max level kept by the upgrade
	/// listener.
	/// </summary>
	public static int get_highest_level_franchise(LineageType lineage_type)
	{
		return BuildingManager.get_highest_level(lineage_type, BuildingType.Franchise);
	}

	/// <summary>
	/// Sums category upgrades over the lineages after index 0.
	/// </summary>
	public static int get_num_upgrades(FranchiseCategory franchise_category)
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_upgrades(EnumList.LINEAGE_TYPE[i], franchise_category);
		}
		return sum;
	}

	public static int get_num_upgrades(LineageType lineage_type, FranchiseCategory franchise_category)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_FRANCHISE_CATEGORY_UPGRADES[lineage_type][franchise_category], 0);
	}

	/// <summary>
	/// Per-kingdom upgrade count, which also holds upgrades of every non-franchise building in that
	/// kingdom.
	/// </summary>
	public static int get_num_house_upgrades(KingdomType kingdom_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_HOUSE_UPGRADES[kingdom_type], 0);
	}

	/// <summary>
	/// Sums gilded-level-1 counts over the lineages after index 0.
	/// </summary>
	public static int get_num_gilded_franchise()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_gilded_franchise(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	/// <summary>
	/// Reads the TierType.None slot, which only the gilded-level listener adds to, when a franchise
	/// reaches gilded level 1.
	/// </summary>
	public static int get_num_gilded_franchise(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_TIER_TYPE_UNLOCK[lineage_type][TierType.None], 0);
	}

	/// <summary>
	/// Sums one gilded tier's unlock count over the lineages after index 0.
	/// </summary>
	public static int get_num_gilded_tier_unlock(TierType gilded_tier)
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_num_gilded_tier_unlock(EnumList.LINEAGE_TYPE[i], gilded_tier);
		}
		return sum;
	}

	public static int get_num_gilded_tier_unlock(LineageType lineage_type, TierType gilded_tier)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_TIER_TYPE_UNLOCK[lineage_type][gilded_tier], 0);
	}

	/// <summary>
	/// Adds the per-lineage maxima together instead of taking the largest of them.
	/// </summary>
	public static int get_max_affecting_advisors_count()
	{
		int count = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			count += get_max_affecting_advisors_count(EnumList.LINEAGE_TYPE[i]);
		}
		return count;
	}

	/// <summary>
	/// Thin pass-through to BuildingManager; nothing is saved.
	/// </summary>
	public static int get_max_affecting_advisors_count(LineageType lineage_type)
	{
		return BuildingManager.get_max_affecting_advisors_count(lineage_type);
	}

	/// <summary>
	/// Saved highest franchise level for the lineage, 0 when nothing has been saved.
	/// </summary>
	public static int get_max_level_franchise(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_MAX_LEVEL_FRANCHISE[lineage_type], 0);
	}

	/// <summary>
	/// Returns the cached type when present and not Invalid. Otherwise it reloads from save, with
	/// FireworkFoundry as the default, and caches the result. The local named lineage holds a
	/// FranchiseType.
	/// </summary>
	public static FranchiseType get_max_level_franchise_type(LineageType lineage_type)
	{
		FranchiseType lineage = FranchiseType.Invalid;
		if (!s_max_level_franchise_type.TryGetValue(lineage_type, out lineage) || lineage == FranchiseType.Invalid)
		{
			s_max_level_franchise_type[lineage_type] = SaveSystem.get_enum(SAVE_KEY_MAX_LEVEL_FRANCHISE_TYPE[lineage_type], FranchiseType.FireworkFoundry);
		}
		return s_max_level_franchise_type[lineage_type];
	}

	/// <summary>
	/// Saved highest milestone tier, 0 until a milestone upgrade raises it.
	/// </summary>
	public static int get_max_franchise_tier(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_MAX_FRANCHISE_TIER[lineage_type], 0);
	}

	/// <summary>
	/// Same lazy pattern as the franchise-type cache, with DustValley as the default. patch usually
	/// seeds the entry, so the reload path runs only when an entry is missing or Invalid.
	/// </summary>
	public static KingdomType get_max_income_per_second_kingdom_type(LineageType lineage_type)
	{
		if (!s_max_income_per_second_kingdom_type.ContainsKey(lineage_type) || s_max_income_per_second_kingdom_type[lineage_type] == KingdomType.Invalid)
		{
			s_max_income_per_second_kingdom_type[lineage_type] = SaveSystem.get_enum(SAVE_KEY_MAX_INCOME_PER_SECOND_KINGDOM_TYPE[lineage_type], KingdomType.DustValley);
		}
		return s_max_income_per_second_kingdom_type[lineage_type];
	}

	/// <summary>
	/// Sums crate-key tap counts over the lineages after index 0.
	/// </summary>
	public static int get_tap_crate_keys()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_tap_crate_keys(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_tap_crate_keys(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_NUM_TAP_CRATE_KEY[lineage_type], 0);
	}

	/// <summary>
	/// A double because it adds awarded soft amounts; the gold-empire and crate-key tap keys count
	/// taps as ints.
	/// </summary>
	public static double get_tap_currency_soft(LineageType lineage_type)
	{
		return SaveSystem.get_double(SAVE_KEY_TAPS_CURRENCY_SOFT[lineage_type], 0.0);
	}

	/// <summary>
	/// Sums gold-empire tap counts over the lineages after index 0.
	/// </summary>
	public static int get_tap_currency_gold_empire()
	{
		int sum = 0;
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			sum += get_tap_currency_gold_empire(EnumList.LINEAGE_TYPE[i]);
		}
		return sum;
	}

	public static int get_tap_currency_gold_empire(LineageType lineage_type)
	{
		return SaveSystem.get_int(SAVE_KEY_TAPS_CURRENCY_GOLD_EMPIRE[lineage_type], 0);
	}

	/// <summary>
	/// With these Conditional attributes, calls compile only when DEBUG or UNITY_EDITOR is defined
	/// in the calling code. Otherwise the call and the evaluation of its arguments are dropped,
	/// while the method body itself is still compiled.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void increment_lucky_events(LineageType lineage_type, int count)
	{
		increment_value(SAVE_KEY_NUM_LUCKY_EVENTS_COLLECTED[lineage_type], count);
	}

	/// <summary>
	/// Debug-only call that adds count to the per-lineage purchase key only, not to any per-kingdom
	/// or per-franchise key.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void increment_purchases(LineageType lineage_type, BuildingType building_type, int count)
	{
		increment_value(SAVE_KEY_NUM_BUILDING_TYPE_PURCHASES[lineage_type][building_type], count);
	}

	/// <summary>
	/// Debug-only call that adds count to the house-tap key, and also to the critical-tap key when
	/// is_critical is set.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void increment_taps(LineageType lineage_type, int count, bool is_critical)
	{
		increment_value(SAVE_KEY_NUM_TAPS_HOUSE[lineage_type], count);
		if (is_critical)
		{
			increment_value(SAVE_KEY_NUM_CRIT_TAPS_INCOME[lineage_type], count);
		}
	}

	/// <summary>
	/// Debug-only call that adds count to one category's upgrade key, without touching the
	/// building-type or this-level counters.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public static void increment_upgrades(LineageType lineage_type, FranchiseCategory franchise_category, int count)
	{
		increment_value(SAVE_KEY_NUM_FRANCHISE_CATEGORY_UPGRADES[lineage_type][franchise_category], count);
	}

	/// <summary>
	/// Overwrites the stored unlocked count with set_int instead of adding to it. Invalid is
	/// accepted here because the unlocked table has an Invalid entry.
	/// </summary>
	public static void patch_num_advisors(LineageType lineage_type, int num_unlocked)
	{
		SaveSystem.set_int(SAVE_KEY_NUM_ADVISORS_UNLOCKED[lineage_type], num_unlocked);
	}

	/// <summary>
	/// Backfills a missing purchase count. A building with Level above 0 whose count is still 0
	/// gets exactly one, a non-zero count is never changed, and other building types are ignored.
	/// </summary>
	public static void patch_num_purchases(BuildingBase building)
	{
		switch (building.BuildingType)
		{
			case BuildingType.Franchise:
			{
				FranchiseType franchise_type = (building as BuildingFranchise).FranchiseType;
				if (get_num_purchases(franchise_type) == 0 && building.Level > 0)
				{
					increment_value(SAVE_KEY_NUM_FRANCHISE_TYPE_PURCHASES[franchise_type]);
				}
				break;
			}
			case BuildingType.House:
			{
				if (get_num_house_purchases(building.KingdomType) == 0 && building.Level > 0)
				{
					increment_value(SAVE_KEY_NUM_HOUSE_PURCHASES[building.KingdomType]);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Each patch call names an unsuffixed key and the first-lineage (Earth or A) key it maps to,
	/// with SavePatchType.CopyOld. How values are copied is up to SaveSystem.
	/// </summary>
	private static void patch()
	{
		// Lineage-split franchise, tier, income-kingdom and tap keys take their Earth values from
		// the single-name keys.
		SaveSystem.patch_int("Statistics::MaxLevelFranchiseType", SAVE_KEY_MAX_LEVEL_FRANCHISE_TYPE[LineageType.Earth], SavePatchType.CopyOld);
		SaveSystem.patch_int("Statistics::MaxLevelFranchiseLevel", SAVE_KEY_MAX_LEVEL_FRANCHISE[LineageType.Earth], SavePatchType.CopyOld);
		SaveSystem.patch_int("Statistics::MaxFranchiseTier", SAVE_KEY_MAX_FRANCHISE_TIER[LineageType.Earth], SavePatchType.CopyOld);
		SaveSystem.patch_int("Statistics::MaxIncomePerSecondKingdomType", SAVE_KEY_MAX_INCOME_PER_SECOND_KINGDOM_TYPE[LineageType.Earth], SavePatchType.CopyOld);
		// The Invalid entry of the unlocked-advisor table takes its value from a key name ending
		// in Invalid.
		SaveSystem.patch_int("Statistics::NumAdvisorsUnlockedInvalid", SAVE_KEY_NUM_ADVISORS_UNLOCKED[LineageType.Invalid], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::TapsCurrencySoft", SAVE_KEY_TAPS_CURRENCY_SOFT[LineageType.Earth], SavePatchType.CopyOld);

		// Resource tables take their A-variant prestige, soft and multiplier values from
		// single-name keys, in the same way for max, acquired and spent.
		SaveSystem.patch_double("Statistics::MaxCurrencyPrestige", SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT[PlayerResourceType.CurrencyPrestigeA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::MaxCurrencySoft", SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT[PlayerResourceType.CurrencySoftA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::MaxIncomeMultiplier", SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT[PlayerResourceType.IncomeMultiplierA], SavePatchType.CopyOld);

		SaveSystem.patch_double("Statistics::AcquiredCurrencyPrestige", SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[PlayerResourceType.CurrencyPrestigeA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::AcquiredCurrencySoft", SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[PlayerResourceType.CurrencySoftA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::AcquiredIncomeMultiplier", SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[PlayerResourceType.IncomeMultiplierA], SavePatchType.CopyOld);

		SaveSystem.patch_double("Statistics::AcquiredLevelCurrencyPrestige", SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL[PlayerResourceType.CurrencyPrestigeA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::AcquiredLevelCurrencySoft", SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL[PlayerResourceType.CurrencySoftA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::AcquiredLevelIncomeMultiplier", SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL[PlayerResourceType.IncomeMultiplierA], SavePatchType.CopyOld);

		SaveSystem.patch_double("Statistics::SpentCurrencyPrestige", SAVE_KEY_PLAYER_RESOURCE_SPENT[PlayerResourceType.CurrencyPrestigeA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::SpentCurrencySoft", SAVE_KEY_PLAYER_RESOURCE_SPENT[PlayerResourceType.CurrencySoftA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::SpentIncomeMultiplier", SAVE_KEY_PLAYER_RESOURCE_SPENT[PlayerResourceType.IncomeMultiplierA], SavePatchType.CopyOld);

		SaveSystem.patch_double("Statistics::SpentLevelCurrencyPrestige", SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL[PlayerResourceType.CurrencyPrestigeA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::SpentLevelCurrencySoft", SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL[PlayerResourceType.CurrencySoftA], SavePatchType.CopyOld);
		SaveSystem.patch_double("Statistics::SpentLevelIncomeMultiplier", SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL[PlayerResourceType.IncomeMultiplierA], SavePatchType.CopyOld);

		// Seeds the income-kingdom cache for each lineage after index 0 from the saved value, so
		// later reads and comparisons need no reload.
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
			KingdomType kingdom_type = SaveSystem.get_enum(SAVE_KEY_MAX_INCOME_PER_SECOND_KINGDOM_TYPE[lineage_type], KingdomType.DustValley);
			// Checks that the saved kingdom belongs to this lineage. The DustValley default, for
			// example, is kept only if KingdomManager assigns it to the lineage; otherwise the
			// first kingdom in KINGDOMS for the lineage is used.
			if (KingdomManager.get_lineage_type(kingdom_type) != lineage_type)
			{
				kingdom_type = KingdomManager.KINGDOMS[lineage_type].first();
			}
			s_max_income_per_second_kingdom_type[lineage_type] = kingdom_type;
		}
	}

	/// <summary>
	/// Deletes every this-level key so the getters and properties read their zero defaults until
	/// new events add to them.
	/// </summary>
	private static void reset_level_stats()
	{
		foreach (KeyValuePair<PlayerResourceType, string> entry in SAVE_KEY_PLAYER_RESOURCE_ACQUIRED_THIS_LEVEL)
		{
			// Entries whose key string is null or empty are skipped, so delete_key is called only
			// with real key names.
			if (!string.IsNullOrEmpty(entry.Value))
			{
				SaveSystem.delete_key(entry.Value, SaveKeyType.Other);
			}
		}

		foreach (KeyValuePair<PlayerResourceType, string> entry in SAVE_KEY_PLAYER_RESOURCE_SPENT_THIS_LEVEL)
		{
			if (!string.IsNullOrEmpty(entry.Value))
			{
				SaveSystem.delete_key(entry.Value, SaveKeyType.Other);
			}
		}

		// The single this-level counters are deleted as well: offerwall sum, franchise upgrades,
		// offerwall completions and videos.
		SaveSystem.delete_key(SAVE_KEY_NUM_ACQUIRED_OFFERWALL_THIS_LEVEL, SaveKeyType.Other);
		SaveSystem.delete_key(SAVE_KEY_NUM_FRANCHISE_UPGRADES_THIS_LEVEL, SaveKeyType.Other);
		SaveSystem.delete_key(SAVE_KEY_NUM_OFFER_WALL_COMPLETED_THIS_LEVEL, SaveKeyType.Other);
		SaveSystem.delete_key(SAVE_KEY_NUM_VIDEOS_COMPLETED_THIS_LEVEL, SaveKeyType.Other);
	}

	/// <summary>
	/// Read, add and write with a missing key read as 0, so a first call with the default delta of
	/// 1 stores 1. The read and the write are separate steps, so callers are not isolated from each
	/// other.
	/// </summary>
	private static void increment_value(string save_key, int delta = 1)
	{
		SaveSystem.set_int(save_key, SaveSystem.get_int(save_key, 0) + delta);
	}

	/// <summary>
	/// Double form, used for currency amounts such as resource deltas; a missing key starts from
	/// 0.0.
	/// </summary>
	private static void increment_value(string save_key, double delta)
	{
		SaveSystem.set_double(save_key, SaveSystem.get_double(save_key, 0.0) + delta);
	}

	/// <summary>
	/// Float form, using SaveSystem's float getter and setter.
	/// </summary>
	private static void increment_value(string save_key, float delta)
	{
		SaveSystem.set_float(save_key, SaveSystem.get_float(save_key, 0.0F) + delta);
	}

	/// <summary>
	/// Subscribes static handlers to each game event this class tracks. No handler is ever
	/// unsubscribed here, so the statistics stay live for the whole process.
	/// </summary>
	private static void add_listeners()
	{
		AdSystem.OnRewardGrantedEvent += on_incentivized_award_points_listener;
		AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
		AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
		BuildingBase.on_building_purchase_event += on_building_purchase_listener;
		BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
		BuildingFranchise.on_franchise_gilded_level_event += on_franchise_gilded_level_listener;
		BuildingFranchise.on_franchise_gilded_tier_event += on_franchise_gilded_tier_listener;
		BuildingHouse.on_house_tap_event += on_house_tap_listener;
		GCFacebookManager.on_app_request_completed_event += on_app_request_completed_listener;
		LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
		PlayerManager.on_player_level_changed_event += on_player_level_changed_listener;
		PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
		PlayerResource.on_resource_changed_event += on_player_resource_changed_listener;
		ProductBase.on_purchased_event += on_product_purchased_listener;
		ProfitBoostManager.on_profit_boost_changed_event += on_profit_boost_change_listener;
		QuestBase.on_quest_complete_event += on_quest_complete_listener;
		RewardBase.on_reward_claim_event += on_reward_claim_listener;
		TournamentReward.on_tournament_reward_claim_event += on_tournament_reward_claim_listener;
	}

	/// <summary>
	/// Grants with a reward amount of zero or less are ignored and count as neither an offerwall
	/// completion nor a video.
	/// </summary>
	private static void on_incentivized_award_points_listener(ref RewardInfo info)
	{
		if (info.m_reward_amount <= 0)
		{
			return;
		}

		// The offerwall flag picks which pair of counters is bumped; each pair holds a lifetime
		// key and a this-level key.
		if (info.m_is_offerwall)
		{
			increment_value(SAVE_KEY_NUM_OFFER_WALL_COMPLETED, 1);
			increment_value(SAVE_KEY_NUM_OFFER_WALL_COMPLETED_THIS_LEVEL, 1);
		}
		else
		{
			increment_value(SAVE_KEY_NUM_VIDEOS_COMPLETED, 1);
			increment_value(SAVE_KEY_NUM_VIDEOS_COMPLETED_THIS_LEVEL, 1);
		}
	}

	/// <summary>
	/// A single event can report both an unlock and a level-up, and each flag is handled on its
	/// own, so both counters can move together.
	/// </summary>
	private static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
	{
		if (is_new_unlock)
		{
			increment_value(SAVE_KEY_NUM_ADVISORS_UNLOCKED[advisor.LineageType], 1);
		}

		if (is_new_level)
		{
			// Only AdvisorSource.Shop counts as a shop level-up; any other source, including ones
			// added later, counts as gacha.
			increment_value((source == AdvisorSource.Shop ? SAVE_KEY_NUM_ADVISORS_LEVEL_UP_SHOP : SAVE_KEY_NUM_ADVISORS_LEVEL_UP_GACHA), 1);
		}
	}

	/// <summary>
	/// A swap is counted only when the slot held an advisor and receives another. Filling an empty
	/// slot or clearing a slot is not a swap.
	/// </summary>
	private static void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
	{
		if (new_advisor != null && old_advisor != null)
		{
			increment_value(SAVE_KEY_NUM_ADVISORS_SWAPPED[lineage_type], 1);
		}
	}

	/// <summary>
	/// Routes each resource change to the acquired or spent totals by the sign of delta, then
	/// applies source-specific counters whatever the sign. A delta of zero skips the first part but
	/// still runs the source branches with zero.
	/// </summary>
	private static void on_player_resource_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		// Gains made while the resource reports IsMaxed are not counted as acquired. They also
		// skip the max-amount check, and the else branch does not catch them because delta is
		// positive.
		if (delta > 0 && !player_resource.IsMaxed)
		{
			increment_value(SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[player_resource.PlayerResourceType], delta);

			if (player_resource.PlayerResourceType == PlayerResourceType.CurrencyPremium && source == PlayerResourceSource.Tapjoy)
			{
				increment_value(SAVE_KEY_OFFER_WALL_CURRENCY_PREMIUM, delta);
			}

			// Keeps a high-water mark that is only checked on counted gains; for example, an
			// Amount of 500 against a stored max of 400 saves 500.
			if (player_resource.Amount > get_max_amount(player_resource.PlayerResourceType))
			{
				SaveSystem.set_double(SAVE_KEY_PLAYER_RESOURCE_MAX_AMOUNT[player_resource.PlayerResourceType], player_resource.Amount);
			}
		}
		else if (delta < 0)
		{
			// Spending is stored as a positive magnitude, so a delta of -30 adds 30.
			increment_value(SAVE_KEY_PLAYER_RESOURCE_SPENT[player_resource.PlayerResourceType], -delta);

			// Soft-currency spending is also split by upgrade source. Other sources count only
			// toward the general spent total.
			if (PlayerResourceManager.is_currency_soft(player_resource.PlayerResourceType))
			{
				if (source == PlayerResourceSource.UpgradeFranchise)
				{
					increment_value(SAVE_KEY_UPGRADE_FRANCHISE_CURRENCY_SOFT, -delta);
				}
				else if (source == PlayerResourceSource.UpgradeHouse)
				{
					increment_value(SAVE_KEY_UPGRADE_HOUSE_CURRENCY_SOFT, -delta);
				}
			}
		}

		// These branches add the signed delta, so a negative change from one of these sources
		// lowers the counter; for example, -5 from the refund source subtracts 5.
		if (source == PlayerResourceSource.Tapjoy)
		{
			increment_value(SAVE_KEY_NUM_ACQUIRED_OFFERWALL_THIS_LEVEL, delta);
		}
		else if (source == PlayerResourceSource.PushNotificationRefund)
		{
			increment_value(SAVE_KEY_NUM_CURRENCY_PREMIUM_REFUND, delta);
		}
		else if (source == PlayerResourceSource.ProductGacha && player_resource.PlayerResourceType == PlayerResourceType.CurrencyPremium)
		{
			increment_value(SAVE_KEY_NUM_CURRENCY_PREMIUM_GACHA, delta);
		}
		else if (source == PlayerResourceSource.Facebook && player_resource.PlayerResourceType == PlayerResourceType.CrateKey)
		{
			increment_value(SAVE_KEY_NUM_ACQUIRED_CRATE_KEY_FACEBOOK, delta);
		}
	}

	/// <summary>
	/// The prestige lineage comes from the resource type of the prestige currency delta, not from
	/// the player's current kingdom.
	/// </summary>
	private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
	{
		LineageType lineage_type = KingdomManager.get_lineage_type(currency_prestige_delta.PlayerResourceType);
		increment_value(SAVE_KEY_NUM_PRESTIGES[lineage_type], 1);
	}

	/// <summary>
	/// Every tap adds one to the lineage's tap count. The awarded resource then picks at most one
	/// more counter, and a critical tap adds one more.
	/// </summary>
	private static void on_house_tap_listener(BuildingHouse.TapInfo tap_info)
	{
		LineageType lineage_type = tap_info.House.LineageType;
		increment_value(SAVE_KEY_NUM_TAPS_HOUSE[lineage_type], 1);

		// Soft currency adds the awarded amount, while gold-empire and crate-key taps add one per
		// tap. Any other resource adds only to the general tap count.
		if (tap_info.PlayerResourceType == KingdomManager.CURRENCY_SOFT[lineage_type])
		{
			increment_value(SAVE_KEY_TAPS_CURRENCY_SOFT[lineage_type], tap_info.Amount);
		}
		else if (tap_info.PlayerResourceType == PlayerResourceType.CurrencyGoldEmpire)
		{
			increment_value(SAVE_KEY_TAPS_CURRENCY_GOLD_EMPIRE[lineage_type]);
		}
		else if (tap_info.PlayerResourceType == PlayerResourceType.CrateKey)
		{
			increment_value(SAVE_KEY_NUM_TAP_CRATE_KEY[lineage_type]);
		}

		// The critical check is separate from the resource branch, so a critical soft-currency tap
		// updates three keys.
		if (tap_info.IsCritical)
		{
			increment_value(SAVE_KEY_NUM_CRIT_TAPS_INCOME[lineage_type]);
		}
	}

	/// <summary>
	/// Counts one per completed request, however many friend ids it went to. Request types other
	/// than the crate-key one are ignored.
	/// </summary>
	private static void on_app_request_completed_listener(List<string> friend_ids, string app_request_type)
	{
		// Matching uses the cached string name of PlayerResourceType.CrateKey, so the request type
		// string must match that name exactly.
		if (EnumCache.PLAYER_RESOURCE_TYPE[PlayerResourceType.CrateKey] == app_request_type)
		{
			increment_value(SAVE_KEY_NUM_SENT_REQUESTS_CRATE_KEY, 1);
		}
	}

	/// <summary>
	/// Each purchase adds one to its per-kingdom or per-franchise key and always to the per-lineage
	/// building-type key.
	/// </summary>
	private static void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		BuildingType building_type = building.BuildingType;
		LineageType lineage_type = building.LineageType;

		if (building_type == BuildingType.House)
		{
			// The as casts assume a House-typed building is a BuildingHouse and a Franchise-typed
			// one is a BuildingFranchise; otherwise the cast yields null and the property access
			// throws.
			increment_value(SAVE_KEY_NUM_HOUSE_PURCHASES[(building as BuildingHouse).KingdomType]);
		}

		if (building_type == BuildingType.Franchise)
		{
			increment_value(SAVE_KEY_NUM_FRANCHISE_TYPE_PURCHASES[(building as BuildingFranchise).FranchiseType]);
		}

		increment_value(SAVE_KEY_NUM_BUILDING_TYPE_PURCHASES[lineage_type][building_type]);
	}

	/// <summary>
	/// Counts upgrade levels and then updates three records in order: the saved max franchise level
	/// and type, the saved max milestone tier, and the highest-income kingdom for the building's
	/// lineage.
	/// </summary>
	private static void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		BuildingType building_type 		= building.BuildingType;
		LineageType lineage_type 		= building.LineageType;
		KingdomType kingdom_type 		= building.KingdomType;
		int current_level				= building.Level;
		int current_tier				= building.Tier;

		// An Invalid building type returns early, before any upgrade count and before the
		// max-level, tier and income checks.
		if (building_type == BuildingType.Invalid)
		{
			return;
		}

		// The step from level 0 is not counted as an upgrade. Going from 0 to 3 with Count 3 gives
		// 3 - 3 = 0, so 2 are counted; going from 5 to 8 counts all 3, and a single step from 0 to
		// 1 counts none.
		int number_to_increment = upgrade_info.Count;
		if (current_level - number_to_increment == 0)
		{
			number_to_increment--;
		}

		if (number_to_increment > 0)
		{
			// Franchises add to their category key and to the this-level franchise counter, using
			// the category from the building's Definition.
			if (building_type == BuildingType.Franchise)
			{
				increment_value(SAVE_KEY_NUM_FRANCHISE_CATEGORY_UPGRADES[lineage_type][(building as BuildingFranchise).Definition.FranchiseCategory], number_to_increment);
				increment_value(SAVE_KEY_NUM_FRANCHISE_UPGRADES_THIS_LEVEL, number_to_increment);
			}
			else
			{
				// Every other valid building type is counted as a house upgrade under the
				// building's kingdom.
				increment_value(SAVE_KEY_NUM_HOUSE_UPGRADES[kingdom_type], number_to_increment);
			}

			increment_value(SAVE_KEY_NUM_BUILDING_TYPE_UPGRADES[lineage_type][building_type], number_to_increment);
		}

		// Special Conditions
		if (building_type == BuildingType.Franchise && current_level > get_max_level_franchise(lineage_type))
		{
			// Uses a strict greater-than against the saved max, so reaching the same level on
			// another franchise keeps the first franchise as the recorded type.
			SaveSystem.set_int(SAVE_KEY_MAX_LEVEL_FRANCHISE[lineage_type], current_level);

			// The cache and the save key are written together, so get_max_level_franchise_type
			// returns the new type without reloading.
			s_max_level_franchise_type[lineage_type] = ((building as BuildingFranchise).FranchiseType);
			SaveSystem.set_enum(SAVE_KEY_MAX_LEVEL_FRANCHISE_TYPE[lineage_type], s_max_level_franchise_type[lineage_type]);
		}

		// The tier record moves only on milestone upgrades that exceed the saved tier. Tiers
		// reached without IsMilestone are not recorded here.
		if (building_type == BuildingType.Franchise && upgrade_info.IsMilestone && current_tier > get_max_franchise_tier(lineage_type))
		{
			SaveSystem.set_int(SAVE_KEY_MAX_FRANCHISE_TIER[lineage_type], current_tier);

			// The null check stops the raise from throwing when nothing is subscribed to the
			// event.
			if (on_max_franchise_tier_changed_event != null)
			{
				on_max_franchise_tier_changed_event();
			}
		}

		// Compares live income per second of the upgraded building's kingdom with the cached best
		// kingdom for the lineage, loading the cache first if needed.
		KingdomType max_ips_kingdom_type = get_max_income_per_second_kingdom_type(lineage_type);
		// Only a strictly higher income replaces the record, so a tie keeps the existing kingdom.
		if (kingdom_type != max_ips_kingdom_type && KingdomManager.get_income_per_second(kingdom_type) > KingdomManager.get_income_per_second(max_ips_kingdom_type))
		{
			s_max_income_per_second_kingdom_type[lineage_type] = kingdom_type;
			SaveSystem.set_enum(SAVE_KEY_MAX_INCOME_PER_SECOND_KINGDOM_TYPE[lineage_type], kingdom_type);
		}
	}

	/// <summary>
	/// Only the step to gilded level 1 counts, so each franchise adds to the TierType.None slot
	/// once, however many gilded levels it gains later.
	/// </summary>
	private static void on_franchise_gilded_level_listener(BuildingFranchise franchise, int gilded_level)
	{
		if (gilded_level == 1)
		{
			increment_value(SAVE_KEY_NUM_TIER_TYPE_UNLOCK[franchise.LineageType][TierType.None]);
		}
	}

	/// <summary>
	/// Every gilded-tier event adds to its tier's slot in the franchise's lineage table.
	/// </summary>
	private static void on_franchise_gilded_tier_listener(BuildingFranchise franchise, TierType gilded_tier)
	{
		increment_value(SAVE_KEY_NUM_TIER_TYPE_UNLOCK[franchise.LineageType][gilded_tier]);
	}

	/// <summary>
	/// Any player-level change clears all this-level statistics through reset_level_stats.
	/// </summary>
	private static void on_player_level_changed_listener()
	{
		reset_level_stats();
	}

	/// <summary>
	/// Only ProductAdvisorGachaSpin purchases count. Each adds one to the lineage total and one to
	/// its tier's key, so the tier counts add up to the total when every spin is recorded here.
	/// </summary>
	private static void on_product_purchased_listener(ProductBase product, ProductSource source)
	{
		ProductAdvisorGachaSpin product_spin = product as ProductAdvisorGachaSpin;
		if (product_spin != null)
		{
			increment_value(SAVE_KEY_NUM_GACHA_SPINS[product_spin.LineageType]);
			increment_value(SAVE_KEY_NUM_GACHA_SPINS_TYPE[product_spin.LineageType][product_spin.TierType]);
		}
	}

	/// <summary>
	/// Only activations are counted; deactivation events and the cost data are ignored.
	/// </summary>
	private static void on_profit_boost_change_listener(LineageType lineage_type, bool is_active, PlayerResourceChangeData cost)
	{
		if (is_active)
		{
			increment_value(SAVE_KEY_NUM_PROFIT_BOOST, 1);
		}
	}

	/// <summary>
	/// The lineage of the lucky event picks the key, and each accepted event adds exactly one.
	/// </summary>
	private static void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
	{
		increment_value(SAVE_KEY_NUM_LUCKY_EVENTS_COLLECTED[lucky_event.LineageType]);
	}

	private static void on_quest_complete_listener(QuestBase quest)
	{
		increment_value(SAVE_KEY_NUM_QUESTS_COMPLETE, 1);
	}

	/// <summary>
	/// Tournament-sourced claims return early, so they never reach the crate counters; the
	/// tournament claim listener counts them instead.
	/// </summary>
	private static void on_reward_claim_listener(RewardBase reward)
	{
		if (reward.Source == RewardSouce.Tournament)
			return;
		
		increment_value(SAVE_KEY_NUM_REWARD_CRATES, 1);
		// The gold check is independent of the source check, so a gold daily gift adds to the
		// total, gold and daily-gift keys.
		if (reward.TierType == TierType.Gold)
		{
			increment_value(SAVE_KEY_NUM_REWARD_CRATES_GOLD, 1);
		}
		if (reward.Source == RewardSouce.DailyGift)
		{
			increment_value(SAVE_KEY_NUM_REWARD_CRATES_DAILY_GIFT, 1);
		}
		else if (reward.Source == RewardSouce.Quest)
		{
			increment_value(SAVE_KEY_NUM_REWARD_CRATES_QUEST, 1);
		}
	}

	/// <summary>
	/// Adds one to the lifetime tournament claim count and one to the percentile key for the
	/// current standing.
	/// </summary>
	private static void on_tournament_reward_claim_listener(TournamentReward tournament_reward)
	{
		increment_value(SAVE_KEY_NUM_TOURNAMENT_REWARD, 1);
		// The percentile is read from TournamentManager when the claim happens, and the table
		// indexer throws if that percentile has no key.
		increment_value(SAVE_KEY_TOURNAMENT_PERCENTILE[TournamentManager.CurrentPercentile], 1);
	}
}
