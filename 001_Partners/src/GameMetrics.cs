using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// @file
/// @defgroup metrics Metrics
/// @{
/// @defgroup metricsgameplay Gameplay Metrics
/// @{
/// ------------ Gameplay ------------
/// @see GameMetrics.on_achievement_claimed_listener()
/// @see GameMetrics.on_achievement_tier_complete_listener()
/// @see GameMetrics.on_advisor_count_changed_listener()
/// @see GameMetrics.on_advisor_activated_listener()
/// @see GameMetrics.on_building_purchased_listener()
/// @see GameMetrics.on_building_upgraded_listener()
/// @see GameMetrics.on_daily_gift_collected_listener()
/// @see GameMetrics.on_festival_watch_click_listener()
/// @see GameMetrics.on_franchise_gilded_tier_listener()
/// @see GameMetrics.on_franchise_palette_changed_listener()
/// @see GameMetrics.on_gacha_user_choice_listener()
/// @see GameMetrics.on_kingdom_progression_listener()
/// @see GameMetrics.on_lucky_event_accepted_listener()
/// @see GameMetrics.on_lucky_event_watch_click_listener()
/// @see GameMetrics.on_notifications_toggled_listener()
/// @see GameMetrics.on_not_enough_currency_button_click_listner()
/// @see GameMetrics.on_offline_income_watch_click_listener()
/// @see GameMetrics.on_reward_watch_click_listener()
/// @see GameMetrics.on_video_incent_watch_click_listener()
/// @see GameMetrics.on_internal_interstitial_show_listener()
/// @see GameMetrics.on_popup_show_listener()
/// @see GameMetrics.on_popup_dismiss_listener()
/// @see GameMetrics.on_screen_show_listener()
/// @see GameMetrics.on_screen_dismiss_listener()
/// @see GameMetrics.on_offer_wall_clicked_listener()
/// @see GameMetrics.on_toast_show_tweens_finished_listener()
/// @see GameMetrics.on_toast_click_listener()
/// @see GameMetrics.on_profit_boost_changed_listener()
/// @see GameMetrics.on_quest_complete_listener()
/// @see GameMetrics.on_rate_us_decline_click_listener()
/// @see GameMetrics.on_rate_us_feedback_click_listener()
/// @see GameMetrics.on_rate_us_rate_click_listener()
/// @see GameMetrics.on_reward_claim_listener()
/// @see GameMetrics.on_settings_feedback_click_listener()
/// @see GameMetrics.on_number_format_click_listener()
/// @see GameMetrics.on_facebook_requests_accepted_listener()
/// @see GameMetrics.on_rebuild_listener()
/// @see GameMetrics.on_crate_key_changed_listener()
/// @see GameMetrics.on_currency_festival_changed_listener()
/// @see GameMetrics.on_currency_gold_empire_changed_listener()
/// @see GameMetrics.on_currency_premium_changed_listener()
/// @see GameMetrics.on_currency_prestige_changed_listener()
/// @see GameMetrics.on_currency_soft_changed_listener()
/// @see GameMetrics.on_token_changed_listener()
/// @see GameMetrics.on_vip_changed_listener()
/// @see GameMetrics.on_product_advisor_gacha_spin_purchased()
/// @see GameMetrics.on_product_coupon_claimed_listener()
/// @see GameMetrics.on_product_iap_purchased()
/// @see GameMetrics.on_product_reward_crate_purchased()
/// @see GameMetrics.on_product_player_resource_purchased()
/// @see GameMetrics.on_product_shop_purchased()
/// @see GameMetrics.on_perk_activated_listener()
/// @see GameMetrics.on_player_level_changed_listener()
/// @see GameMetrics.on_player_prestige_complete_listener()
/// @see GameMetrics.on_shop_hyperlink_click_listener()
/// @see GameMetrics.on_tournament_enroll_listener()
/// @see GameMetrics.on_tournament_reward_claim_listener()
/// @see GameMetrics.on_tutorial_show_listener()
/// @see GameMetrics.on_tutorial_skip_listener()
/// @see GameMetrics.on_feature_info_dismiss_listener()
/// @see GameMetrics.on_game_notification_processed_listener()
/// @see GameMetrics.on_push_notification_processed_listener()
/// @see GameMetrics.on_incentivized_dismissed_listener()
/// @see GameMetrics.on_incentivized_award_points_listener()
/// @see GameMetrics.on_app_invite_completed_listener()
/// @see GameMetrics.on_app_request_completed_listener()
/// @see GameMetrics.on_gold_empire_advisor_claimed_listener()
/// @}

/// @to_docs{builds}{
/// This document contains all of the metric events that exist within the game at the time of building the documentation.
/// All data elements are set automatically unless specified otherwise.
/// @addtogroup metrics
/// @version 1.3
/// @date 2/8/17
/// @}

/// @to_docs{revisions}{
/// @addtogroup metrics
/// @version 1.2.7 Old metrics document.
/// @date April 2014
/// @}

/// <summary>
/// Manage metric events that track various core features of game play.<br/>
/// @see MetricManager
/// @ingroup metrics
/// </summary>
public class GameMetrics : MonoBehaviourSingleton<GameMetrics>
{
#region Constants
	//--------------------------------------------------------------------------
	/// Time in seconds that should pass between Happiness and Retention event tracks.
	private const float HEARTBEAT_RATE = 600f;
	/// Number of seconds between each attempt at a heartbeat send.
	private const float HEARTBEAT_POLL_RATE = 30f;

	/// Maximum number of seconds after a level up for max franchise tier to be ready to track a metric.
	private const float MAX_FRANCHISE_TIER_DELAY = 5f;
	
	/// Save key to store the current heartbeat seconds remaining until resetting to HEARTBEAT_RATE.
	private const string SAVE_KEY_HEARTBEAT_SECONDS_REMAINING = "GameMetrics::HeartbeatSecondsRemaining";
	/// Save key to store the number of premium currency IAP to count towards next premium purchase attempt.
	private const string SAVE_KEY_AMOUNT_PENDING_IAP = "GameMetrics::AmountPendingIAP";

	//--------------------------------------------------------------------------
	// Constant to identify different metric event types.
	private const string SUBTYPE_1_FACEBOOK				= "Facebook";
	private const string SUBTYPE_1_FEEDBACK				= "Feedback";
	private const string SUBTYPE_1_FREE_OFFERS			= "FreeOffers";
	private const string SUBTYPE_1_GAMEPLAY				= "Gameplay";
	private const string SUBTYPE_1_MONETIZATION			= "Monetization";
	private const string SUBTYPE_1_NOTIFICATION			= "Notifications";
	private const string SUBTYPE_1_RESOURCES			= "Resources";
	private const string SUBTYPE_1_UI					= "UI";

	private const string SUBTYPE_2_ADVISORS				= "Advisors";
	private const string SUBTYPE_2_BUSINESS_BONUS		= "BusinessBonus";
	private const string SUBTYPE_2_CROSS_PROMO			= "CrossPromo";
	private const string SUBTYPE_2_DAILY_GIFT			= "DailyGift";
	private const string SUBTYPE_2_DIALOGS				= "Dialogs";
	private const string SUBTYPE_2_FUNNELS				= "Funnels";
	private const string SUBTYPE_2_GAME_CENTER			= "GameCenter";
	private const string SUBTYPE_2_GOLD_EMPIRE			= "GoldEmpire";
	private const string SUBTYPE_2_GOOGLE_PLAY_GAMES	= "GooglePlayGames";
	private const string SUBTYPE_2_HUD					= "HUD";
	private const string SUBTYPE_2_PROGRESSION			= "Progression";
	private const string SUBTYPE_2_QUEST					= "Quest";
	private const string SUBTYPE_2_RATE_US				= "RateUs";
	private const string SUBTYPE_2_STARTER_PACK			= "StarterPack";
	private const string SUBTYPE_2_TOASTS				= "Toasts";
	private const string SUBTYPE_2_TOURNAMENT			= "Tournament";

	private const string SUBTYPE_3_ACHIEVEMENTS				= "Achievements";
	private const string SUBTYPE_3_ADVISOR_COLLECTION		= "AdvisorCollection";
	private const string SUBTYPE_3_CONFIRMATION				= "Confirmation";
	private const string SUBTYPE_3_CURRENCY_PREMIUM_REWARDS	= "GemRewards";
	private const string SUBTYPE_3_CRATE_KEY_REWARDS		= "CrateKeyRewards";
	private const string SUBTYPE_3_BUSINESS					= "Business";
	private const string SUBTYPE_3_BUSINESS_BONUS			= "BusinessBonus";
	private const string SUBTYPE_3_FEATURE_INFO				= "FeatureInfo";
	private const string SUBTYPE_3_FESTIVAL					= "Festival";
	private const string SUBTYPE_3_GAMEPLAY					= "Gameplay";
	private const string SUBTYPE_3_HOUSE					= "House";
	private const string SUBTYPE_3_LEADERBOARDS				= "Leaderboards";
	private const string SUBTYPE_3_MENU						= "Menu";
	private const string SUBTYPE_3_OFFER_WALL				= "OfferWall";
	private const string SUBTYPE_3_PROFIT_BOOST				= "ProfitBoost";
	private const string SUBTYPE_3_PROMO						= "Promo";
	private const string SUBTYPE_3_REWARD_VAULT				= "RewardVault";
	private const string SUBTYPE_3_SHOP						= "Shop";
	private const string SUBTYPE_3_TUTORIAL					= "Tutorial";

	//--------------------------------------------------------------------------
	// Key to search the AdditionalFields data for in each metric event.
	private const string DATA_KEY_ADVISOR_ADJECENT			= "AdjacentAdvisors";
	private const string DATA_KEY_ADVISOR_COUNT			= "TotalCount";
	private const string DATA_KEY_ADVISOR_COUNT_GACHA		= "GachaCount";
	private const string DATA_KEY_ADVISOR_COUNT_SHOP		= "ShopCount";
	private const string DATA_KEY_ADVISOR_COUNT_SHOP_DAY	= "ShopCountDaily";
	private const string DATA_KEY_ADVISOR_ID				= "AdvisorID";
	private const string DATA_KEY_ADVISOR_SWAPPED_IN		= "AdvisorSwappedIn";
	private const string DATA_KEY_ADVISOR_SWAPPED_OUT		= "AdvisorSwappedOut";
	private const string DATA_KEY_AMOUNT					= "Amount";
	private const string DATA_KEY_AMOUNT_PENDING_IAP		= "AmountPendingIAP";
	private const string DATA_KEY_AVAILABLE					= "Available";
	private const string DATA_KEY_BIZ_BONUS_TYPE			= "BizBonusType";
	private const string DATA_KEY_CITY_ID					= "CityID";
	private const string DATA_KEY_COMPLETION_ORDER			= "CompletionOrder";
	private const string DATA_KEY_COMPLETION_TYPE			= "CompletionType";
	private const string DATA_KEY_CONSECUTIVE_DAYS			= "ConsecutiveDays";
	private const string DATA_KEY_COST						= "Cost";
	private const string DATA_KEY_COUNTRY_CODE				= "CountryCode";
	private const string DATA_KEY_COUNTRY_NAME				= "CountryName";
	private const string DATA_KEY_CURRENCY_PREMIUM_REFUND	= "GemRefund";
	private const string DATA_KEY_CURRENT_DATE				= "Date";
	private const string DATA_KEY_CURRENT_TIME				= "CurrentTime";
	private const string DATA_KEY_DAY_NUMBER				= "DayNumber";
	private const string DATA_KEY_DECLINED					= "Declined";
	private const string DATA_KEY_EARNED					= "Earned";
	private const string DATA_KEY_ENABLED					= "Enabled";
	private const string DATA_KEY_EXPIRED					= "Expired";
	private const string DATA_KEY_FEATURE_STATE				= "FeatureState";
	private const string DATA_KEY_FESTIVAL_TYPE				= "FestivalType";
	private const string DATA_KEY_FREE_RESOURCE_TYPE		= "FreeResourceType";
	private const string DATA_KEY_FREE_RESOURCE_USED		= "FreeResourceUsed";
	private const string DATA_KEY_GACHA_TYPE				= "GachaWheel";
	private const string DATA_KEY_GACHA_SPINS				= "SpinCount";
	private const string DATA_KEY_HIGHEST_IAP_USD			= "HighestIAPUSD";
	private const string DATA_KEY_INSTALL_TIME				= "InstallTime";
	private const string DATA_KEY_INDEX						= "Index";
	private const string DATA_KEY_LEAGUE					= "League";
	private const string DATA_KEY_LANGUAGE					= "Language";
	private const string DATA_KEY_LEVEL						= "Level";
	private const string DATA_KEY_LEVEL_GACHA				= "LevelFromGacha";
	private const string DATA_KEY_LEVEL_SHOP					= "LevelFromShop";
	private const string DATA_KEY_LEVEL_UP					= "LevelUp";
	private const string DATA_KEY_LINEAGE					= "Lineage";
	private const string DATA_KEY_MIDAS_TAP_LEVEL			= "MidasTapLevel";
	private const string DATA_KEY_NAME						= "Name";
	private const string DATA_KEY_NEW_ADVISOR				= "NewAdvisor";
	private const string DATA_KEY_NUMBER_FORMAT_CURRENT		= "NumberFormatCurrent";
	private const string DATA_KEY_NUMBER_FORMAT_LPV			= "NumberFormatLPV";	// Number Format Getting means we will be toggling both, so LPV is the better secondary.
	private const string DATA_KEY_NUM_QUESTS				= "NumQuests";
	private const string DATA_KEY_NUM_QUEST_REWARDS			= "NumQuestRewards";
	private const string DATA_KEY_NUM_TOURNAMENT_ENROLLED	= "EnrolledInTournament";
	private const string DATA_KEY_NUM_TOURNAMENT_REWARDS	= "NumTournamentRewards";
	private const string DATA_KEY_PACKAGE					= "Package";
	private const string DATA_KEY_PALETTE_ID				= "PaletteID";
	private const string DATA_KEY_PALETTE_SWAPPED_IN		= "PaletteSwappedIn";
	private const string DATA_KEY_PALETTE_SWAPPED_OUT		= "PaletteSwappedOut";
	private const string DATA_KEY_PERCENTILE				= "Percentile";
	private const string DATA_KEY_PLACEMENT					= "Placement";
	private const string DATA_KEY_PRICE						= "Price";
	private const string DATA_KEY_PRICE_STATUS				= "PriceStatus";
	private const string DATA_KEY_PRIORITY					= "Priority";
	private const string DATA_KEY_QUEST_LIST				= "QuestList";
	private const string DATA_KEY_REFRESHED					= "Refreshed";
	private const string DATA_KEY_REQUIREMENT				= "Requirement";
	private const string DATA_KEY_REMAINING					= "Remaining";
	private const string DATA_KEY_REWARD_TIER				= "RewardTier";
	private const string DATA_KEY_REWARD_TYPE				= "RewardType";
	private const string DATA_KEY_SALE						= "GemSaleActive";
	private const string DATA_KEY_SOURCE					= "Source";
	private const string DATA_KEY_SPENT						= "Spent";
	private const string DATA_KEY_TIME						= "Time";
	private const string DATA_KEY_TIME_CHEATER				= "TimeCheater";
	private const string DATA_KEY_TIME_CHEAT_COUNTER		= "TimeCheatCounter";
	private const string DATA_KEY_TIME_SINCE_INSTALL			= "TimeSinceInstall";
	private const string DATA_KEY_TOTAL_IAP_USD				= "TotalIAPUSD";
	private const string DATA_KEY_TYPE						= "Type";
	private const string DATA_KEY_USED_IAP					= "UsedIAP";

	private const string DATA_KEY_AD_TRACKING						= "IsAdTrackingEnabled";
	private const string DATA_KEY_CURRENT_CITY						= "CurrentCity";
	private const string DATA_KEY_CURRENT_PLAYER_LEVEL				= "CurrentPlayerLevel";
	private const string DATA_KEY_CURRENT_SESSION_LENGTH			= "CurrentSessionLength";
	private const string DATA_KEY_BUSINESS_UPGRADES_THIS_LEVEL		= "BusinessUpgradesThisLevel";
	private const string DATA_KEY_CURRENCY_PREMIUM_SPENT_THIS_LEVEL	= "PremiumCurrencySpentThisLevel";
	private const string DATA_KEY_LIFETIME_ADVISORS_COLLECTED		= "LifetimeAdvisorsCollected";
	private const string DATA_KEY_LIFETIME_BUSINESSES				= "LifetimeBusinesses";
	private const string DATA_KEY_LIFETIME_BUSINESS_UPGRADES		= "LifetimeBusinessUpgrades";
	private const string DATA_KEY_LIFETIME_HOUSES					= "LifetimeHouses";
	private const string DATA_KEY_LIFETIME_IN_APP					= "LifetimeTimeInApp";
	private const string DATA_KEY_LIFETIME_MIDAS_TAP_LEVEL			= "LifetimeMidasTapLevel";
	private const string DATA_KEY_LIFETIME_OFFERWALLS_COMPLETED		= "LifetimeOfferwallsCompleted";
	private const string DATA_KEY_LIFETIME_OFFERWALL_PRIMARY_CURRENCY_GAINED = "LifetimeOfferwallPrimaryCurrencyGained";
	private const string DATA_KEY_LIFETIME_PRESTIGES				= "LifetimePrestiges";
	private const string DATA_KEY_LIFETIME_PURCHASES_COMPLETED		= "LifetimePurchasesCompleted";
	private const string DATA_KEY_LIFETIME_SESSION_NUMBER			= "LifetimeSessionNumber";
	private const string DATA_KEY_LIFETIME_TAPS						= "LifetimeTaps";
	private const string DATA_KEY_LIFETIME_VIDEOS_COMPLETED			= "LifetimeVideosCompleted";
	private const string DATA_KEY_OFFERWALL_PREMIUM_CURRENCY_GAINED_THIS_LEVEL = "OfferwallPrimaryCurrencyGainedThisLevel";
	private const string DATA_KEY_VIDEOS_COMPLETED_THIS_LEVEL		= "VideosCompletedThisLevel";
	
	/// <summary>
	/// Coroutines must yield an object, but since the metric send time is not computed on a frame by frame basis, this small wait for time
	/// will not add much latency, but decreases some computation
	/// </summary>
	private static readonly YieldInstruction WAIT_FOR_HEARTBEAT = new WaitForSeconds(HEARTBEAT_POLL_RATE);
	/// <summary>
	/// Coroutine must yield an object, but since in the rare case that max tier is gained, this waiting period ensures the franchise
	/// evolution has finished before tracking the new level.
	/// </summary>
	private static readonly YieldInstruction WAIT_FOR_MAX_FRANCHISE_TIER = new WaitForSeconds(MAX_FRANCHISE_TIER_DELAY);
#endregion

#region String Constants
	//--------------------------------------------------------------------------
	/// Maps each PlayerResourceType to the key correlating to the number of that resource gained for the level.
	private static readonly Dictionary<PlayerResourceType, string> DATA_KEY_CURRENCY_GAINED_THIS_LEVEL = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencyFestivalEaster,	"FestivalCurrencyEasterGainedThisLevel" },
		{ PlayerResourceType.CurrencyFestivalSummer,	"FestivalCurrencySummerGainedThisLevel" },
		{ PlayerResourceType.CurrencyPremium,		"PremiumCurrencyGainedThisLevel" },
		{ PlayerResourceType.CurrencyPrestigeA,		"PrestigeCurrencyAGainedThisLevel" },
		{ PlayerResourceType.CurrencyPrestigeB,		"PrestigeCurrencyBGainedThisLevel" },
		{ PlayerResourceType.CurrencyPrestigeC,		"PrestigeCurrencyCGainedThisLevel" },
		{ PlayerResourceType.CurrencySoftA,			"PrimaryCurrencyAGainedThisLevel" },
		{ PlayerResourceType.CurrencySoftB,			"PrimaryCurrencyBGainedThisLevel" },
		{ PlayerResourceType.CurrencySoftC,			"PrimaryCurrencyCGainedThisLevel" }
	};

	/// Maps each PlayerResourceType to the key correlating to the lifetime number of that resource gained.
	private static readonly Dictionary<PlayerResourceType, string> DATA_KEY_LIFETIME_CURRENCY_GAINED = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencyFestivalEaster,	"LifetimeFestivalCurrencyEasterGained" },
		{ PlayerResourceType.CurrencyFestivalSummer,	"LifetimeFestivalCurrencySummerGained" },
		{ PlayerResourceType.CurrencyPremium,			"LifetimePremiumCurrencyGained" },
		{ PlayerResourceType.CurrencyPrestigeA,			"LifetimePrestigeCurrencyAGained" },
		{ PlayerResourceType.CurrencyPrestigeB,			"LifetimePrestigeCurrencyBGained" },
		{ PlayerResourceType.CurrencyPrestigeC,			"LifetimePrestigeCurrencyCGained" },
		{ PlayerResourceType.CurrencySoftA,				"LifetimePrimaryCurrencyAGained" },
		{ PlayerResourceType.CurrencySoftB,				"LifetimePrimaryCurrencyBGained" },
		{ PlayerResourceType.CurrencySoftC,				"LifetimePrimaryCurrencyCGained" }
	};
	
	/// Maps each PlayerResourceType to the key correlating to the lifetime number of that resource spent.
	private static readonly Dictionary<PlayerResourceType, string> DATA_KEY_LIFETIME_CURRENCY_SPENT = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencyFestivalEaster,	"LifetimeFestivalCurrencyEasterSpent" },
		{ PlayerResourceType.CurrencyFestivalSummer,	"LifetimeFestivalCurrencySummerSpent" },
		{ PlayerResourceType.CurrencyPremium,			"LifetimePremiumCurrencySpent" },
		{ PlayerResourceType.CurrencyPrestigeA,			"LifetimePrestigeCurrencyASpent" },
		{ PlayerResourceType.CurrencyPrestigeB,			"LifetimePrestigeCurrencyBSpent" },
		{ PlayerResourceType.CurrencyPrestigeC,			"LifetimePrestigeCurrencyCSpent" },
		{ PlayerResourceType.CurrencySoftA,				"LifetimePrimaryCurrencyASpent" },
		{ PlayerResourceType.CurrencySoftB,				"LifetimePrimaryCurrencyBSpent" },
		{ PlayerResourceType.CurrencySoftC,				"LifetimePrimaryCurrencyCSpent" }
	};

	/// Maps each PlayerResourceType to the key correlating to the current total of that resource.
	private static readonly Dictionary<PlayerResourceType, string> DATA_KEY_PLAYER_RESOURCE_TOTAL = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencyFestivalEaster,	"CurrentFestivalEasterTotal" },
		{ PlayerResourceType.CurrencyFestivalSummer,	"CurrentFestivalSummerTotal" },
		{ PlayerResourceType.CurrencyGoldEmpire,		"CurrentGoldEmpireTotal" },
		{ PlayerResourceType.CurrencyPremium,			"CurrentPremiumTotal" },
		{ PlayerResourceType.CurrencyPrestigeA,			"CurrentBizbotTotal" },
		{ PlayerResourceType.CurrencyPrestigeB,			"CurrentAstrobotTotal" },
		{ PlayerResourceType.CurrencyPrestigeC,			"CurrentMonkeybots" },
		{ PlayerResourceType.CurrencySoftA,				"CurrentPrimaryATotal" },
		{ PlayerResourceType.CurrencySoftB,				"CurrentPrimaryBTotal" },
		{ PlayerResourceType.CurrencySoftC,				"CurrentPrimaryCTotal" },
		{ PlayerResourceType.IncomeMultiplierA,			"IncomeMultiplierATotal" },
		{ PlayerResourceType.IncomeMultiplierB,			"IncomeMultiplierBTotal" },
		{ PlayerResourceType.IncomeMultiplierC,			"IncomeMultiplierCTotal" },
		{ PlayerResourceType.TokenGachaBronze,			"FreeSoftOneFiveTotal" },
		{ PlayerResourceType.TokenGachaSilver,			"FreePremiumOneFiveTotal" },
		{ PlayerResourceType.TokenGachaGold,			"FreePremiumThreeFiveTotal" },
		{ PlayerResourceType.TokenPrestige,				"FreePrestigeTotal" },
		{ PlayerResourceType.TokenProfitBoost,			"FreeProfitBoostTotal" },
		{ PlayerResourceType.TokenQuest,				"FreeQuestCompletionTotal" },
		{ PlayerResourceType.CrateKey,					"CrateKeyTotal" },
		{ PlayerResourceType.VIP,						"VIPTotal" },
		{ PlayerResourceType.VIPTime,					"VIPTimeTotal" }
	};

	/// Maps each PlayerResourceType to the key correlating to the current profit per second for the given type.
	private static readonly Dictionary<PlayerResourceType, string> DATA_KEY_CURRENCY_SOFT_PPS = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencySoftA,				"PPS_A" },
		{ PlayerResourceType.CurrencySoftB,				"PPS_B" },
		{ PlayerResourceType.CurrencySoftC,				"PPS_C" }
	};

	/// Maps player resouce types to strings (usually the enum names).
	private static readonly Dictionary<PlayerResourceType, string> PLAYER_RESOURCE_NAME = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencyFestivalEaster,	"CurrencyFestivalEaster" },
		{ PlayerResourceType.CurrencyFestivalSummer,	"CurrencyFestivalSummer" },
		{ PlayerResourceType.CurrencyGoldEmpire,		"CurrentGoldEmpire" },
		{ PlayerResourceType.CurrencyPremium,			"Premium" },
		{ PlayerResourceType.CurrencyPrestigeA,			"Bizbots" },
		{ PlayerResourceType.CurrencyPrestigeB,			"Astrobots" },
		{ PlayerResourceType.CurrencyPrestigeC,			"Monkeybots" },
		{ PlayerResourceType.CurrencySoftA,				"PrimaryA" },
		{ PlayerResourceType.CurrencySoftB,				"PrimaryB" },
		{ PlayerResourceType.CurrencySoftC,				"PrimaryC" },
		{ PlayerResourceType.IncomeMultiplierA,			"IncomeMultiplierA" },
		{ PlayerResourceType.IncomeMultiplierB,			"IncomeMultiplierB" },
		{ PlayerResourceType.IncomeMultiplierC,			"IncomeMultiplierC" },
		{ PlayerResourceType.TokenGachaBronze,			"FreeSoftOneFive" },
		{ PlayerResourceType.TokenGachaSilver,			"FreePremiumOneFive" },
		{ PlayerResourceType.TokenGachaGold,			"FreePremiumThreeFive" },
		{ PlayerResourceType.TokenPrestige,				"FreePrestige" },
		{ PlayerResourceType.TokenProfitBoost, 			"FreeProfitBoost" },
		{ PlayerResourceType.TokenQuest,				"FreeQuestCompletion" },
		{ PlayerResourceType.CrateKey,					"CrateKey" },
		{ PlayerResourceType.VIP,						"VIP" },
		{ PlayerResourceType.VIPTime,					"VIPTime" },
	};

	/// Maps UI Shows to strings to track what triggered a UI event.
	private static readonly Dictionary<UIShowSource, string> UI_SHOW_SOURCE = new Dictionary<UIShowSource, string>
	{
		{ UIShowSource.GameNotificaion,									"GameNotificaion" },
		{ UIShowSource.HUDBottomAdvisorSlot,							"HUDAdvisorSlot" },
		{ UIShowSource.HUDBottomAdvisorSwap,							"HUDAdvisorSwap" },
		{ UIShowSource.HUDBottomButtonShop,								"HUDShopButton" },
		{ UIShowSource.HUDTopButtonCurrencyPremium,						"HUDGemsButton" },
		{ UIShowSource.HUDTopButtonCurrencySoft,						"HUDCurrencySoftButton" },
		{ UIShowSource.InternalInterstitial,							"InternalInterstitial" },
		{ UIShowSource.PopupAdvisorGachaButtonSoftOneFive,				"AdvisorsSpinSmallButton" },
		{ UIShowSource.PopupAdvisorGachaButtonPremiumOneFive,			"AdvisorsSpinBigButton" },
		{ UIShowSource.PopupAdvisorGachaButtonPremiumThreeFive,			"AdvisorsSpinBigButton" },
		{ UIShowSource.PopupAdvisorGachaSaleButton,						"AdvisorGachaSaleButton" },
		{ UIShowSource.PopupAdvisorProductAvailableButton,				"AdvisorProductAvailableButton" },
		{ UIShowSource.PopupCurrencyPremiumButtonShop,					"ProfitBoostActivateButton" },
		{ UIShowSource.PopupCurrencyPremiumSaleButton,					"PopupGemSaleButtonGetGems" },
		{ UIShowSource.PopupDailyGiftButtonCollect,						"PopupDailyGiftButtonCollect" },
		{ UIShowSource.PopupFacebookInviteButtonCollect,				"PopupFacebookInviteButtonCollect" },
		{ UIShowSource.PopupFestivalCratesButtonBronze,					"PopupFestivalCratesButtonBronze" },
		{ UIShowSource.PopupFestivalCratesButtonSilver,					"PopupFestivalCratesButtonSilver" },
		{ UIShowSource.PopupFestivalCratesButtonGold,					"PopupFestivalCratesButtonGold" },
		{ UIShowSource.PopupProfitBoostButtonActivate,					"ProfitBoostButton" },
		{ UIShowSource.PopupLuckyEventButtonCurrencyPremium,			"LuckyEventButtonPremium" },
		{ UIShowSource.PopupMidasTapButtonBuy,							"MidasTapBuyButton" },
		{ UIShowSource.PopupProductCouponButton,						"PopupProductCouponButton" },
		{ UIShowSource.PopupNotEnoughCurrencyButtonExchange,			"NotEnoughCurrencyButtonExchange" },
		{ UIShowSource.PopupNotEnoughCurrencyButtonPremium,				"NotEnoughCurrencyButtonPremium" },
		{ UIShowSource.PopupNotEnoughCurrencyButtonPremiumFree,			"NotEnoughCurrencyButtonPremiumFree" },
		{ UIShowSource.PopupNotEnoughCrateKeyButtonCrateKey,			"NotEnoughCrateKeyButtonCrateKey" },
		{ UIShowSource.PopupPrestigeConfirmationButtonNoReset,			"ActivateWithoutResetButton" },
		{ UIShowSource.PopupPrestigeConfirmationButtonReset,			"ResetToActivateButton" },
		{ UIShowSource.PopupRebuildButtonPurchase,						"RebuildButton" },
		{ UIShowSource.PopupRewardButtonClaim,							"RewardClaimButton" },
		{ UIShowSource.PopupTournamentPrestigeConfirm,					"TournamentPrestigeConfirm" },
		{ UIShowSource.PopupTournamentStateButtonAdvisors,				"TournamentStateButtonAdvisors" },
		{ UIShowSource.PopupTournamentStateButtonClaim,					"TournamentStateButtonClaim" },
		{ UIShowSource.PopupTournamentStateButtonRewards,				"TournamentStateButtonRewards" },
		{ UIShowSource.PopupVideoIncentButtonClaim,						"VideoIncentButtonClaim" },
		{ UIShowSource.ScreebAdvisorCollectionButtonGetMore,			"AdvisorCollectionGetMoreButton" },
		{ UIShowSource.ScreenAdvisorSelectionButtonGetMore,				"AdvisorSelectionGetMoreButton" },
		{ UIShowSource.ScreenFestivalLauncherButtonAdvisorGacha,		"FestivalLauncherAdviosrButton" },
		{ UIShowSource.ScreenFestivalObjectivesButtonClaim,				"FestivalObjectivesButtonClaim" },
		{ UIShowSource.ScreenMenuButtonAdvisorGacha,					"MenuAdvisorsButton" },
		{ UIShowSource.ScreenMenuButtonShop,							"MenuShopButton" },
		{ UIShowSource.ScreenQuestsButtonCollect,						"ScreenQuestsButtonCollect" },
		{ UIShowSource.ScreenQuestsButtonCompleteNow,					"QuestCompleteNowButton" },
		{ UIShowSource.ScreenQuestsButtonRefresh,						"QuestRefreshButton" },
		{ UIShowSource.ScreenRewardCratesButtonBronze,					"BronzeCrate" },
		{ UIShowSource.ScreenRewardCratesButtonSilver,					"SilverCrate" },
		{ UIShowSource.ScreenRewardCratesButtonGold,					"GoldCrate" },
		{ UIShowSource.ScreenRewardCratesButtonCrateKey,				"CrateKeys" },
		{ UIShowSource.ScreenShopButtonCurrencyPremium,					"GemShopGetGemsButton" },
		{ UIShowSource.ScreenShopButtonActivateBizbots,					"ActivateBizbotsButton" },
		{ UIShowSource.ScreenShopButtonMidasTap,						"GemShopMidasTapButton" },
		{ UIShowSource.ScreenShopButtonCurrencySoftOne,					"1DayOfCashButton" },
		{ UIShowSource.ScreenShopButtonCurrencySoftTwo,					"7DaysOfCashButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierOne,				"2XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierTwo,				"10XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierThree,			"25XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierFour,			"50XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierFive,			"100XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierSix,				"200XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierSeven,			"500XProfitsButton" },
		{ UIShowSource.ScreenShopButtonIncomeMultiplierEight,			"1000XProfitsButton" },
		{ UIShowSource.ScreenShopButtonAdvisorOne,						"AdvisorShopButtonOne" },
		{ UIShowSource.ScreenShopButtonAdvisorTwo,						"AdvisorShopButtonTwo" },
		{ UIShowSource.ScreenShopButtonAdvisorThree,					"AdvisorShopButtonThree" },
		{ UIShowSource.ScreenShopButtonAdvisorFour,						"AdvisorShopButtonFour" },
		{ UIShowSource.ScreenShopButtonAdvisorFive,						"AdvisorShopButtonFive" },
		{ UIShowSource.ScreenShopButtonAdvisorSix,						"AdvisorShopButtonSix" },
		{ UIShowSource.ScreenTournamentLauncherButtonAdvisors,			"TournamentLauncherButtonAdvisors" },
		{ UIShowSource.ScreenTournamentLauncherButtonEnroll,			"TournamentLauncherButtonEnroll" },
		{ UIShowSource.ScreenTournamentLauncherButtonRewards,			"TournamentLauncherButtonRewards" },
		{ UIShowSource.ScreenTournamentLeaderboardButtonAdvisors,		"TournamentLeaderboardButtonAdvisors" },
		{ UIShowSource.ScreenTournamentLeaderboardButtonRewards,		"TournamentLeaderboardButtonRewards" },
		{ UIShowSource.ScreenTournamentRewardsButtonAdvisors,			"TournamentRewardsButtonAdvisors" },
		{ UIShowSource.ToastAdvisorGacha,								"AdvisorGachaToast" },
		{ UIShowSource.ToastAdvisorGachaSale,							"AdvisorGachaSaleToast" },
		{ UIShowSource.ToastDailyGift,									"DailyGiftToast" },
		{ UIShowSource.ToastProductCoupon,								"CouponToast" },
		{ UIShowSource.ToastMidasTap,									"MidasTapToast" },
		{ UIShowSource.ToastShopOffer,									"ShopOfferToast" },
		{ UIShowSource.ToastShopPackStatus,								"ShopPackStatusToast" },
		{ UIShowSource.ToastStarterPack,								"StarterPackToast" },
		{ UIShowSource.ToastTournamentTimer,							"TournamentTimerToast" },
		{ UIShowSource.WidgetMapBuildingInfoButtonPurchase,				"BuildingButtonPurchase" },
		{ UIShowSource.WidgetMapBuildingInfoButtonUpgrade,				"BuildingButtonUpgrade" }
	};

	/// Maps bool to a string showing either True or False.
	private static readonly Dictionary<bool, string> BOOL_NAME = new Dictionary<bool, string>
	{
		{ true,			"True" },
		{ false,		"False" }
	};
#endregion

#region Properties
	//--------------------------------------------------------------------------
	/// Current gameplay heartbeat seconds before tracking next heartbeat (saved data).
	private static float HeartbeatSecondsRemaining
	{
		get { return SaveSystem.get_float(SAVE_KEY_HEARTBEAT_SECONDS_REMAINING, HEARTBEAT_RATE); }
		set { SaveSystem.set_float(SAVE_KEY_HEARTBEAT_SECONDS_REMAINING, value); }
	}

	/// Premium currency IAP tally that had occured since the last premium currency purchase (saved data).
	private static double AmountPendingIAP
	{
		get { return SaveSystem.get_double(SAVE_KEY_AMOUNT_PENDING_IAP, 0d); }
		set { SaveSystem.set_double(SAVE_KEY_AMOUNT_PENDING_IAP, value); }
	}
#endregion

#region Private Member Variables
	/// Queue of MetricEventData objects that could not be tracked due to metrics not having been initialized yet.
	private static Queue<MetricEventData> s_event_queue = new Queue<MetricEventData>();

	//--------------------------------------------------------------------------
	/// List with collected notifications to be tracked later on.
	private static List<GameNotificationBase> s_notifications = new List<GameNotificationBase>(10);

	//--------------------------------------------------------------------------
	/// Start time for various UI in order to track how long they were displayed until dismissed.
	private static Dictionary<string, float> s_ui_show_time = new Dictionary<string, float>();

	//--------------------------------------------------------------------------
	private static Coroutine s_player_level_coroutine = null;
	private static Coroutine s_notifications_coroutine = null;

	/// Tracks when gacha advisors were awarded with a free token to show.
	private static PlayerResourceType s_token_gacha_used = PlayerResourceType.Invalid;

	/// Flag to know when Adverising ID is obtained, if not the event is queued until ready. Otherwise, past events are sent at startup.
	private static bool s_metrics_initialized = false;

	/// Flag to determine if prestige was free or not
	private static bool s_token_prestige_used = false;
#endregion

	/// <summary>
	/// Setup the game metrics and start the gameplay heartbeat.
	/// </summary>
	public static void setup()
	{
		// Exception if Facebook dependencies are missing (old app version).
		try
		{
			// Wait until the necessary data is available...
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch (Exception)
		{
			return;
		}

		// Add the listeners for various core game callbacks.
		add_listeners();

		// Fill in MISSING data in dictionaries.
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>(DATA_KEY_CURRENCY_GAINED_THIS_LEVEL, "NULL");
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>(DATA_KEY_CURRENCY_GAINED_THIS_LEVEL, "NULL");
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>(DATA_KEY_LIFETIME_CURRENCY_SPENT, "NULL");
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>(DATA_KEY_PLAYER_RESOURCE_TOTAL, "NULL");
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>(DATA_KEY_CURRENCY_SOFT_PPS, "NULL");
		GameHelperTycoon.pad_missing_enums<PlayerResourceType>(PLAYER_RESOURCE_NAME, "NULL");
		GameHelperTycoon.pad_missing_enums<UIShowSource>(UI_SHOW_SOURCE, "NULL");

		// Set up the global event data, they are set once per game session and remain in place through all submissions.
		setup_global_data();

		// Start the heartbeat coroutine.
		start_coroutine(heartbeat_coroutine());
	}

	//--------------------------------------------------------------------------
	/// Track heartbeat event data that is global throughout the game.
	public static void setup_global_data()
	{
		Metrics.add_global_event_data(DATA_KEY_CURRENT_PLAYER_LEVEL, PlayerManager.Level.ToString());
		Metrics.add_global_event_data(DATA_KEY_CURRENT_CITY, EnumCache.KINGDOM_TYPE[KingdomManager.get_max_kingdom_unlocked()]);
		Metrics.add_global_event_data(DATA_KEY_PLAYER_RESOURCE_TOTAL[PlayerResourceType.CurrencyPremium], PlayerResourceManager.get_amount(PlayerResourceType.CurrencyPremium).ToString());

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_PRESTIGE)
		{
			if (pair.Value != PlayerResourceType.Invalid)
			{
				Metrics.add_global_event_data(DATA_KEY_PLAYER_RESOURCE_TOTAL[pair.Value], PlayerResourceManager.get_amount(pair.Value).ToString());
			}
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_SOFT)
		{
			if (pair.Value != PlayerResourceType.Invalid)
			{
				Metrics.add_global_event_data(DATA_KEY_PLAYER_RESOURCE_TOTAL[pair.Value], PlayerResourceManager.get_amount(pair.Value).ToString());
			}
		}
	}

	//--------------------------------------------------------------------------
	/// Track the metric event throughout the SDK.
	/// @param data Event data to be tracked.
	public static void track_event(MetricEventData data)
	{
		if (!s_metrics_initialized)
		{
			s_event_queue.Enqueue(data);
			return;
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_SOFT)
		{
			if (pair.Value != PlayerResourceType.Invalid)
			{
				Metrics.add_global_event_data(DATA_KEY_PLAYER_RESOURCE_TOTAL[pair.Value], PlayerResourceManager.get_amount(pair.Value).ToString());
			}
		}

		data.AdditionalData[DATA_KEY_CURRENT_SESSION_LENGTH] = Main.SecondsCurrentSession.ToString();
		Metrics.track_event(data);
	}

	//--------------------------------------------------------------------------
	/// Build a string with runtime game info.
	/// @return A StringBuilder message containing runtime data.
	public static string fetch_game_info()
	{
#if UNITY_EDITOR
		const string BEGIN_TEXT = "<color='#006400'>";
		const string END_TEXT = "</color>";
#else
		const string BEGIN_TEXT = "";
		const string END_TEXT = "";
#endif

		StringBuilder sb = new StringBuilder(1024);
		
		// Data not saved: Installation time.
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_IN_APP + ": " + Main.SecondsInGame + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_SESSION_NUMBER + ": " + Main.Session + END_TEXT);

		sb.AppendLine(BEGIN_TEXT + DATA_KEY_AD_TRACKING + ": " + BOOL_NAME[DeviceUtilities.IsAdTrackingEnabled] + END_TEXT);

		// Data not saved: Active advisor multipliers.
		for (int index = 1, length = EnumList.ASSET_BUNDLE_TYPE.Length; index < length; ++index)
		{
			AssetBundleType asset_bundle_type = EnumList.ASSET_BUNDLE_TYPE[index];
			sb.AppendLine(string.Format(BEGIN_TEXT + "AssetBundle [{0}] : {1}" + END_TEXT, EnumCache.ASSET_BUNDLE_TYPE[asset_bundle_type], AssetBundleManager.is_available_on_disk(asset_bundle_type)));
		}

		if (FestivalManager.IsAvailable)
		{
			append_lifetime_string(sb, FestivalManager.ActiveCurrencyFestival);
			append_level_string(sb, FestivalManager.ActiveCurrencyFestival);
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_SOFT)
		{
			append_lifetime_string(sb, pair.Value);
			append_level_string(sb, pair.Value);
			append_profit_per_second(sb, pair.Key, pair.Value);
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_PRESTIGE)
		{
			append_lifetime_string(sb, pair.Value);
			append_level_string(sb, pair.Value);
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.INCOME_MULTIPLIER)
		{
			append_lifetime_string(sb, pair.Value);
		}

		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENCY_PREMIUM_SPENT_THIS_LEVEL + ": " + Statistics.get_num_spent_this_level(PlayerResourceType.CurrencyPremium) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENCY_GAINED_THIS_LEVEL[PlayerResourceType.CurrencyPremium] + ": " + Statistics.get_num_acquired_this_level(PlayerResourceType.CurrencyPremium) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_CURRENCY_SPENT[PlayerResourceType.CurrencyPremium] + ": " + Statistics.get_num_spent(PlayerResourceType.CurrencyPremium) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_CURRENCY_GAINED[PlayerResourceType.CurrencyPremium] + ": " + Statistics.get_num_acquired(PlayerResourceType.CurrencyPremium) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_PURCHASES_COMPLETED + ": " + ProductManager.num_purchases<ProductIAPCurrencyPremium>() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_OFFERWALLS_COMPLETED + ": " + Statistics.NumOfferWallsCompleted + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_OFFERWALL_PRIMARY_CURRENCY_GAINED + ": " + Statistics.OfferWallCurrencyPremium + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_OFFERWALL_PREMIUM_CURRENCY_GAINED_THIS_LEVEL + ": " + Statistics.NumAcquiredOfferWallThisLevel + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_VIDEOS_COMPLETED + ": " + Statistics.NumVideosCompleted + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_VIDEOS_COMPLETED_THIS_LEVEL + ": " + Statistics.NumVideosCompletedThisLevel + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_ADVISORS_COLLECTED + ": " + AdvisorManager.NumAdvisorsUnlocked + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_PRESTIGES + ": " + Statistics.get_num_prestiges() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_MIDAS_TAP_LEVEL + ": " + TapManager.MidasTierCurrent + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_TAPS + ": " + Statistics.get_num_taps_house() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_HOUSES + ": " + Statistics.get_num_purchases(BuildingType.House) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_BUSINESSES + ": " + Statistics.get_num_purchases(BuildingType.Franchise) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LIFETIME_BUSINESS_UPGRADES + ": " + Statistics.get_num_upgrades(BuildingType.Franchise) + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_BUSINESS_UPGRADES_THIS_LEVEL + ": " + Statistics.NumFranchiseUpgradesThisLevel + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_NUM_QUESTS + ": " + Statistics.NumQuestsComplete + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_NUM_QUEST_REWARDS + ": " + Statistics.NumRewardCratesQuest + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_HIGHEST_IAP_USD + ": " + ProductManager.HighestIAPUSD + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_TOTAL_IAP_USD + ": " + ProductManager.TotalIAPUSD + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENCY_PREMIUM_REFUND + ": " + Statistics.NumCurrencyPremiumRefund + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_LANGUAGE + ": " + UIManager.Language + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_NUMBER_FORMAT_CURRENT + ": " + EnumCache.NUMBER_FORMAT[UIManager.NumberFormat] + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_NUMBER_FORMAT_LPV + ": " + EnumCache.NUMBER_FORMAT[UIManager.NumberFormatLPV] + END_TEXT);

		// Time globals
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENT_DATE + ": " + Main.Date.to_short_long_string() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENT_DATE + " [Device]: " + Main.DateDevice.to_short_long_string() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENT_DATE + " [Local]: " + Main.Date.ToLocalTime().to_short_long_string() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + "Login: " + Main.DateLogin.to_short_long_string() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + "Login [Device]: " + Main.DateLoginDevice.to_short_long_string() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + "UTC Now: " + DateTime.UtcNow.to_short_long_string() + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + "Seconds OOS: " + Main.SecondsOutOfSync + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_CURRENT_TIME + ": " + Main.CurrentTime + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_INSTALL_TIME + ": " + Main.InstallTime + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_TIME_SINCE_INSTALL + ": " + Main.SecondsSinceInstall + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_TIME_CHEATER + ": " + BOOL_NAME[Main.IsTimeCheater] + END_TEXT);
		sb.AppendLine(BEGIN_TEXT + DATA_KEY_TIME_CHEAT_COUNTER + ": " + Main.TimeCheatCounter + END_TEXT);

		return sb.ToString().Trim();
	}

	/// <summary>
	/// Run validation checks that will automatically run in the Inspector.
	/// </summary>
	public override void editor_validate()
	{
	}

	//--------------------------------------------------------------------------
	/// Builds a dictionary with various important game data.
	/// For client data analytics in order to track player retention and happiness.
	/// @param data Dictionary to be built.
	private static void build_progression_data(Dictionary<string, string> data)
	{
		// Data not saved: Installation time.
		data[DATA_KEY_LIFETIME_IN_APP]					= Main.SecondsInGame.ToString();
		data[DATA_KEY_LIFETIME_SESSION_NUMBER]			= Main.Session.ToString();
		data[DATA_KEY_AD_TRACKING]						= BOOL_NAME[DeviceUtilities.IsAdTrackingEnabled];

		if (FestivalManager.IsAvailable)
		{
			append_lifetime_string(data, FestivalManager.ActiveCurrencyFestival);
			append_level_string(data, FestivalManager.ActiveCurrencyFestival);
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_SOFT)
		{
			append_lifetime_string(data, pair.Value);
			append_level_string(data, pair.Value);
			append_profit_per_second(data, pair.Key, pair.Value);
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.CURRENCY_PRESTIGE)
		{
			append_lifetime_string(data, pair.Value);
			append_level_string(data, pair.Value);
		}

		foreach (KeyValuePair<LineageType, PlayerResourceType> pair in KingdomManager.INCOME_MULTIPLIER)
		{
			append_lifetime_string(data, pair.Value);
		}

		data[DATA_KEY_CURRENCY_PREMIUM_SPENT_THIS_LEVEL]= Statistics.get_num_spent_this_level(PlayerResourceType.CurrencyPremium).ToString();
		data[DATA_KEY_LIFETIME_PURCHASES_COMPLETED] 	= ProductManager.num_purchases<ProductIAPCurrencyPremium>().ToString();
		data[DATA_KEY_LIFETIME_OFFERWALLS_COMPLETED] 	= Statistics.NumOfferWallsCompleted.ToString();
		data[DATA_KEY_LIFETIME_OFFERWALL_PRIMARY_CURRENCY_GAINED] = Statistics.OfferWallCurrencyPremium.ToString();
		data[DATA_KEY_OFFERWALL_PREMIUM_CURRENCY_GAINED_THIS_LEVEL] = Statistics.NumAcquiredOfferWallThisLevel.ToString();
		data[DATA_KEY_LIFETIME_VIDEOS_COMPLETED]		= Statistics.NumVideosCompleted.ToString();
		data[DATA_KEY_VIDEOS_COMPLETED_THIS_LEVEL]		= Statistics.NumVideosCompletedThisLevel.ToString();
		data[DATA_KEY_LIFETIME_ADVISORS_COLLECTED] 		= AdvisorManager.NumAdvisorsUnlocked.ToString();
		data[DATA_KEY_LIFETIME_PRESTIGES] 				= Statistics.get_num_prestiges().ToString();
		data[DATA_KEY_LIFETIME_MIDAS_TAP_LEVEL]			= TapManager.MidasTierCurrent.ToString();
		data[DATA_KEY_LIFETIME_TAPS] 					= Statistics.get_num_taps_house().ToString();
		data[DATA_KEY_LIFETIME_HOUSES] 					= Statistics.get_num_purchases(BuildingType.House).ToString();
		data[DATA_KEY_LIFETIME_BUSINESSES] 				= Statistics.get_num_purchases(BuildingType.Franchise).ToString();
		data[DATA_KEY_LIFETIME_BUSINESS_UPGRADES] 		= Statistics.get_num_upgrades(BuildingType.Franchise).ToString();
		data[DATA_KEY_BUSINESS_UPGRADES_THIS_LEVEL] 	= Statistics.NumFranchiseUpgradesThisLevel.ToString();
		data[DATA_KEY_NUM_QUESTS] 						= Statistics.NumQuestsComplete.ToString();
		data[DATA_KEY_NUM_QUEST_REWARDS] 				= Statistics.NumRewardCratesQuest.ToString();
		data[DATA_KEY_HIGHEST_IAP_USD] 					= ProductManager.HighestIAPUSD.ToString();
		data[DATA_KEY_TOTAL_IAP_USD] 					= ProductManager.TotalIAPUSD.ToString();
		data[DATA_KEY_CURRENCY_PREMIUM_REFUND] 			= Statistics.NumCurrencyPremiumRefund.ToString();
		data[DATA_KEY_LANGUAGE] 						= UIManager.Language;
		data[DATA_KEY_NUMBER_FORMAT_CURRENT] 			= EnumCache.NUMBER_FORMAT[UIManager.NumberFormat];
		data[DATA_KEY_NUMBER_FORMAT_LPV] 				= EnumCache.NUMBER_FORMAT[UIManager.NumberFormatLPV];

		// Time globals
		data[DATA_KEY_CURRENT_DATE]			= Main.Date.to_short_long_string();
		data[DATA_KEY_CURRENT_TIME]			= Main.CurrentTime.ToString();
		data[DATA_KEY_INSTALL_TIME]			= Main.InstallTime.ToString();
		data[DATA_KEY_TIME_SINCE_INSTALL]	= Main.SecondsSinceInstall.ToString();
		data[DATA_KEY_TIME_CHEATER]			= BOOL_NAME[Main.IsTimeCheater];
		data[DATA_KEY_TIME_CHEAT_COUNTER] 	= Main.TimeCheatCounter.ToString();

		append_festival_data(data);
		append_tournament_data(data);
	}

	//--------------------------------------------------------------------------
	/// Appends data about the current festival.
	/// @param data Dictionary to append festival data to.
	private static void append_festival_data(Dictionary<string, string> data)
	{
		if (!FestivalManager.IsAvailable)
		{
			return;
		}

		data[DATA_KEY_FESTIVAL_TYPE] = EnumCache.FESTIVAL_TYPE[FestivalManager.ActiveFestival];
		data[DATA_KEY_FEATURE_STATE] = EnumCache.FEATURE_STATE[FestivalManager.FeatureState];
	}

	//--------------------------------------------------------------------------
	/// Appends a lifetime player resource data point to the given string builder.
	/// @param sb StringBuilder to append the player resource data point to.
	/// @param player_resource_type PlayerResourceType to use in the lifetime data point.
	private static void append_lifetime_string(StringBuilder sb, PlayerResourceType player_resource_type)
	{
		string key = string.Empty;

		if (DATA_KEY_LIFETIME_CURRENCY_GAINED.TryGetValue(player_resource_type, out key) && key != "NULL")
		{
			sb.AppendLine(key + ": " + Statistics.get_num_acquired(player_resource_type));
		}
	}

	//--------------------------------------------------------------------------
	/// Appends a lifetime player resource data point to the given string builder.
	/// @param data Dictionary to append the player resource data point to.
	/// @param player_resource_type PlayerResourceType to use in the lifetime data point.
	private static void append_lifetime_string(Dictionary<string, string> data, PlayerResourceType player_resource_type)
	{
		string key = string.Empty;

		if (DATA_KEY_LIFETIME_CURRENCY_GAINED.TryGetValue(player_resource_type, out key) && key != "NULL")
		{
			data[key] = Statistics.get_num_acquired(player_resource_type).ToString();
		}
	}

	//--------------------------------------------------------------------------
	/// Appends a player resource data point to the given string builder.
	/// @param sb StringBuilder to append the player resource data point to.
	/// @param player_resource_type PlayerResourceType to use in the data point.
	private static void append_level_string(StringBuilder sb, PlayerResourceType player_resource_type)
	{
		string key = string.Empty;

		if (DATA_KEY_CURRENCY_GAINED_THIS_LEVEL.TryGetValue(player_resource_type, out key) && key != "NULL")
		{
			sb.AppendLine(key + ": " + Statistics.get_num_acquired_this_level(player_resource_type));
		}
	}

	//--------------------------------------------------------------------------
	/// Appends a player resource data point to the given string builder.
	/// @param data Dictionary to append the player resource data point to.
	/// @param player_resource_type PlayerResourceType to use in the data point.
	private static void append_level_string(Dictionary<string, string> data, PlayerResourceType player_resource_type)
	{
		string key = string.Empty;

		if (DATA_KEY_CURRENCY_GAINED_THIS_LEVEL.TryGetValue(player_resource_type, out key) && key != "NULL")
		{
			data[key] = Statistics.get_num_acquired_this_level(player_resource_type).ToString();
		}
	}

	//--------------------------------------------------------------------------
	/// Appends a profit per second data point to the given string builder.
	/// @param sb StringBuilder to append the profit per second data point to.
	/// @param lineage_type LineageType to use in profit per second calculation.
	/// @param player_resource_type PlayerResourceType to use in the data point identification.
	private static void append_profit_per_second(StringBuilder sb, LineageType lineage_type, PlayerResourceType player_resource_type)
	{
		string key = string.Empty;

		if (DATA_KEY_CURRENCY_SOFT_PPS.TryGetValue(player_resource_type, out key) && key != "NULL")
		{
			sb.AppendLine(key + ": " + BuildingManager.get_income_per_second_no_timed_bonus(lineage_type));
		}
	}

	//--------------------------------------------------------------------------
	/// Appends a profit per second data point to the given string builder.
	/// @param data Dictionary to append the profit per second data point to.
	/// @param lineage_type LineageType to use in profit per second calculation.
	/// @param player_resource_type PlayerResourceType to use in the data point identification.
	private static void append_profit_per_second(Dictionary<string, string> data, LineageType lineage_type, PlayerResourceType player_resource_type)
	{
		string key = string.Empty;

		if (DATA_KEY_CURRENCY_SOFT_PPS.TryGetValue(player_resource_type, out key) && key != "NULL")
		{
			data[key] = BuildingManager.get_income_per_second_no_timed_bonus(lineage_type).ToString();
		}
	}

	//--------------------------------------------------------------------------
	/// Appends data about the current tournament.
	/// @param data Dictionary to append tournament data to.
	private static void append_tournament_data(Dictionary<string, string> data)
	{
		if (!TournamentManager.IsAvailable)
		{
			return;
		}

		data[DATA_KEY_FEATURE_STATE] = EnumCache.FEATURE_STATE[TournamentManager.FeatureState];
		data[DATA_KEY_NUM_TOURNAMENT_ENROLLED] = BOOL_NAME[TournamentManager.IsEnrolled];
		data[DATA_KEY_NUM_TOURNAMENT_REWARDS] = Statistics.NumTournamentRewards.ToString();
	}

	//--------------------------------------------------------------------------
	/// Appends advisor data to the given dictionary.
	/// @param data Dictionary to append advisor data to.
	/// @param advisor Advisor used to work with for advisor data.
	private static void build_advisor_data(Dictionary<string, string> data, AdvisorBase advisor)
	{
		data[DATA_KEY_ADVISOR_ID]		= advisor.UniqueID;
		data[DATA_KEY_NEW_ADVISOR]		= BOOL_NAME[(advisor.CurrentCount == 1)];
		data[DATA_KEY_LEVEL_UP]			= BOOL_NAME[(advisor.LevelProgress == 0)];
		data[DATA_KEY_LEVEL]			= advisor.Level.ToString();
		data[DATA_KEY_LEVEL_GACHA]		= advisor.LevelGacha.ToString();
		data[DATA_KEY_LEVEL_SHOP]		= advisor.LevelShop.ToString();
		data[DATA_KEY_ADVISOR_COUNT]	= advisor.CurrentCount.ToString();
		data[DATA_KEY_ADVISOR_COUNT_GACHA] = advisor.CurrentCountGacha.ToString();
		data[DATA_KEY_ADVISOR_COUNT_SHOP] = advisor.CurrentCountShop.ToString();
	}

	//--------------------------------------------------------------------------
	/// Builds the log text of the event in debug enabled builds only.
	/// @param data Event data to be logged.
	[System.Diagnostics.ConditionalAttribute("DEBUG")]
	[System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
	private static void log(MetricEventData data)
	{
		string log = data.EventName;

		if (data.HasEventValue)
		{
			log += ": " + data.ValueToString;
		}
		
		if (!string.IsNullOrEmpty(data.TertiaryType))
		{
			log = data.TertiaryType + "/" + log;
		}

		if (!string.IsNullOrEmpty(data.SecondaryType))
		{
			log = data.SecondaryType + "/" + log;
		}

		if (!string.IsNullOrEmpty(data.PrimaryType))
		{
			log = data.PrimaryType + "/" + log;
		}

		log = "GameMetrics: New Event - " + log;
		
		if (data.AdditionalData != null && data.AdditionalData.Count > 0)
		{
			log += " [ ";
			
			foreach (KeyValuePair<string, string> entry in data.AdditionalData)
			{
				log += " {" + entry.Key + ": " + entry.Value + "} ";
			}
	
			log += " ]";
		}

		if (Application.isEditor)
		{
			log = "<color=olive>" + log + "</color>";
		}
	}

	//--------------------------------------------------------------------------
	/// Returns the appropriate sub-category for the given ui_base.
	/// @param ui_base UIBase instance.
	/// @return Sub-category for the given ui_base.
	private static string get_ui_category(UIBase ui_base)
	{
		if (ui_base is ScreenMenu)
		{
			return SUBTYPE_3_MENU;
		}
		else if (ui_base is PopupLuckyEvent)
		{
			return SUBTYPE_2_BUSINESS_BONUS;
		}
		else if (ui_base is PopupProfitBoost)
		{
			return SUBTYPE_3_PROFIT_BOOST;
		}
		else if (ui_base is ScreenShop)
		{
			return SUBTYPE_3_SHOP;
		}
		else if (ui_base is PopupConfirmation)
		{
			return SUBTYPE_3_CONFIRMATION;
		}
		else if (ui_base is PopupOfferWallRewards)
		{
			if (IncentivizeManager.LastOfferWallType == OfferWallType.IronSource)
			{
				return SUBTYPE_3_CRATE_KEY_REWARDS;
			}
			else
			{
				return SUBTYPE_3_CURRENCY_PREMIUM_REWARDS;
			}
		}
		else if (ui_base is PopupRewardVault)
		{
			return SUBTYPE_3_REWARD_VAULT;
		}
		
		return null;
	}

	//--------------------------------------------------------------------------
	/// Returns a string identifying the given reward type.
	/// @param reward RewardBase to determine type from.
	/// @return String identifying the reward type.
	private static string get_reward_type(RewardBase reward)
	{
		if (reward is RewardAdvisor)
		{
			AdvisorBase advisor = (reward as RewardAdvisor).Advisor;
			return advisor == null ? string.Empty : advisor.UniqueID;
		}
		else if (reward is RewardPlayerResource)
		{
			return PLAYER_RESOURCE_NAME[(reward as RewardPlayerResource).PlayerResourceType];
		}
		return string.Empty;
	}
	
	//--------------------------------------------------------------------------
	/// Track game core mechanic orentied metrics.
	private static void add_listeners()
	{
		Achievement.on_achievement_claimed_event					+= on_achievement_claimed_listener;
		Achievement.on_achievement_tier_complete_event				+= on_achievement_tier_complete_listener;

		AdSystem.OnIncentivizedDismissedEvent						+= on_incentivized_dismissed_listener;
		AdSystem.OnRewardGrantedEvent								+= on_incentivized_award_points_listener;

		AdvisorBase.on_advisor_count_changed_event					+= on_advisor_count_changed_listener;
		AdvisorManager.on_advisor_activated_event					+= on_advisor_activated_listener;
		
		BuildingManager.on_rebuild_event							+= on_rebuild_listener;
		BuildingBase.on_building_purchase_event						+= on_building_purchased_listener;
		BuildingBase.on_building_upgraded_event						+= on_building_upgraded_listener;
		BuildingFranchise.on_franchise_gilded_tier_event			+= on_franchise_gilded_tier_listener;
		BuildingFranchise.on_franchise_palette_changed_event		+= on_franchise_palette_changed_listener;

		DailyGiftManager.on_daily_gift_collected_event				+= on_daily_gift_collected_listener;

		GameNotificationManager.on_game_notification_processed_event	+= on_game_notification_processed_listener;
		GameNotificationManager.on_push_notification_processed_event	+= on_push_notification_processed_listener;

		GCFacebookManager.on_app_invite_completed_event				+= on_app_invite_completed_listener;
		GCFacebookManager.on_app_request_completed_event			+= on_app_request_completed_listener;
		GCFacebookManager.on_login_complete_event					+= on_facebook_login_complete_listener;
		GCFacebookManager.on_logout_complete_event					+= on_facebook_logout_complete_listener;

		GCGooglePlayGamesManager.on_login_complete_event			+= on_game_social_login_complete_listener;
		GCGooglePlayGamesManager.on_logout_complete_event			+= on_game_social_logout_complete_listener;

		GoldEmpireManager.on_gold_empire_advisor_claimed_event		+= on_gold_empire_advisor_claimed_listener;

		// Interstitials can only be shown between levels, so it will be expected that all other tracking MUST come before this (order matters).
		InternalInterstitial.on_show_event							+= on_internal_interstitial_show_listener;
		
		KingdomManager.on_kingdom_progression_event					+= on_kingdom_progression_listener;

		LuckyEventManager.on_lucky_event_accepted_event				+= on_lucky_event_accepted_listener;

		Main.on_notifications_toggled_event							+= on_notifications_toggled_listener;

		PerkPrestige.on_perk_activated_event						+= on_perk_activated_listener;

		PlayerManager.on_player_prestige_complete_event				+= on_player_prestige_complete_listener;

		PlayerResource.on_crate_key_changed_event					+= on_crate_key_changed_listener;
		PlayerResource.on_currency_festival_changed_event			+= on_currency_festival_changed_listener;
		PlayerResource.on_currency_gold_empire_changed_event		+= on_currency_gold_empire_changed_listener;
		PlayerResource.on_currency_premium_changed_event			+= on_currency_premium_changed_listener;
		PlayerResource.on_currency_prestige_changed_event			+= on_currency_prestige_changed_listener;
		PlayerResource.on_currency_soft_changed_event				+= on_currency_soft_changed_listener;
		PlayerResource.on_token_changed_event						+= on_token_changed_listener;
		PlayerResource.on_vip_changed_event							+= on_vip_changed_listener;
		PlayerManager.on_player_level_changed_event					+= on_player_level_changed_listener;
		
		PopupBase.on_popup_show_event								+= on_popup_show_listener;
		PopupBase.on_popup_dismiss_event							+= on_popup_dismiss_listener;
		PopupGameSocial.on_achievements_click_event					+= on_game_social_achievements_click_listener;
		PopupGameSocial.on_leaderboards_click_event					+= on_game_social_leaderboards_click_listener;
		PopupLuckyEvent.on_watch_click_event						+= on_lucky_event_watch_click_listener;
		PopupNotEnoughCurrency.on_button_click_event				+= on_not_enough_currency_button_click_listner;
		PopupOfflineIncome.on_watch_click_event						+= on_offline_income_watch_click_listener;
		PopupRateUs.on_decline_click_event							+= on_rate_us_decline_click_listener;
		PopupRateUs.on_feedback_click_event							+= on_rate_us_feedback_click_listener;
		PopupRateUs.on_rate_click_event								+= on_rate_us_rate_click_listener;
		PopupReward.on_watch_click_event							+= on_reward_watch_click_listener;
		PopupVideoIncent.on_watch_click_event						+= on_video_incent_watch_click_listener;
		
		ProductBase.on_purchased_event								+= on_product_purchased_listener;
		ProductCoupon.on_product_coupon_claimed_event				+= on_product_coupon_claimed_listener;
		ProfitBoostManager.on_profit_boost_changed_event			+= on_profit_boost_changed_listener;
		QuestBase.on_quest_complete_event							+= on_quest_complete_listener;

		RewardBase.on_reward_claim_event							+= on_reward_claim_listener;

		ScreenAdvisorGachaSpin.on_gacha_user_choice_event			+= on_gacha_user_choice_listener;
		ScreenBase.on_screen_show_event								+= on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event							+= on_screen_dismiss_listener;
		ScreenFacebookInbox.on_facebook_requests_accepted_event		+= on_facebook_requests_accepted_listener;
		ScreenFestivalObjectives.on_watch_click_event				+= on_festival_watch_click_listener;
		ScreenSettings.on_feedback_click_event						+= on_settings_feedback_click_listener;
		ScreenSettings.on_number_format_click_event					+= on_number_format_click_listener;
		ScreenShop.on_hyperlink_click_event							+= on_shop_hyperlink_click_listener;

		ToastBase.on_show_tweens_finished_event						+= on_toast_show_tweens_finished_listener;
		ToastBase.on_toast_click_event								+= on_toast_click_listener;
		
		TournamentManager.on_tournament_enroll_event				+= on_tournament_enroll_listener;
		TournamentReward.on_tournament_reward_claim_event			+= on_tournament_reward_claim_listener;
		TutorialBase.on_tutorial_show_event							+= on_tutorial_show_listener;
		TutorialManager.on_tutorial_skip_event						+= on_tutorial_skip_listener;

		UIBase.on_offer_wall_clicked_event							+= on_offer_wall_clicked_listener;

		WidgetFeatureInfo.on_feature_info_dismiss_event				+= on_feature_info_dismiss_listener;
	}

	//--------------------------------------------------------------------------
	/// Tracks the gameplay heartbeat for player happiness/retention data.
	/// @return IEnumerator Coroutine object.
	private static System.Collections.IEnumerator heartbeat_coroutine()
	{
		// Cache for calculating data in milliseconds.
		Dictionary<string, string> data = new Dictionary<string, string>();

		while (true)
		{
			// Wait until time has passed to track the gameplay happiness/retention event (poll rate is random because frame rate determines the delta).
			yield return WAIT_FOR_HEARTBEAT;

			if (Main.IsPaused)
			{
				continue;
			}

			HeartbeatSecondsRemaining -= HEARTBEAT_POLL_RATE;

			if (HeartbeatSecondsRemaining > 0)
			{
				continue;
			}

			HeartbeatSecondsRemaining = HEARTBEAT_RATE;

			build_progression_data(data);
			track_event(new MetricEventData("Heartbeat", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_PROGRESSION, data));

			System.GC.Collect();
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks an event since the last time for the amount of time played since the last time.
	/// @return IEnumerator Coroutine object.
	private static System.Collections.IEnumerator player_level_coroutine()
	{
		yield return WAIT_FOR_MAX_FRANCHISE_TIER;

		// Cache for calculating data in milliseconds.
		Dictionary<string, string> data = new Dictionary<string, string>();
		build_progression_data(data);
		track_event(new MetricEventData(DATA_KEY_LEVEL_UP, SUBTYPE_1_GAMEPLAY, SUBTYPE_2_PROGRESSION, data));

		s_player_level_coroutine = null; 
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that various notifications had fired over the course of the session.
	/// @return IEnumerator Coroutine object.
	private static System.Collections.IEnumerator notifications_coroutine()
	{
		// Wait until the end of the frame.
		yield return null;

		if (s_notifications.Count == 0)
		{
			yield break;
		}

		s_notifications.Sort(delegate(GameNotificationBase x, GameNotificationBase y)
		{
			return x.FireTime.CompareTo(y.FireTime);
		});

		StringBuilder notification_types = new StringBuilder();

		for (int i = 0; i < s_notifications.Count; ++i)
		{
			if (i > 0)
			{
				notification_types.Append(',');
			}
			notification_types.Append(EnumCache.NOTIFICATION_TYPE[s_notifications[i].NotificationType]);
		}

		s_notifications.Clear();

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = notification_types.ToString();
		track_event(new MetricEventData("Local", SUBTYPE_1_NOTIFICATION, data));

		s_notifications_coroutine = null; 
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of an achievement being claimed by the player.
	/// @param achievement The Achievement container the tier belongs to.
	/// @param tier The tier number that was finished.
	private static void on_achievement_claimed_listener(Achievement achievement, int tier)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = achievement.UniqueID;
		track_event(new MetricEventData("Claimed", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_PROGRESSION, SUBTYPE_3_ACHIEVEMENTS, data, tier));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of an achievement tier completion from the player.
	/// @param achievement The Achievement container the tier belongs to.
	/// @param tier The tier number that was finished.
	private static void on_achievement_tier_complete_listener(Achievement achievement, int tier)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		build_progression_data(data);
		data[DATA_KEY_TYPE] = achievement.UniqueID;
		track_event(new MetricEventData("Completed", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_PROGRESSION, SUBTYPE_3_ACHIEVEMENTS, data, tier));
	}

	//--------------------------------------------------------------------------
	/// Tracks the user to spin again.
	/// @param state ScreenAdvisorGachaSpin.GachaState to provide the advisor, spin cost and state.
	private static void on_gacha_user_choice_listener(ScreenAdvisorGachaSpin.GachaState state)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_GACHA_TYPE]		= EnumCache.TIER_TYPE[state.TierType];
		data[DATA_KEY_ADVISOR_ID]		= state.Winner.UniqueID;
		data[DATA_KEY_ADVISOR_ADJECENT]	= string.Format("{0}, {1}", state.NeigborA.UniqueID, state.NeigborB.UniqueID);
		data[DATA_KEY_FREE_RESOURCE_USED]= BOOL_NAME[(s_token_gacha_used != PlayerResourceType.Invalid)];
		data[DATA_KEY_GACHA_SPINS]		= state.SpinCount.ToString();
		data[DATA_KEY_TYPE]				= state.SpinAgain ? "SpinAgain" : "NotNow";
		data[DATA_KEY_PRICE_STATUS]		= EnumCache.PRICE_STATUS[state.PriceStatus];
		track_event(new MetricEventData("SpinAgain", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_ADVISORS, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of when an advisor count was changed.
	/// @param advisor Advisor affected by the change.
	/// @param is_new_level Is the advisor leveling up?
	/// @param is_new_unlock Is the advisor obtained for the first time?
	/// @param source The way the advisor was obtained.
	private static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
	{
		// PPE hookup. We track as soon as the event fires because shortly after, some players will quit the game.
		if (AdvisorManager.NumAdvisorsUnlocked == 1)
		{
			track_ppe_event("FirstAdvisorCollected");
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		build_advisor_data(data, advisor);
		data[DATA_KEY_SOURCE]			= EnumCache.ADVISOR_SOURCE[source];

		if (s_token_gacha_used != PlayerResourceType.Invalid)
		{
			data[DATA_KEY_FREE_RESOURCE_USED] = BOOL_NAME[true];
			data[DATA_KEY_TYPE] = PLAYER_RESOURCE_NAME[s_token_gacha_used];
		}
		else
		{
			data[DATA_KEY_FREE_RESOURCE_USED] = BOOL_NAME[false];
		}
		
		s_token_gacha_used = PlayerResourceType.Invalid;

		build_progression_data(data);

		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_GAMEPLAY, SUBTYPE_2_ADVISORS, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that advisor is being swapped into an active slot.
	/// @param lineage_type LineageType of the slot that the advisor belongs to.
	/// @param slot Index of the advisor slot.
	/// @param new_advisor The new advisor being swapped in.
	/// @param old_advisor Current advisor the new advisor is replacing. MAY be null.
	private static void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
	{
		if (new_advisor == null)
		{
			return;
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_ADVISOR_SWAPPED_IN]	= new_advisor.UniqueID;

		if (old_advisor != null)
		{
			data[DATA_KEY_ADVISOR_SWAPPED_OUT] = old_advisor.UniqueID;
			data[DATA_KEY_TIME] = old_advisor.SecondsActivated.ToString();
		}

		track_event(new MetricEventData("Activated", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_ADVISORS, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a building has been purchased.
	/// @param building Building that was purchased.
	/// @param upgrade_info Upgrade info that corresponds to the cost type and cost amount of the purchase.
	private static void on_building_purchased_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		if (building.BuildingType == BuildingType.Invalid || upgrade_info == null)
		{
			return;
		}

		int total = 0;
		Dictionary<string, string> data = new Dictionary<string, string>();

		if (building.BuildingType == BuildingType.Franchise)
		{
			BuildingFranchise franchise = (building as BuildingFranchise);
			data[DATA_KEY_TYPE] = EnumCache.FRANCHISE_TYPE[franchise.FranchiseType];
			total = Statistics.get_num_purchases(franchise.FranchiseType);
			
			if (total == 1)
			{
				if (franchise.FranchiseType == FranchiseType.SlurpeeMart)
				{
					track_ppe_event("ThirdFranchisePurchased");
				}
				else if (franchise.FranchiseType == FranchiseType.MotoCityStadium)
				{
					track_ppe_event("SixthFranchisePurchased");
				}
			}
		}
		else
		{
			data[DATA_KEY_TYPE] = EnumCache.KINGDOM_TYPE[building.KingdomType];
			total = Statistics.get_num_house_purchases(building.KingdomType);
		}

		data[DATA_KEY_COST] = upgrade_info.Cost != null ? upgrade_info.Cost.Amount.ToString() : "0";
		
		string child2 = building.BuildingType == BuildingType.Franchise ? SUBTYPE_3_BUSINESS : SUBTYPE_3_HOUSE;
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_GAMEPLAY, SUBTYPE_2_PROGRESSION, child2, data, total));
	}

	//--------------------------------------------------------------------------
	/// Tracks the PPE for upgrade burger second time upgrade milestone.
	/// @param building Building that was upgrade.
	/// @param upgrade_info Upgrade info details.
	private static void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		if (building.BuildingType != BuildingType.Franchise)
		{
			return;
		}

		if (Statistics.get_num_purchases(FranchiseType.ArchBurger) > 1)
		{
			BuildingBase.on_building_upgraded_event -= on_building_upgraded_listener;
			return;
		}

		BuildingFranchise franchise = (building as BuildingFranchise);

		if (franchise.FranchiseType == FranchiseType.ArchBurger && upgrade_info.IsMilestone && building.Level >= 25)
		{
			BuildingBase.on_building_upgraded_event -= on_building_upgraded_listener;
			track_ppe_event("FourthFranchiseFirstMilestone");
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a Franchise has been unlocked at max level.
	/// @param franchise The franchise the max level upgrade just unlocked.
	/// @param tier_type The type of the tier the franchise just unlocked.
	private static void on_franchise_gilded_tier_listener(BuildingFranchise franchise, TierType tier_type)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = EnumCache.FRANCHISE_TYPE[franchise.FranchiseType];
		data[DATA_KEY_PALETTE_ID] = EnumCache.TIER_TYPE[tier_type];
		track_event(new MetricEventData("PaletteUnlocked", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_GOLD_EMPIRE, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a Franchise has new max level current palette.
	/// @param franchise The franchise the new max level tier.
	/// @param palette_previous The previous palette type the franchise was on.
	/// @param palette_current New Composite tier of the new max level tier.
	private static void on_franchise_palette_changed_listener(BuildingFranchise franchise, PaletteType palette_previous, PaletteType palette_current)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = EnumCache.FRANCHISE_TYPE[franchise.FranchiseType];
		data[DATA_KEY_PALETTE_SWAPPED_IN] = EnumCache.PALETTE_TYPE[palette_current];
		data[DATA_KEY_PALETTE_SWAPPED_OUT] = EnumCache.PALETTE_TYPE[palette_previous];
		track_event(new MetricEventData("PaletteSwapped", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_GOLD_EMPIRE, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the daily gift was collected.
	/// @param reward Reward that was collected.
	private static void on_daily_gift_collected_listener(RewardBase reward)
	{
		int num_crates = Statistics.NumRewardCratesDailyGift - 1;
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_CONSECUTIVE_DAYS] = Statistics.NumRewardCratesDailyGift.ToString();
		data[DATA_KEY_DAY_NUMBER] = DailyGiftManager.get_day(num_crates).ToString();
		data[DATA_KEY_REWARD_TIER] = DailyGiftManager.get_tier_type(num_crates).ToString();
		data[DATA_KEY_REWARD_TYPE] = get_reward_type(reward);
		track_event(new MetricEventData("Claimed", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_DAILY_GIFT, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of Festival/Tournament dialog video.
	private static void on_festival_watch_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = EnumCache.FESTIVAL_TYPE[FestivalManager.ActiveFestival];
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, SUBTYPE_3_FESTIVAL, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event when the player reachs the max kingdom (almost never).
	/// @param kingdom_type The kingdom the player is moving into.
	private static void on_kingdom_progression_listener(KingdomType kingdom_type)
	{
		// Send metric event, no specific values need tracking.
		Metrics.add_global_event_data(DATA_KEY_CURRENT_CITY, EnumCache.KINGDOM_TYPE[kingdom_type]);
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has accepted to double their earnings.
	/// @param lucky_event LuckyEvent the player had accepted.
	private static void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
	{
		Dictionary<LuckyEventType, string> type = lucky_event.LuckyEventSize == LuckyEventSize.Small ? LuckyEventDefinition.LUCKY_EVENT_NAMES_SMALL : LuckyEventDefinition.LUCKY_EVENT_NAMES_BIG;
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_BIZ_BONUS_TYPE] = type[LuckyEventManager.PendingLuckyEventType];
		data[DATA_KEY_TYPE] = EnumCache.LUCKY_EVENT_DOUBLING[lucky_event.DoublingType];
		track_event(new MetricEventData("Activated", SUBTYPE_1_UI, SUBTYPE_2_BUSINESS_BONUS, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has requested to watch the video for a lucky event.
	private static void on_lucky_event_watch_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();

		Dictionary<LuckyEventType, string> type = LuckyEventManager.PendingLuckyEvent.LuckyEventSize == LuckyEventSize.Small ? LuckyEventDefinition.LUCKY_EVENT_NAMES_SMALL : LuckyEventDefinition.LUCKY_EVENT_NAMES_BIG;
		data[DATA_KEY_BIZ_BONUS_TYPE] = type[LuckyEventManager.PendingLuckyEventType];
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, SUBTYPE_2_BUSINESS_BONUS, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has toggled notifications on/off using the in-app UI.
	/// @param is_enabled True if the notifications were toggled on, false if toggled off.
	private static void on_notifications_toggled_listener(bool is_enabled)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_ENABLED] = BOOL_NAME[is_enabled];
		track_event(new MetricEventData("Toggled", SUBTYPE_1_NOTIFICATION, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player was not able to purchase something due to not having enough premium currency.
	/// @param variant The variant of the popup the player clicked on to purchase from.
	private static void on_not_enough_currency_button_click_listner(PopupNotEnoughCurrency.Variant variant)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = variant.ToString();

		ProductIAPCurrencyPremium product = PopupNotEnoughCurrency.Product;

		if (product != null)
		{
			data[DATA_KEY_PACKAGE] = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[product.ProductVariant];
		}

		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, "PopupNotEnoughCurrency", data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has requested to watch a video in the offline income popup.
	private static void on_offline_income_watch_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, "OfflineIncome", data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has requested to watch the video for Venture Girl reward.
	/// @param reward Reward that was collected.
	private static void on_reward_watch_click_listener(RewardBase reward)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_REWARD_TYPE] = get_reward_type(reward);
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, "Reward", data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has requested to watch the video for offer wall rewards.
	private static void on_video_incent_watch_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, "VideoIncent", data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has seen the Internal Interstitial in game.
	/// @param interstitial A reference to the internal interstitial object shown.
	private static void on_internal_interstitial_show_listener(InternalInterstitial interstitial)
	{
		if (s_ui_show_time.ContainsKey(interstitial.Identifier))
		{
			return;
		}

		s_ui_show_time[interstitial.Identifier] = Time.time;

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = interstitial.Identifier;
		data[DATA_KEY_PLACEMENT] = interstitial.PlacementID;

		if (interstitial is InternalInterstitialMidasTap)
		{
			data[DATA_KEY_MIDAS_TAP_LEVEL] = TapManager.MidasTierCurrent.ToString();
		}
		else if (interstitial is InternalInterstitialStarterPack)
		{
			data[DATA_KEY_PACKAGE] = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[StarterPack.ProductVariant];
		}

		track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data));
		Singleton<ABTestManager>.Instance.advance_to_state(interstitial.Identifier);
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has seen a popup in-game.
	/// @param popup A reference to the popup object shown.
	private static void on_popup_show_listener(PopupBase popup)
	{
		string identifier = popup.ClassName;

		if (s_ui_show_time.ContainsKey(identifier))
		{
			return;
		}

		string category = get_ui_category(popup);
		s_ui_show_time[identifier] = Time.time;
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = identifier;

		if (popup.ShowSource != UIShowSource.Untracked)
		{
			data[DATA_KEY_SOURCE] = UI_SHOW_SOURCE[popup.ShowSource];
		}

		if (popup is PopupAdvisorInfo)
		{
			AdvisorBase advisor = (popup as PopupAdvisorInfo).Advisor;
			data[DATA_KEY_ADVISOR_ID] = advisor.UniqueID;
			data[DATA_KEY_LEVEL] = advisor.Level.ToString();
		}
		else if (popup is PopupAdvisorProductAvailable)
		{
			data[DATA_KEY_ADVISOR_ID] = (popup as PopupAdvisorProductAvailable).Advisor.UniqueID;
		}
		else if (popup is PopupCurrencyPremiumSubscriptionCollect)
		{
			data[DATA_KEY_DAY_NUMBER] = CurrencyPremiumSubscription.CollectedDays.ToString();
			data[DATA_KEY_EXPIRED] = BOOL_NAME[(CurrencyPremiumSubscription.SecondsRemaining <= 0d)];
			data[DATA_KEY_REMAINING] = CurrencyPremiumSubscription.DaysRemaining.ToString();
		}
		else if (popup is PopupLuckyEvent)
		{
			LuckyEvent lucky_event = LuckyEventManager.PendingLuckyEvent;
			
			if (lucky_event != null)
			{
				Dictionary<LuckyEventType, string> type = lucky_event.LuckyEventSize == LuckyEventSize.Small ? LuckyEventDefinition.LUCKY_EVENT_NAMES_SMALL : LuckyEventDefinition.LUCKY_EVENT_NAMES_BIG;
				data[DATA_KEY_BIZ_BONUS_TYPE] = type[lucky_event.LuckyEventType];
				data[DATA_KEY_TYPE] = LuckyEventManager.IsIncentAvailable ? "Video" : "NotVideo";
			}
		}
		else if (popup is PopupMidasTap)
		{
			data[DATA_KEY_MIDAS_TAP_LEVEL] = TapManager.MidasTierCurrent.ToString();
		}
		else if (popup is PopupStarterPack)
		{
			data[DATA_KEY_PACKAGE] = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[StarterPack.ProductVariant];
		}
		else if (popup is PopupNotEnoughCurrency)
		{
			PopupNotEnoughCurrency popup_not_enough = (popup as PopupNotEnoughCurrency);
			data[DATA_KEY_TYPE] = popup_not_enough.get_active_variant().ToString();

			if (PopupNotEnoughCurrency.Product != null)
			{
				data[DATA_KEY_PACKAGE] = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[PopupNotEnoughCurrency.Product.ProductVariant];
			}
		}

		if (popup is PopupProfitBoost)
		{
			track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, category, data, ProfitBoostManager.get_activation_price(KingdomManager.ActiveLineage).Amount));
		}
		else if (category != null)
		{
			track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, category, data));
		}
		else
		{
			track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data));
		}
		
		Singleton<ABTestManager>.Instance.advance_to_state(identifier);
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has dismissed a popup in-game.
	/// @param popup A reference to the popup object dismissed.
	private static void on_popup_dismiss_listener(PopupBase popup)
	{
		string category = get_ui_category(popup);
		string identifier = popup.ClassName;

		if (!s_ui_show_time.ContainsKey(identifier))
		{
			return;
		}
		
		int seconds_visible = (int)(Time.time - s_ui_show_time[identifier]);
		s_ui_show_time.Remove(identifier);

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = identifier;
		data[DATA_KEY_TIME] = seconds_visible.ToString();

		if (popup.ShowSource != UIShowSource.Untracked)
		{
			data[DATA_KEY_SOURCE] = UI_SHOW_SOURCE[popup.ShowSource];
		}

		if (popup is PopupAdvisorProductAvailable)
		{
			PopupAdvisorProductAvailable popup_advisor_product = (popup as PopupAdvisorProductAvailable);
			
			if (popup_advisor_product.Advisor != null)
			{
				data[DATA_KEY_ADVISOR_ID] = popup_advisor_product.Advisor.UniqueID;
			}
		}
		else if (popup is PopupMidasTap)
		{
			data[DATA_KEY_MIDAS_TAP_LEVEL] = TapManager.MidasTierCurrent.ToString();
		}
		else if (popup is PopupNotEnoughCurrency)
		{
			data[DATA_KEY_DECLINED] = BOOL_NAME[PopupNotEnoughCurrency.IsDeclined];

			if (PopupNotEnoughCurrency.PriceStatus != PriceStatus.Invalid)
			{
				data[DATA_KEY_PRICE_STATUS] = EnumCache.PRICE_STATUS[PopupNotEnoughCurrency.PriceStatus];
			}
		}
		else if (popup is PopupStarterPack)
		{
			PopupStarterPack popup_starter_pack = (popup as PopupStarterPack);
			data[DATA_KEY_DECLINED] = BOOL_NAME[popup_starter_pack.IsDeclined];
			data[DATA_KEY_PACKAGE] = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[StarterPack.ProductVariant];
		}

		if (category != null)
		{
			track_event(new MetricEventData("Dismissed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, category, data));
		}
		else
		{
			track_event(new MetricEventData("Dismissed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data));
		}

		Singleton<ABTestManager>.Instance.advance_to_state((string)null);
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has seen a screen in-game.
	/// @param screen A reference to the screen object shown.
	private static void on_screen_show_listener(ScreenBase screen)
	{
		string identifier = screen.ClassName;

		if (s_ui_show_time.ContainsKey(identifier))
		{
			return;
		}

		string category = get_ui_category(screen);
		s_ui_show_time[identifier] = Time.time;

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = identifier;

		if (screen.ShowSource != UIShowSource.Untracked)
		{
			data[DATA_KEY_SOURCE] = UI_SHOW_SOURCE[screen.ShowSource];
		}

		if (screen is ScreenShop)
		{
			data[DATA_KEY_SALE] = BOOL_NAME[CurrencyPremiumSale.IsAvailable];
		}
		else if (screen is ScreenVIP)
		{
			data[DATA_KEY_EXPIRED] = BOOL_NAME[(VIPManager.SecondsRemaining <= 0)];
			data[DATA_KEY_LEVEL] = VIPManager.Level.ToString();
			data[DATA_KEY_TIME] = VIPManager.SecondsRemaining.ToString();
		}

		if (category != null)
		{
			track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, category, data));
		}
		else
		{
			track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data));
		}

		Singleton<ABTestManager>.Instance.advance_to_state(identifier);
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has dismissed a screen in-game.
	/// @param screen A reference to the screen object dismissed.
	private static void on_screen_dismiss_listener(ScreenBase screen)
	{
		string category = get_ui_category(screen);
		string identifier = screen.ClassName;

		if (!s_ui_show_time.ContainsKey(identifier))
		{
			return;
		}

		int seconds_visible = (int)(Time.time - s_ui_show_time[identifier]);
		s_ui_show_time.Remove(identifier);

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = identifier;
		data[DATA_KEY_TIME] = seconds_visible.ToString();

		if (screen.ShowSource != UIShowSource.Untracked)
		{
			data[DATA_KEY_SOURCE] = UI_SHOW_SOURCE[screen.ShowSource];
		}

		if (category != null)
		{
			track_event(new MetricEventData("Dismissed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, category, data));
		}
		else
		{
			track_event(new MetricEventData("Dismissed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data));
		}

		Singleton<ABTestManager>.Instance.advance_to_state((string)null);
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the offer wall was clicked and an event for offer wall shows on screen.
	/// @param ui UIBase that triggered the clicked event.
	private static void on_offer_wall_clicked_listener(UIBase ui)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE] = ui.ClassName;
		append_festival_data(data);
		append_tournament_data(data);
		track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, SUBTYPE_3_OFFER_WALL, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a toast's animations are finished in a fully showing state.
	/// @param toast ToastBase reference of the toast that has finished the show tween and is fully displayed.
	private static void on_toast_show_tweens_finished_listener(ToastBase toast)
	{
		on_toast_listener(toast, "Displayed");
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a toast has been clicked by the player.
	/// @param toast ToastBase reference who previously emitted the event.
	private static void on_toast_click_listener(ToastBase toast)
	{
		on_toast_listener(toast, "Pressed");
	}

	//--------------------------------------------------------------------------
	/// Tracks the toast event fired either on displayed or clicked.
	/// @param toast ToastBase given by the event handler.
	/// @param event_name Name of the event being expressed.
	private static void on_toast_listener(ToastBase toast, string event_name)
	{
		string identifier = toast.ClassName;
		string subtype_3 = (toast is ToastMidasTap || toast is ToastShopOffer || toast is ToastShopPackStatus || toast is ToastCrossPromo) ? SUBTYPE_3_PROMO : SUBTYPE_1_GAMEPLAY;
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = identifier;
		data[DATA_KEY_PRIORITY] = toast.Priority.ToString();

		if (toast is ToastMidasTap)
		{
			data[DATA_KEY_MIDAS_TAP_LEVEL] = TapManager.MidasTierCurrent.ToString();
		}
		else if (toast is ToastFestivalReward || toast is ToastFestivalTimer)
		{
			append_festival_data(data);
		}
		else if (toast is ToastTournamentTimer)
		{
			append_tournament_data(data);
		}

		track_event(new MetricEventData(event_name, SUBTYPE_1_UI, SUBTYPE_2_TOASTS, subtype_3, data));
	}

	//--------------------------------------------------------------------------
	/// Track the profit boost event of when a profit boost has been activated.
	/// @param lineage_type LineageType of the profit boost activation.
	/// @param is_active True if the profit boost is active.
	/// @param cost Informational currency removed from player tracking boost cost.
	private static void on_profit_boost_changed_listener(LineageType lineage_type, bool is_active, PlayerResourceChangeData cost)
	{
		if (!is_active || Statistics.NumProfitBoost == 1) // First activation is a tutorial.
		{
			return;
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[PlayerResourceSource.ProfitBoost];
		track_event(new MetricEventData(DATA_KEY_SPENT, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[cost.PlayerResourceType], data, cost.Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of a quest completion.
	/// @param quest QuestBase that has been completed.
	private static void on_quest_complete_listener(QuestBase quest)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = EnumCache.QUEST_TYPE[quest.QuestType];
		data[DATA_KEY_COMPLETION_TYPE] = (quest.CompletionType == PlayerResourceType.Invalid) ? DATA_KEY_REQUIREMENT : PLAYER_RESOURCE_NAME[quest.CompletionType];

		int complete = 0;

		for (int index = 0; index < QuestManager.ActiveQuests.Length; ++index)
		{
			if (QuestManager.ActiveQuests[index] != null && QuestManager.ActiveQuests[index].Progress >= QuestManager.ActiveQuests[index].Goal)
			{
				complete++;
			}
		}

		data[DATA_KEY_COMPLETION_ORDER] = complete.ToString();
		track_event(new MetricEventData("QuestCompleted", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_QUEST, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a reward was claimed.
	/// @param reward RewardBase that was claimed.
	private static void on_reward_claim_listener(RewardBase reward)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_REWARD_TIER] = EnumCache.TIER_TYPE[reward.TierType];
		data[DATA_KEY_REWARD_TYPE] = get_reward_type(reward);

		if (reward.Source == RewardSouce.Quest)
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < QuestManager.ActiveQuests.Length; ++i)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append(EnumCache.QUEST_TYPE[QuestManager.ActiveQuests[i].QuestType]);
			}

			data[DATA_KEY_QUEST_LIST] = sb.ToString();
			data[DATA_KEY_REFRESHED] = BOOL_NAME[(QuestManager.NumRefreshesDaily > 0)];
		}

		if (reward.Source == RewardSouce.Festival)
		{
			float weekly_index = -1f;
			double amount_required = FestivalManager.get_currency_festival_required(reward, out weekly_index);

			if (weekly_index != -1f)
			{
				data[DATA_KEY_REQUIREMENT] = amount_required.ToString();
				data[DATA_KEY_INDEX] = weekly_index.ToString("#.0");
			}
		}

		RewardAdvisor reward_advisor = reward as RewardAdvisor;

		if (reward_advisor != null)
		{
			data[DATA_KEY_TYPE] = reward_advisor.Advisor.UniqueID;
			data[DATA_KEY_AMOUNT] = reward_advisor.get_advisor_count().ToString();
		}

		RewardPlayerResource reward_resource = reward as RewardPlayerResource;

		if (reward_resource != null)
		{
			data[DATA_KEY_TYPE] = PLAYER_RESOURCE_NAME[reward_resource.PlayerResourceType];
			data[DATA_KEY_AMOUNT] = reward_resource.PlayerResourceChangeData.Amount.ToString();
		}

		track_event(new MetricEventData("RewardClaimed", SUBTYPE_1_GAMEPLAY, EnumCache.REWARD_SOURCE[reward.Source], data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the 1 time rebuild purchase after leveling up by spending premium currency.
	private static void on_rebuild_listener(PlayerResourceChangeData cost)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[PlayerResourceSource.PrestigeRebuild];
		track_event(new MetricEventData(DATA_KEY_SPENT, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[cost.PlayerResourceType], data, cost.Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a prestige perk has been activated.
	/// @param perk PerkPrestige that was activated.
	/// @param source Activation source.
	private static void on_perk_activated_listener(PerkPrestige perk, PerkPrestige.ActivateSource source)
	{
		if (source != PerkPrestige.ActivateSource.Buy)
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = perk.UniqueID;
		data[DATA_KEY_SOURCE] = EnumCache.PERK_ACTIVATE_SOURCE[source];
		track_event(new MetricEventData(DATA_KEY_SPENT, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[perk.PlayerResourceType], data, perk.get_cost(true).Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a player has completed prestige.
	/// @param reset A flag that determines if the user chose to reset or not.
	/// @param currency_prestige_delta Informational amount of the user's prestige you can gain through resetting.
	private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
	{
		if (!reset)
		{
			return;
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = "Reset";
		data[DATA_KEY_FREE_RESOURCE_USED] = BOOL_NAME[s_token_prestige_used];
		data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[PlayerResourceSource.Prestige];
		s_token_prestige_used = false;
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[currency_prestige_delta.PlayerResourceType], data, currency_prestige_delta.Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained reward crate keys.
	/// @param new_amount Brand new amount used to query if the value never reaches below 0.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_crate_key_changed_listener(double new_amount, double delta, PlayerResourceSource source)
	{
		if (delta < 0)
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[source];
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CrateKey], data, delta));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has gained player resource points from claiming festival rewards.
	/// @param player_resource PlayerResource reference that trigger the event.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_currency_festival_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		if (delta < 0 || source == PlayerResourceSource.Tap)
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[source];
		append_festival_data(data);
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[player_resource.PlayerResourceType], data, delta));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained gold currency.
	/// @param new_amount Brand new amount used to query if the value never reaches below 0.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_currency_gold_empire_changed_listener(double new_amount, double delta, PlayerResourceSource source)
	{
		if (delta < 0)
		{
			return;
		}

		// Ignore proper IAP tracking.
		switch (source)
		{
		case PlayerResourceSource.DebugMenu:
		case PlayerResourceSource.Pack:
		case PlayerResourceSource.ProductGoldEmpire:
			return;
		default:
			Dictionary<string, string> data = new Dictionary<string, string>();
			data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[source];
			track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyGoldEmpire], data, delta));
			break;
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained premium currency.
	/// @param new_amount Brand new amount used to query if the value never reaches below 0.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_currency_premium_changed_listener(double new_amount, double delta, PlayerResourceSource source)
	{
		Metrics.add_global_event_data(DATA_KEY_PLAYER_RESOURCE_TOTAL[PlayerResourceType.CurrencyPremium], new_amount.ToString());

		if (source == PlayerResourceSource.DebugMenu)
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[MetricEventBase.DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[source];
		data[DATA_KEY_AMOUNT_PENDING_IAP] = AmountPendingIAP.ToString();

		if (delta < 0)
		{
			data[DATA_KEY_USED_IAP] = BOOL_NAME[(AmountPendingIAP > 0)];
			AmountPendingIAP = Math.Max(0, AmountPendingIAP + delta);
		}

		build_progression_data(data);
		track_event(new MetricEventData(delta < 0 ? MetricEventBase.DATA_KEY_SPENT : MetricEventBase.DATA_KEY_EARNED, 
			SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyPremium], data, Math.Abs(delta)));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained soft currency.
	/// @param player_resource PlayerResource reference that trigger the event.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_currency_soft_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		if (delta < 0)
		{
			return;
		}

		// Ignore proper IAP tracking.
		switch (source)
		{
		case PlayerResourceSource.Pack:
		case PlayerResourceSource.ProductGacha:
		case PlayerResourceSource.ProductInterstitial:
		case PlayerResourceSource.ProductShop:
		case PlayerResourceSource.LuckyEvent:
		case PlayerResourceSource.NotEnoughCurrency:
		case PlayerResourceSource.AdvisorDuplicate:
			Dictionary<string, string> data = new Dictionary<string, string>();
			data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[source];
			track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[player_resource.PlayerResourceType], data, Math.Abs(delta)));
			break;
		default:
			break;
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained prestige currency.
	/// @param player_resource PlayerResource reference that trigger the event.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_currency_prestige_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		Metrics.add_global_event_data(DATA_KEY_PLAYER_RESOURCE_TOTAL[player_resource.PlayerResourceType], player_resource.Amount.ToString());
	}
	
	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained a claim token for any resource.
	/// @param player_resource PlayerResource reference that trigger the event.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_token_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		PlayerResourceType player_resource_type = player_resource.PlayerResourceType;

		if (PlayerResourceManager.is_token_gacha(player_resource_type))
		{
			s_token_gacha_used = player_resource_type;
		}
		else if (player_resource_type == PlayerResourceType.TokenPrestige)
		{
			s_token_prestige_used = true;
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player gained VIP points.
	/// @param new_amount Brand new amount used to query if the value never reaches below 0.
	/// @param delta Amount change in the source.
	/// @param source Source responsible for the change in amount.
	private static void on_vip_changed_listener(double new_amount, double delta, PlayerResourceSource source)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_LEVEL]			= VIPManager.Level.ToString();
		data[DATA_KEY_TIME]				= VIPManager.SecondsRemaining.ToString();
		data[DATA_KEY_SOURCE] = EnumCache.PLAYER_RESOURCE_SOURCE[source];
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.VIP], data, Math.Abs(delta)));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a shop product has been purchased.
	/// @param product ProductShop reference whom was purchased.
	/// @param source Identifies from where the shop product was purchased.
	private static void on_product_shop_purchased(ProductShop product, ProductSource source)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE] = EnumCache.PRODUCT_SOURCE[source];
		data[DATA_KEY_TYPE] = EnumCache.PRODUCT_SHOP_VARIANT[product.ProductVariant];
		data[DATA_KEY_PRICE] = product.Price.Amount.ToString();

		if (product is ProductShopAdvisor)
		{
			ProductShopAdvisor shop_product_advisor = product as ProductShopAdvisor;
			build_advisor_data(data, shop_product_advisor.Advisor);
			data[DATA_KEY_ADVISOR_COUNT_SHOP_DAY] = shop_product_advisor.DailyCounter.ToString();

			// See if we can list the adjacent advisors (to get an idea of what the advisors are amongst the possible advisors for the user).
			List<ProductShop> products = ProductManager.get_available_products_shop();
			List<ProductShopAdvisor> neighbors = new List<ProductShopAdvisor>(2);
			
			for (int index = products.Count, i = 0; i < index && neighbors.Count < 2; ++i)
			{
				ProductShopAdvisor nearby = products[i] as ProductShopAdvisor;

				if (nearby != null && nearby != shop_product_advisor)
				{
					neighbors.Add(nearby);
				}
			}

			if (neighbors != null && neighbors.Count == 2)
			{
				data[DATA_KEY_ADVISOR_ADJECENT] = string.Format("{0}, {1}", neighbors[0].Advisor.UniqueID, neighbors[1].Advisor.UniqueID);
			}
			else if (neighbors != null && neighbors.Count == 1)
			{
				data[DATA_KEY_ADVISOR_ADJECENT] = neighbors[0].Advisor.UniqueID;
			}
		}

		build_progression_data(data);
		track_event(new MetricEventData(DATA_KEY_SPENT, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyPremium], data, product.Price.Amount));

		// Extra tracking for prestige currency gained through the shop purchase.
		if (product is ProductShopCurrencyPrestige)
		{
			ProductShopCurrencyPrestige product_prestige = product as ProductShopCurrencyPrestige;
			double amount = product_prestige.PreviousPurchaseAmount;
			track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[product_prestige.PlayerResourceType], data, amount));
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that an advisor gacha spin has been purchased.
	/// @param product ProductAdvisorGachaSpin reference whom was purchased.
	/// @param source Identifies from where the advisor gacha spin was purchased.
	private static void on_product_advisor_gacha_spin_purchased(ProductAdvisorGachaSpin product, ProductSource source)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE]	= EnumCache.PRODUCT_SOURCE[source];
		data[DATA_KEY_TYPE]		= EnumCache.TIER_TYPE[product.TierType];
		track_event(new MetricEventData(DATA_KEY_SPENT, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[product.Price.PlayerResourceType], data, product.Price.Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that an premium currency package purchase has been purchased.
	/// @param product ProductIAP reference whom was purchased.
	/// @param source Identifies from where the premium currency package purchase was purchased.
	private static void on_product_iap_purchased(ProductIAPCurrencyPremium product, ProductSource source)
	{
		double amount_gems = product.get_amount(PlayerResourceType.CurrencyPremium, true, true);

		AmountPendingIAP += amount_gems;
				
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE]	= EnumCache.PRODUCT_SOURCE[source];
		data[DATA_KEY_PACKAGE]		= EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[product.ProductVariant];
		data[DATA_KEY_SALE]				= BOOL_NAME[CurrencyPremiumSale.IsAvailable];
		data[DATA_KEY_AMOUNT_PENDING_IAP] = AmountPendingIAP.ToString();

		append_festival_data(data);
		append_tournament_data(data);

		// The amount here will include all PlayerResource points (each given individually). No need to track them separately, just the premium currency and gold empire currency.
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyPremium], data, amount_gems));
		
		// Some packs may have gold empire related to it, track that separately.
		double amount_gold_empire = product.get_amount(PlayerResourceType.CurrencyGoldEmpire, true, true);

		if (amount_gold_empire > 0)
		{
			track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyGoldEmpire], data, amount_gold_empire));
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a product reward crate promotion has been purchased.
	/// @param product ProductRewardCrate reference whom was purchased.
	/// @param source Identifies from where the product reward crate promotion was purchased.
	private static void on_product_reward_crate_purchased(ProductRewardCrate product, ProductSource source)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE]	= EnumCache.PRODUCT_SOURCE[source];
		data[DATA_KEY_PACKAGE]		= EnumCache.TIER_TYPE[product.TierType];
		track_event(new MetricEventData(DATA_KEY_SPENT, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[PlayerResourceType.CrateKey], data, product.Price.Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a product player resource wih PlayerResource has been purchased.
	/// @param product ProductStandardPlayerResource reference whom was purchased.
	/// @param source Identifies from where the product player resource was purchased.
	private static void on_product_player_resource_purchased(ProductStandardPlayerResource product, ProductSource source)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE]	= EnumCache.PRODUCT_SOURCE[source];
		data[DATA_KEY_TYPE]		= EnumCache.PRODUCT_STANDARD_PLAYER_RESOURCE[product.ProductVariant];
		data[DATA_KEY_LINEAGE]		= EnumCache.LINEAGE_TYPE[KingdomManager.ActiveLineage];
		track_event(new MetricEventData(DATA_KEY_EARNED, SUBTYPE_1_RESOURCES, PLAYER_RESOURCE_NAME[product.Amount.PlayerResourceType], data, product.Amount.Amount));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a product has been purchased.
	/// @param product ProductBase reference whom was purchased.
	/// @param source Identifies from where the product purchase triggered.
	private static void on_product_purchased_listener(ProductBase product, ProductSource source)
	{
		ProductShop s_product = product as ProductShop;
		
		if (s_product != null)
		{
			on_product_shop_purchased(s_product, source);
			return;
		}
		
		ProductAdvisorGachaSpin ag_spin_product = product as ProductAdvisorGachaSpin;
		
		if (ag_spin_product != null)
		{
			on_product_advisor_gacha_spin_purchased(ag_spin_product, source);
			return;
		}

		ProductIAPCurrencyPremium iap_product = product as ProductIAPCurrencyPremium;
		
		if (iap_product != null)
		{
			on_product_iap_purchased(iap_product, source);
			return;
		}
		
		ProductRewardCrate rw_crate_product = product as ProductRewardCrate;
		
		if (rw_crate_product != null)
		{
			on_product_reward_crate_purchased(rw_crate_product, source);
			return;
		}

		ProductStandardPlayerResource sp_r_product = product as ProductStandardPlayerResource;
		
		if (sp_r_product != null)
		{
			on_product_player_resource_purchased(sp_r_product, source);
			return;
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a product coupon promotion has been claimed.
	/// @param product ProductIAPCurrencyPremium product instance whom was purchased via discount promotion.
	private static void on_product_coupon_claimed_listener(ProductIAPCurrencyPremium product)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_SOURCE]	= EnumCache.COUPON_SOURCE[ProductCoupon.CouponSource];
		data[DATA_KEY_TYPE]		= EnumCache.COUPON_TYPE[ProductCoupon.CouponType];
		data[DATA_KEY_PACKAGE]		= EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[product.ProductVariant];
		track_event(new MetricEventData("Claimed", SUBTYPE_1_GAMEPLAY, "Coupon", data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a hyperlink in the shop was clicked.
	/// @param variant_name The variant name of the shop item that had a hyperlink click.
	private static void on_shop_hyperlink_click_listener(string variant_name)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = variant_name;
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, SUBTYPE_3_SHOP, data));
	}

	/// <summary>
	/// Tracks the event of when the player's level has been changed.
	/// </summary>
	private static void on_player_level_changed_listener()
	{
		Metrics.add_global_event_data(DATA_KEY_CURRENT_PLAYER_LEVEL, PlayerManager.Level.ToString());
		start_coroutine(player_level_coroutine(), ref s_player_level_coroutine);
	}

	//--------------------------------------------------------------------------
	/// Track the tournament event of when a player enrolled in a tournament.
	private static void on_tournament_enroll_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_LEAGUE] = TournamentManager.CurrentLeague.UniqueID;
		data[DATA_KEY_NUM_TOURNAMENT_REWARDS] = Statistics.NumTournamentRewards.ToString();
		append_tournament_data(data);
		track_event(new MetricEventData("Enrolled", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_TOURNAMENT, data));
	}

	//--------------------------------------------------------------------------
	/// Track the tournament reward claim event of when a player receives a tournament's rank reward.
	/// @param tournament_reward TournamentReward claimed.
	private static void on_tournament_reward_claim_listener(TournamentReward tournament_reward)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_LEAGUE] = TournamentManager.CurrentLeague.UniqueID;
		data[DATA_KEY_PERCENTILE] = EnumCache.PERCENTILE[TournamentManager.CurrentPercentile];
		track_event(new MetricEventData("Claimed", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_TOURNAMENT, data));
	}

	//--------------------------------------------------------------------------
	/// Track the tutorial event of when a tutorial begins.
	/// @param tutorial Tutorial that has started.
	private static void on_tutorial_show_listener(TutorialBase tutorial)
	{
		string identifier = tutorial.ClassName;

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TIME] = Math.Ceiling(Main.SecondsInGame).ToString();
		track_event(new MetricEventData(identifier, SUBTYPE_1_GAMEPLAY, SUBTYPE_2_FUNNELS, SUBTYPE_3_TUTORIAL, data));
	}

	//--------------------------------------------------------------------------
	/// Track the tutorial event of when a tutorial is being skipped.
	/// @param tutorial_type Type of tutorial that is being skipped.
	private static void on_tutorial_skip_listener(Type tutorial_type)
	{
		string identifier = string.Format("Skipping{0}", tutorial_type.ToString());

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TIME] = Math.Ceiling(Main.SecondsInGame).ToString();
		track_event(new MetricEventData(identifier, SUBTYPE_1_GAMEPLAY, SUBTYPE_2_FUNNELS, SUBTYPE_3_TUTORIAL, data));
	}
	
	//--------------------------------------------------------------------------
	/// Tracks the event that the player has clicked the no button on the rate us popup.
	private static void on_rate_us_decline_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		build_progression_data(data);
		track_event(new MetricEventData("RateUsDecline", SUBTYPE_1_UI, SUBTYPE_2_RATE_US, InternalInterstitialRateUs.LastPlacementAlias, data));
	}
	
	//--------------------------------------------------------------------------
	/// Tracks the event that the player has clicked the feedback button on the rate us popup.
	private static void on_rate_us_feedback_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		build_progression_data(data);
		track_event(new MetricEventData("RateUsFeedback", SUBTYPE_1_UI, SUBTYPE_2_RATE_US, InternalInterstitialRateUs.LastPlacementAlias, data));
	}
	
	//--------------------------------------------------------------------------
	/// Tracks the event that the player has clicked the rate button on the rate us popup.
	private static void on_rate_us_rate_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		build_progression_data(data);
		track_event(new MetricEventData("RateUsRate", SUBTYPE_1_UI, SUBTYPE_2_RATE_US, InternalInterstitialRateUs.LastPlacementAlias, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has clicked the setting feedback button.
	private static void on_settings_feedback_click_listener()
	{
		track_event(new MetricEventData("ContactUs", SUBTYPE_1_FEEDBACK, (Dictionary<string, string>)null));
	}

	//--------------------------------------------------------------------------
	/// Tracks the single value event that the number format has been toggled.
	private static void on_number_format_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NUMBER_FORMAT_CURRENT] = EnumCache.NUMBER_FORMAT[UIManager.NumberFormat];
		data[DATA_KEY_NUMBER_FORMAT_LPV] = EnumCache.NUMBER_FORMAT[UIManager.NumberFormatLPV];
		data[DATA_KEY_ENABLED] = BOOL_NAME[UIManager.NumberFormat == NumberFormat.Scientific];
		track_event(new MetricEventData("ScientificNotation", SUBTYPE_1_UI, data));
	}
	
	//--------------------------------------------------------------------------
	/// Tracks the event that the player has dismissed the feature info widget.
	/// @param widget WidgetFeatureInfo that was dismissed.
	private static void on_feature_info_dismiss_listener(WidgetFeatureInfo widget)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = NGUITools.FindInParents<UIBase>(widget.gameObject).ClassName;
		data[DATA_KEY_TYPE] = EnumCache.FEATURE_INFO_TYPE[widget.FeatureInfoType];
		data[DATA_KEY_TIME] = widget.SecondsShown.ToString();

		if (widget is WidgetAdvisorInfo)
		{
			AdvisorBase advisor = (widget as WidgetAdvisorInfo).Advisor;

			if (advisor != null)
			{
				data[DATA_KEY_ADVISOR_ID] = advisor.UniqueID;
			}
		}

		track_event(new MetricEventData("Closed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, SUBTYPE_3_FEATURE_INFO, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a game notification has been created (at most, 1 notification of each type will be tracked).
	/// @note This must be done at the end of the frame so all notifications are pushed before tracking.
	/// @param notif GameNotificationBase with notification enumerated type.
	private static void on_game_notification_processed_listener(GameNotificationBase notif)
	{
		s_notifications.Add(notif);
		
		if (s_notifications_coroutine == null)
		{
			s_notifications_coroutine = start_coroutine(notifications_coroutine());
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that a push notification has been created.
	/// @param push_notification_type PushNotificationType enumerated type.
	private static void on_push_notification_processed_listener(PushNotificationType push_notification_type)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = EnumCache.PUSH_NOTIFICATION_TYPE[push_notification_type];

		if (push_notification_type == PushNotificationType.ChurnIncentivized)
		{
			data[DATA_KEY_REWARD_TYPE] = EnumCache.PLAYER_RESOURCE_TYPE[PlayerResourceType.CurrencyPremium];
		}

		track_event(new MetricEventData("Push", SUBTYPE_1_NOTIFICATION, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event that the player has dismissed the video reward popup.
	/// @param placement_alias Placement alias that was shown from ts.
	/// @param placement_id Placement alias that was requested from ts.
	private static void on_incentivized_dismissed_listener(string placement_alias, string placement_id)
	{
		if (IncentivizeManager.LastWebRedirectDestination != WebRedirectDestination.VideoProvider)
		{
			return;
		}
		
		track_event(new MetricEventData("Dismissed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, SUBTYPE_3_OFFER_WALL, (Dictionary<string, string>)null));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of points been given to the user from completing an offer wall/video.
	/// @param info A reference to the reward info from Tapjoy.
	private static void on_incentivized_award_points_listener(ref RewardInfo info)
	{
		if (info.m_reward_amount <= 0)
		{
			return;
		}

		if (info.m_is_offerwall)
		{
			track_offerwall_points_awarded(info.m_reward_amount);
		}
		else
		{
			track_video_points_awarded(info.m_reward_amount);
		}
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of points been given to the user from completing a video.
	/// @param points The number of points rewared.
	private static void track_video_points_awarded(int points)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = points.ToString();
		data[DATA_KEY_SOURCE] = EnumCache.WEB_REDIRECT_SOURCE[IncentivizeManager.LastWebRedirectSource];
		append_festival_data(data);
		append_tournament_data(data);
		track_event(new MetricEventData("VideoCompleted", SUBTYPE_1_FREE_OFFERS, data));
	}

	//--------------------------------------------------------------------------
	/// Tracks the event of points been given to the user from completing an offer wall.
	/// @param points The number of points rewared.
	private static void track_offerwall_points_awarded(int points)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = points.ToString();
		append_festival_data(data);
		append_tournament_data(data);
		track_event(new MetricEventData("OfferWallOfferCompleted", SUBTYPE_1_FREE_OFFERS, data));
	}

	//--------------------------------------------------------------------------
	/// Track the facebook invite send event with the number of invites sent.
	/// @param friends List of friends the player had invited.
	/// @param id Post id of the request completion.
	private static void on_app_invite_completed_listener(List<string> friends, string id)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = friends.Count.ToString();
		append_festival_data(data);
		append_tournament_data(data);
		track_event(new MetricEventData("InvitesSent", SUBTYPE_1_FACEBOOK, data));
	}

	//--------------------------------------------------------------------------
	/// Track the facebook request send event with the number of requests sent.
	/// @param friends List of friends the player had requested.
	/// @param id The post id of the request completion.
	private static void on_app_request_completed_listener(List<string> friends, string id)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = friends.Count.ToString();
		append_festival_data(data);
		append_tournament_data(data);
		track_event(new MetricEventData("RequestSent", SUBTYPE_1_FACEBOOK, data));
	}

	//--------------------------------------------------------------------------
	/// Track the facebook invite accepted event with the number of requests accepted.
	/// @param count Number of friend invites accepted.
	private static void on_facebook_requests_accepted_listener(int count)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = count.ToString();
		append_festival_data(data);
		append_tournament_data(data);
		track_event(new MetricEventData("RequestAccepted", SUBTYPE_1_FACEBOOK, data));
	}

	//--------------------------------------------------------------------------
	/// Track the login complete event.
	private static void on_facebook_login_complete_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		track_event(new MetricEventData("LoginComplete", SUBTYPE_1_FACEBOOK, data));
	}

	//--------------------------------------------------------------------------
	/// Track the logout complete event.
	private static void on_facebook_logout_complete_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		track_event(new MetricEventData("LogoutComplete", SUBTYPE_1_FACEBOOK, data));
	}

	//--------------------------------------------------------------------------
	/// Track the event to record that an advisor was unlocked via the gold empire.
	/// @param kingdom_type Kingdom with one advisor gained only.
	/// @param advisor Advisor claimed.
	private static void on_gold_empire_advisor_claimed_listener(KingdomType kingdom_type, AdvisorBase advisor)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_ADVISOR_ID]	= advisor.UniqueID;
		data[DATA_KEY_CITY_ID]		= EnumCache.KINGDOM_TYPE[kingdom_type];
		track_event(new MetricEventData("MaxRewardUnlocked", SUBTYPE_1_GAMEPLAY, SUBTYPE_2_GOLD_EMPIRE, data));
	}

	//--------------------------------------------------------------------------
	/// Track the login complete event.
	/// @param silent Determines of the login complete occured during startup or from the user by hitting a button.
	private static void on_game_social_login_complete_listener(bool silent)
	{
		track_event(new MetricEventData("SignedIn", SUBTYPE_1_GAMEPLAY, Platforms.IsiOS ? SUBTYPE_2_GAME_CENTER : SUBTYPE_2_GOOGLE_PLAY_GAMES, (Dictionary<string, string>)null));
	}

	//--------------------------------------------------------------------------
	/// Track the logout complete event.
	private static void on_game_social_logout_complete_listener()
	{
		track_event(new MetricEventData("SignedOut", SUBTYPE_1_GAMEPLAY, Platforms.IsiOS ? SUBTYPE_2_GAME_CENTER : SUBTYPE_2_GOOGLE_PLAY_GAMES, (Dictionary<string, string>)null));
	}

	//--------------------------------------------------------------------------
	/// Track the game social achievements click event.
	private static void on_game_social_achievements_click_listener()
	{
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, Platforms.IsiOS ? SUBTYPE_2_GAME_CENTER : SUBTYPE_2_GOOGLE_PLAY_GAMES, SUBTYPE_3_ACHIEVEMENTS, (Dictionary<string, string>)null));
	}

	//--------------------------------------------------------------------------
	/// Track the game social leaderboards click event.
	private static void on_game_social_leaderboards_click_listener()
	{
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, Platforms.IsiOS ? SUBTYPE_2_GAME_CENTER : SUBTYPE_2_GOOGLE_PLAY_GAMES, SUBTYPE_3_LEADERBOARDS, (Dictionary<string, string>)null));
	}

	//--------------------------------------------------------------------------
	/// Once the advertiser ID is obtained, we can continue onto Metric Event tracking.
	/// @param id Advertiser ID parameter.
	private static void on_advertiser_id_obtained_listener(string id)
	{
		Metrics.initialize(id, Main.IsFirstSession, DebugManager.IsDebugBuild);
		s_metrics_initialized = true;
		send_queued_events();
	}

	//--------------------------------------------------------------------------
	/// Send queued events that occured before metrics had been setup.
	private static void send_queued_events()
	{
		if (!s_metrics_initialized)
		{
			return;
		}

		while (s_event_queue.Count > 0)
		{
			track_event(s_event_queue.Dequeue());
		}
	}
	
	//--------------------------------------------------------------------------
	/// Tracks a specific PPE event using the AppsFlyer SDK.
	/// There may be other SDK that track PPE events, however, the assumption
	/// is that they'd be placed inside this event tracking method.
	/// @param event_id ID of the event to track.
	private static void track_ppe_event(string event_id)
	{
		if (!NetworkStateManager.isConnected || Application.isEditor)
		{
			return;
		}
		
		AppsFlyer.track_event(event_id);

		if (!Platforms.IsAmazon)
		{
			TapjoyAdapter.action_complete(event_id);
		}
	}
}
