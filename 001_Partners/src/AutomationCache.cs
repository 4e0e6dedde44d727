using UnityEngine;

//****************************************************************************
/// <summary>
/// This holds things that will have a known string associated with them for 
/// the automation framework, as well as debugging. This cannot continue to 
/// swell because of the amount of work that is required to maintain it, however we
/// also have to accept that it is going to aid in giving us that extra boost 
/// we need towards the end of production and provide QA the tools they need.
/// </summary>
public static class AutomationCache 
{
	/// <summary>
	/// The AU b_ va r_ GOL d_ EMPIRE avail able string.
	/// </summary>
	public const string AB_VARIABLES_GOLD_EMPIRE_AVAILABLE = "ABVariablesGoldEmpireAvailable";

	/// <summary>
	/// The ACCESSIBIL ity string.
	/// </summary>
	public const string ACCESSIBILITY = "Accessibility";

	/// <summary>
	/// The ACHIEVEMEN ts string.
	/// </summary>
	public const string ACHIEVEMENTS = "Achievements";

	/// <summary>
	/// The ACQUIRE d_ PREMIU m_ CURREN cy string.
	/// </summary>
	public const string ACQUIRED_PREMIUM_CURRENCY = "AcquiredPremiumCurrency";

	/// <summary>
	/// The ACTIV e_ advisor s_ affectin g_ incom e string.
	/// </summary>
	public const string ACTIVE_ADVISORS_AFFECTING_INCOME = "ActiveAdvisorsAffectingIncome";

	/// <summary>
	/// The ACTIV e_ advisor s_ affectin g_ matura tion string.
	/// </summary>
	public const string ACTIVE_ADVISORS_AFFECTING_MATURATION = "ActiveAdvisorsAffectingMaturation";

	/// <summary>
	/// The ACTIV e_ advisor s_ affectin g_ milesto ne_ cos t string.
	/// </summary>
	public const string ACTIVE_ADVISORS_AFFECTING_MILESTONE_COST = "ActiveAdvisorsAffectingMilestoneCost";

	/// <summary>
	/// The ACTIV e_ advisor s_ affectin g_ upgrad e_ cos t string.
	/// </summary>
	public const string ACTIVE_ADVISORS_AFFECTING_UPGRADE_COST = "ActiveAdvisorsAffectingUpgradeCost";

	/// <summary>
	/// The ACTIV e_ lineage string.
	/// </summary>
	public const string ACTIVE_LINEAGE = "ActiveLineage";

	/// <summary>
	/// The ACTIV e_ palette string.
	/// </summary>
	public const string ACTIVE_PALETTE = "ActivePalette";

	/// <summary>
	/// The ACTIV e_ prestig e_ perk s_ affectin g_ incom e string.
	/// </summary>
	public const string ACTIVE_PRESTIGE_PERKS_AFFECTING_INCOME = "ActivePrestigePerksAffectingIncome";

	/// <summary>
	/// The ACTIV e_ prestig e_ perk s_ affectin g_ matura tion string.
	/// </summary>
	public const string ACTIVE_PRESTIGE_PERKS_AFFECTING_MATURATION = "ActivePrestigePerksAffectingMaturation";

	/// <summary>
	/// The ACTIV e_ prestig e_ perk s_ affectin g_ milesto ne_ cos t string.
	/// </summary>
	public const string ACTIVE_PRESTIGE_PERKS_AFFECTING_MILESTONE_COST = "ActivePrestigePerksAffectingMilestoneCost";

	/// <summary>
	/// The ACTIV e_ prestig e_ perk s_ affectin g_ upgrad e_ cos t string.
	/// </summary>
	public const string ACTIVE_PRESTIGE_PERKS_AFFECTING_UPGRADE_COST = "ActivePrestigePerksAffectingUpgradeCost";

	/// <summary>
	/// The ADVISORS string.
	/// </summary>
	public const string ADVISORS = "Advisors";

	/// <summary>
	/// The ADVIS o r_ GACH a_ SAL e_ is_ availabl e string.
	/// </summary>
	public const string ADVISOR_GACHA_SALE_IS_AVAILABLE = "AdvisorGachaSaleIsAvailable";
	
	/// <summary>
	/// The ADVIS o r_ INCOM e_ pe r_ secon d string.
	/// </summary>
	public const string ADVISOR_INCOME_PER_SECOND = "AdvisorIncomePerSecond";

	/// <summary>
	/// The ADVIS o r_ NAME string.
	/// </summary>
	public const string ADVISOR_NAME = "AdvisorName";

	/// <summary>
	/// The AMOUN t string.
	/// </summary>
	public const string AMOUNT = "Amount";

	/// <summary>
	/// The AMOUN t_ RESOURC e string.
	/// </summary>
	public const string AMOUNT_RESOURCE = "AmountResource";

	/// <summary>
	/// The AR e_ LUC k y_ EVENT s_ ENABLE d string.
	/// </summary>
	public const string ARE_LUCKY_EVENTS_ENABLED = "AreLuckyEventsEnabled";

	/// <summary>
	/// The AR e_ LUC k y_ EVENT s_ UNLOCKE d string.
	/// </summary>
	public const string ARE_LUCKY_EVENTS_UNLOCKED = "AreLuckyEventsUnlocked";

	/// <summary>
	/// The AVAILABL e_ PRODUCTS string.
	/// </summary>
	public const string AVAILABLE_PRODUCTS = "AvailableProducts";

	/// <summary>
	/// The AVAILABL e_ PRODUC t s_ IA p_ CURRENC y_ PREMIU m string.
	/// </summary>
	public const string AVAILABLE_PRODUCTS_IAP_CURRENCY_PREMIUM = "AvailableProductsIAPCurrencyPremium";

	/// <summary>
	/// The BAS e_ ADVIS o r_ PASSIV e_ BONU s string.
	/// </summary>
	public const string BASE_ADVISOR_PASSIVE_BONUS = "BaseAdvisorPassiveBonus";

	/// <summary>
	/// The BAS e_ AMOUN t string.
	/// </summary>
	public const string BASE_AMOUNT = "BaseAmount";

	/// <summary>
	/// The BAS e_ PRESTIG e_ POTENTIA l string.
	/// </summary>
	public const string BASE_PRESTIGE_POTENTIAL = "BasePrestigePotential";

	/// <summary>
	/// The BAS e_ USD PRIC e string.
	/// </summary>
	public const string BASE_USD_PRICE = "BaseUSDPrice";

	/// <summary>
	/// The BUTTON s string.
	/// </summary>
	public const string BUTTONS = "Buttons";

	/// <summary>
	/// The CA n_ CLAI m_ FRIEN d_ REWAR d string.
	/// </summary>
	public const string CAN_CLAIM_FRIEND_REWARD = "CanClaimFriendReward";

	/// <summary>
	/// The CA n_ TA p_ LUC k y_ EVEN t_ TOAS t string.
	/// </summary>
	public const string CAN_TAP_LUCKY_EVENT_TOAST = "CanTapLuckyEventToast";

	/// <summary>
	/// The CA n_ TA p_ STARTE r_ AC k_ TOAS t string.
	/// </summary>
	public const string CAN_TAP_STARTER_PACK_TOAST = "CanTapStarterPackToast";

	/// <summary>
	/// The COMPLETE d_ IA p_ COUN t string.
	/// </summary>
	public const string COMPLETED_IAP_COUNT = "CompletedIAPCount";
	
	/// <summary>
	/// The COS t_ AMOUN t string.
	/// </summary>
	public const string COST_AMOUNT = "CostAmount";

	/// <summary>
	/// The COUN t_ NEEDE d_ T o_ LEV e l_ UP string.
	/// </summary>
	public const string COUNT_NEEDED_TO_LEVEL_UP = "CountNeededToLevelUp";

	/// <summary>
	/// The COUPO n_ TARGE t string.
	/// </summary>
	public const string COUPON_TARGET = "CouponTarget";

	/// <summary>
	/// The COUPO n_ TYP e string.
	/// </summary>
	public const string COUPON_TYPE = "CouponType";

	/// <summary>
	/// The CURRENC y_ PREMIU m_ SAL e_ is_ availabl e string.
	/// </summary>
	public const string CURRENCY_PREMIUM_SALE_IS_AVAILABLE = "CurrencyPremiumSaleIsAvailable";

	/// <summary>
	/// The CURRENC y_ PREMIU m_ SAL e_ SECOND s_ REMAININ g string.
	/// </summary>
	public const string CURRENCY_PREMIUM_SALE_SECONDS_REMAINING = "CurrencyPremiumSaleSecondsRemaining";

	/// <summary>
	/// The CURRENC y_ PREMIU m_ SAL e_ SECOND s_ UNTI l_ NEX t_ SAL e string.
	/// </summary>
	public const string CURRENCY_PREMIUM_SALE_SECONDS_UNTIL_NEXT_SALE = "CurrencyPremiumSaleSecondsUntilNextSale";

	/// <summary>
	/// The CURRENC y_ PRESTIG e_ AMOUN t string.
	/// </summary>
	public const string CURRENCY_PRESTIGE_AMOUNT = "CurrencyPrestigeAmount";

	/// <summary>
	/// The CURREN t_ COUN t string.
	/// </summary>
	public const string CURRENT_COUNT = "CurrentCount";

	/// <summary>
	/// The CURREN t_ INCOM e_ SOFT string.
	/// </summary>
	public const string CURRENT_INCOME_SOFT = "CurrentIncomeSoft";

	/// <summary>
	/// The CURREN t_ PREMIU m_ CURRENC y string.
	/// </summary>
	public const string CURRENT_PREMIUM_CURRENCY = "CurrentPremiumCurrency";

	/// <summary>
	/// The DESCRIPTIO n string.
	/// </summary>
	public const string DESCRIPTION = "Description";

	/// <summary>
	/// The DISMIS s_ B y_ POPU p string.
	/// </summary>
	public const string DISMISS_BY_POPUP = "DismissByPopup";

	/// <summary>
	/// The DISPLA y_ NAME string.
	/// </summary>
	public const string DISPLAY_NAME = "DisplayName";

	/// <summary>
	/// The DISPLA y_ PRIC e string.
	/// </summary>
	public const string DISPLAY_PRICE = "DisplayPrice";

	/// <summary>
	/// The EVENT string.
	/// </summary>
	public const string EVENT = "Event";

	/// <summary>
	/// The FACEBOO k_ I s_ LOGGE d_ I n string.
	/// </summary>
	public const string FACEBOOK_IS_LOGGED_IN = "FacebookIsLoggedIn";

	/// <summary>
	/// The FETC h_ DATA string.
	/// </summary>
	public const string FETCH_DATA = "fetch_data";

	/// <summary>
	/// The FETC h_ PRODUCTS string.
	/// </summary>
	public const string FETCH_PRODUCTS = "fetch_products";

	/// <summary>
	/// The FRANCHIS e string.
	/// </summary>
	public const string FRANCHISE = "Franchise";

	/// <summary>
	/// The FRANCHISES string.
	/// </summary>
	public const string FRANCHISES = "Franchises";

	/// <summary>
	/// The FRANCHIS e_ CATEGORIES string.
	/// </summary>
	public const string FRANCHISE_CATEGORIES = "FranchiseCategories";

	/// <summary>
	/// The FRANCHIS e_ CATEGORY string.
	/// </summary>
	public const string FRANCHISE_CATEGORY = "FranchiseCategory";

	/// <summary>
	/// The FRANCHIS e_ TYP e string.
	/// </summary>
	public const string FRANCHISE_TYPE = "FranchiseType";

	/// <summary>
	/// The G e m_ ACTIVATIO n_ PRIC e string.
	/// </summary>
	public const string GEM_ACTIVATION_PRICE = "GemActivationPrice";

	/// <summary>
	/// The GIFT s string.
	/// </summary>
	public const string GIFTS = "Gifts";

	/// <summary>
	/// The GILDE d_ INCOM e_ BONU s string.
	/// </summary>
	public const string GILDED_INCOME_BONUS = "GildedIncomeBonus";

	/// <summary>
	/// The GILDE d_ LEVE l string.
	/// </summary>
	public const string GILDED_LEVEL = "GildedLevel";

	/// <summary>
	/// The GOA l_ VALU e string.
	/// </summary>
	public const string GOAL_VALUE = "GoalValue";

	/// <summary>
	/// The GOL d_ EMPIR e_ CLAIME d string.
	/// </summary>
	public const string GOLD_EMPIRE_CLAIMED = "GoldEmpireClaimed";

	/// <summary>
	/// The GOL d_ EMPIR e_ COMPLETE d string.
	/// </summary>
	public const string GOLD_EMPIRE_COMPLETED = "GoldEmpireCompleted";

	/// <summary>
	/// The GOL d_ EMPIR e_ I s_ AVAILABL e string.
	/// </summary>
	public const string GOLD_EMPIRE_IS_AVAILABLE = "GoldEmpireIsAvailable";

	/// <summary>
	/// The GOL d_ EMPIR e_ OFFE r_ PAC k_ AMOUN t_ CURREN c y_ GOL d_ EMPIRE string.
	/// </summary>
	public const string GOLD_EMPIRE_OFFER_PACK_AMOUNT_CURRENCY_GOLD_EMPIRE = "GoldEmpireOfferPackAmountCurrencyGoldEmpire";

	/// <summary>
	/// The GOL d_ EMPIR e_ OFFE r_ PAC k_ AMOUN t_ CURREN c y_ PREMIUM string.
	/// </summary>
	public const string GOLD_EMPIRE_OFFER_PACK_AMOUNT_CURRENCY_PREMIUM = "GoldEmpireOfferPackAmountCurrencyPremium";

	/// <summary>
	/// The GOL d_ EMPIR e_ OFFE r_ PAC k_ AMOUN t_ CURREN c y_ PREMIU m_ BASE string.
	/// </summary>
	public const string GOLD_EMPIRE_OFFER_PACK_AMOUNT_CURRENCY_PREMIUM_BASE = "GoldEmpireOfferPackAmountCurrencyPremiumBase";

	/// <summary>
	/// The GOL d_ EMPIR e_ OFFE r_ PAC k_ DISPLA y_ PRIC e string.
	/// </summary>
	public const string GOLD_EMPIRE_OFFER_PACK_DISPLAY_PRICE = "GoldEmpireOfferPackDisplayPrice";

	/// <summary>
	/// The GOL d_ EMPIR e_ REWAR d string.
	/// </summary>
	public const string GOLD_EMPIRE_REWARD = "GoldEmpireReward";

	/// <summary>
	/// The GOOGL e_ CONNECTE d string.
	/// </summary>
	public const string GOOGLE_CONNECTED = "GoogleConnected";

	/// <summary>
	/// The GOOGL e_ I s_ LOGGE d_ I n string.
	/// </summary>
	public const string GOOGLE_IS_LOGGED_IN = "GoogleIsLoggedIn";
	
	/// <summary>
	/// The HIGHES t_ IA p_ USD string.
	/// </summary>
	public const string HIGHEST_IAP_USD = "HighestIAPUSD";

	/// <summary>
	/// The HIGHES t_ LINEAGE string.
	/// </summary>
	public const string HIGHEST_LINEAGE = "HighestLineage";

	/// <summary>
	/// The HIGHES t_ PPS string.
	/// </summary>
	public const string HIGHEST_PPS = "HighestPPS";

	/// <summary>
	/// The HOUS e_ LEVE l string.
	/// </summary>
	public const string HOUSE_LEVEL = "HouseLevel";

	/// <summary>
	/// The HOUS e_ VISUA l_ TIE r string.
	/// </summary>
	public const string HOUSE_VISUAL_TIER = "HouseVisualTier";

	/// <summary>
	/// The HU d string.
	/// </summary>
	public const string HUD = "HUD";

	/// <summary>
	/// The IDENTIFIE r string.
	/// </summary>
	public const string IDENTIFIER = "Identifier";
	
	/// <summary>
	/// The IGNO r e_ COOLDOW n string.
	/// </summary>
	public const string IGNORE_COOLDOWN = "IgnoreCooldown";

	/// <summary>
	/// The INCOM e_ MULTIPLIE r_ CURRENT string.
	/// </summary>
	public const string INCOME_MULTIPLIER_CURRENT = "IncomeMultiplierCurrent";

	/// <summary>
	/// The INCOM e_ MULTIPLIE r_ INCREAS e string.
	/// </summary>
	public const string INCOME_MULTIPLIER_INCREASE = "IncomeMultiplierIncrease";

	/// <summary>
	/// The INCOM e_ PE r_ SECON d string.
	/// </summary>
	public const string INCOME_PER_SECOND = "IncomePerSecond";

	/// <summary>
	/// The INSTAL l_ VERSIO n string.
	/// </summary>
	public const string INSTALL_VERSION = "InstallVersion";

	/// <summary>
	/// The IRO n_ SOURC e_ OFFE r_ WAL l_ REWARD s string.
	/// </summary>
	public const string IRON_SOURCE_OFFER_WALL_REWARDS = "IronSourceOfferWallRewards";

	/// <summary>
	/// The I s_ ACTIV e string.
	/// </summary>
	public const string IS_ACTIVE = "IsActive";

	/// <summary>
	/// The I s_ AVAILABL e string.
	/// </summary>
	public const string IS_AVAILABLE = "IsAvailable";

	/// <summary>
	/// The I s_ DEBU g_ ONL y string.
	/// </summary>
	public const string IS_DEBUG_ONLY = "IsDebugOnly";
	
	/// <summary>
	/// The I s_ EVER y_ ADVIS o r_ MAXE d_ ADVIS o r_ GACH a_ SPI n_ TYP e_ BRONZE string.
	/// </summary>
	public const string IS_EVERY_ADVISOR_MAXED_ADVISOR_GACHA_SPIN_TYPE_BRONZE = "IsEveryAdvisorMaxedAdvisorGachaSpinTypeBronze";

	/// <summary>
	/// The I s_ EVER y_ ADVIS o r_ MAXE d_ ADVIS o r_ GACH a_ SPI n_ TYP e_ GOL d string.
	/// </summary>
	public const string IS_EVERY_ADVISOR_MAXED_ADVISOR_GACHA_SPIN_TYPE_GOLD = "IsEveryAdvisorMaxedAdvisorGachaSpinTypeGold";

	/// <summary>
	/// The I s_ EVER y_ ADVIS o r_ MAXE d_ ADVIS o r_ GACH a_ SPI n_ TYP e_ SILVER string.
	/// </summary>
	public const string IS_EVERY_ADVISOR_MAXED_ADVISOR_GACHA_SPIN_TYPE_SILVER = "IsEveryAdvisorMaxedAdvisorGachaSpinTypeSilver";

	/// <summary>
	/// The I s_ GOL d_ PALET t e_ UNLOCKED string.
	/// </summary>
	public const string IS_GOLD_PALETTE_UNLOCKED = "IsGoldPaletteUnlocked";

	/// <summary>
	/// The I s_ MILESTONE string.
	/// </summary>
	public const string IS_MILESTONE = "IsMilestone";

	/// <summary>
	/// The I s_ PLATINU m_ PALET t e_ UNLOCKED string.
	/// </summary>
	public const string IS_PLATINUM_PALETTE_UNLOCKED = "IsPlatinumPaletteUnlocked";

	/// <summary>
	/// The I s_ PROFI t_ BOOS t_ UNLOCKED string.
	/// </summary>
	public const string IS_PROFIT_BOOST_UNLOCKED = "IsProfitBoostUnlocked";

	/// <summary>
	/// The I s_ PURCHASE d string.
	/// </summary>
	public const string IS_PURCHASED = "IsPurchased";

	/// <summary>
	/// The I s_ REFIL l_ AVAILABL e string.
	/// </summary>
	public const string IS_REFILL_AVAILABLE = "IsRefillAvailable";

	/// <summary>
	/// The I s_ SHOWIN g string.
	/// </summary>
	public const string IS_SHOWING = "IsShowing";

	/// <summary>
	/// The I s_ TIM e_ CHEATE r string.
	/// </summary>
	public const string IS_TIME_CHEATER = "IsTimeCheater";

	/// <summary>
	/// The I s_ UNLOCKE d string.
	/// </summary>
	public const string IS_UNLOCKED = "IsUnlocked";

	/// <summary>
	/// The I s_ VISIBL e string.
	/// </summary>
	public const string IS_VISIBLE = "IsVisible";

	/// <summary>
	/// The ITE m_ AMOUN t string.
	/// </summary>
	public const string ITEM_AMOUNT = "ItemAmount";

	/// <summary>
	/// The KINGDO m string.
	/// </summary>
	public const string KINGDOM = "Kingdom";

	/// <summary>
	/// The KINGDO m_ DATA string.
	/// </summary>
	public const string KINGDOM_DATA = "KingdomData";

	/// <summary>
	/// The KINGDO m_ TYP e string.
	/// </summary>
	public const string KINGDOM_TYPE = "KingdomType";

	/// <summary>
	/// The LANGUAG e string.
	/// </summary>
	public const string LANGUAGE = "Language";

	/// <summary>
	/// The LEVE l string.
	/// </summary>
	public const string LEVEL = "Level";

	/// <summary>
	/// The LINEAG e string.
	/// </summary>
	public const string LINEAGE = "Lineage";

	/// <summary>
	/// The LINEAG e_ DATA string.
	/// </summary>
	public const string LINEAGE_DATA = "LineageData";

	/// <summary>
	/// The LINEAG e_ TYP e string.
	/// </summary>
	public const string LINEAGE_TYPE = "LineageType";
	
	/// <summary>
	/// The LUC k y_ EVEN t_ I s_ COOLIN g_ DOWN string.
	/// </summary>
	public const string LUCKY_EVENT_IS_COOLING_DOWN = "LuckyEventIsCoolingDown";

	/// <summary>
	/// The LUC k y_ EVEN t_ I s_ INCEN t_ AVAILABL e string.
	/// </summary>
	public const string LUCKY_EVENT_IS_INCENT_AVAILABLE = "LuckyEventIsIncentAvailable";

	/// <summary>
	/// The LUC k y_ EVEN t_ TOAS t_ REMAININ g_ WAI t_ SECOND s string.
	/// </summary>
	public const string LUCKY_EVENT_TOAST_REMAINING_WAIT_SECONDS = "LuckyEventToastRemainingWaitSeconds";

	/// <summary>
	/// The LUC k y_ EVEN t_ TOAS t_ WAI t_ SECOND s string.
	/// </summary>
	public const string LUCKY_EVENT_TOAST_WAIT_SECONDS = "LuckyEventToastWaitSeconds";

	/// <summary>
	/// The MA x_ GILDE d_ LEVE l string.
	/// </summary>
	public const string MAX_GILDED_LEVEL = "MaxGildedLevel";

	/// <summary>
	/// The MA x_ PREMIU m_ CURRENC y string.
	/// </summary>
	public const string MAX_PREMIUM_CURRENCY = "MaxPremiumCurrency";

	/// <summary>
	/// The MIDA s_ TIE r_ CURRENT string.
	/// </summary>
	public const string MIDAS_TIER_CURRENT = "MidasTierCurrent";

	/// <summary>
	/// The M BUTTO n_ TRAVEL string.
	/// </summary>
	public const string M_BUTTON_TRAVEL = "m_button_travel";

	/// <summary>
	/// The M DISPLA y_ NAME string.
	/// </summary>
	public const string M_DISPLAY_NAME = "m_display_name";

	/// <summary>
	/// The M KINGDO m string.
	/// </summary>
	public const string M_KINGDOM = "m_kingdom";

	/// <summary>
	/// The M PRODUC t_ PACK string.
	/// </summary>
	public const string M_PRODUCT_PACK = "m_product_pack";

	/// <summary>
	/// The M SCROLLABL e_ BASE string.
	/// </summary>
	public const string M_SCROLLABLE_BASE = "m_scrollable_base";

	/// <summary>
	/// The M TIER s string.
	/// </summary>
	public const string M_TIERS = "m_tiers";

	/// <summary>
	/// The M WIDGET s_ ADVISO r string.
	/// </summary>
	public const string M_WIDGETS_ADVISOR = "m_widgets_advisor";

	/// <summary>
	/// The M WIDGET s_ IA p string.
	/// </summary>
	public const string M_WIDGETS_IAP = "m_widgets_iap";

	/// <summary>
	/// The M WIDGET s_ KINGDO m string.
	/// </summary>
	public const string M_WIDGETS_KINGDOM = "m_widgets_kingdom";

	/// <summary>
	/// The M WIDGET s_ LINEAG e string.
	/// </summary>
	public const string M_WIDGETS_LINEAGE = "m_widgets_lineage";

	/// <summary>
	/// The M WIDGET s_ PRODUC t string.
	/// </summary>
	public const string M_WIDGETS_PRODUCT = "m_widgets_product";

	/// <summary>
	/// The M WIDGET s_ SHO p string.
	/// </summary>
	public const string M_WIDGETS_SHOP = "m_widgets_shop";

	/// <summary>
	/// The M WIDGE t_ PAC k_0 2 string.
	/// </summary>
	public const string M_WIDGET_PACK_02 = "m_widget_pack_02";

	/// <summary>
	/// The M WIDGE t_ PAC k_0 3 string.
	/// </summary>
	public const string M_WIDGET_PACK_03 = "m_widget_pack_03";

	/// <summary>
	/// The M WIDGE t_ PRODUC t_ PACK string.
	/// </summary>
	public const string M_WIDGET_PRODUCT_PACK = "m_widget_product_pack";
	
	/// <summary>
	/// The NETWOR k_ CONNECTIVIT y string.
	/// </summary>
	public const string NETWORK_CONNECTIVITY = "NetworkConnectivity";

	/// <summary>
	/// The NOTIFICATION s_ ENABLE d string.
	/// </summary>
	public const string NOTIFICATIONS_ENABLED = "NotificationsEnabled";

	/// <summary>
	/// The NOTIFICATION s_ ON string.
	/// </summary>
	public const string NOTIFICATIONS_ON = "NotificationsOn";

	/// <summary>
	/// The NUMBE r_ FORMAT string.
	/// </summary>
	public const string NUMBER_FORMAT = "NumberFormat";

	/// <summary>
	/// The NU m_ ACQUIRE d_ CRAT e_ KE y_ FACEBOOK string.
	/// </summary>
	public const string NUM_ACQUIRED_CRATE_KEY_FACEBOOK = "NumAcquiredCrateKeyFacebook";

	/// <summary>
	/// The NU m_ DAIL y_ INVITE s_ SENT string.
	/// </summary>
	public const string NUM_DAILY_INVITES_SENT = "NumDailyInvitesSent";

	/// <summary>
	/// The NU m_ FRIEND s_ REQUIRE d string.
	/// </summary>
	public const string NUM_FRIENDS_REQUIRED = "NumFriendsRequired";

	/// <summary>
	/// The NU m_ FRIEND s string.
	/// </summary>
	public const string NUM_FRIENDS = "NumFriends";

	/// <summary>
	/// The NU m_ FRIEND s_ CLAIME d string.
	/// </summary>
	public const string NUM_FRIENDS_CLAIMED = "NumFriendsClaimed";

	/// <summary>
	/// The NU m_ FRIEND s_ UNCLAIME d string.
	/// </summary>
	public const string NUM_FRIENDS_UNCLAIMED = "NumFriendsUnclaimed";

	/// <summary>
	/// The NU m_ FRIEND s_ REMAININ g_ FO r_ REWAR d string.
	/// </summary>
	public const string NUM_FRIENDS_REMAINING_FOR_REWARD = "NumFriendsRemainingForReward";

	/// <summary>
	/// The NU m_ OFFE r_ WALL s_ COMPLETE d string.
	/// </summary>
	public const string NUM_OFFER_WALLS_COMPLETED = "NumOfferWallsCompleted";

	/// <summary>
	/// The NU m_ RECEIVE d_ REQUEST s_ CRAT e_ KE y string.
	/// </summary>
	public const string NUM_RECEIVED_REQUESTS_CRATE_KEY = "NumReceivedRequestsCrateKey";

	/// <summary>
	/// The NU m_ REQUEST s_ PENDIN g_ CRAT e_ KE y string.
	/// </summary>
	public const string NUM_REQUESTS_PENDING_CRATE_KEY = "NumRequestsPendingCrateKey";

	/// <summary>
	/// The NU m_ SEN t_ DAIL y_ REQUEST s_ CRAT e_ KE y string.
	/// </summary>
	public const string NUM_SENT_DAILY_REQUESTS_CRATE_KEY = "NumSentDailyRequestsCrateKey";

	/// <summary>
	/// The NU m_ SEN t_ REQUEST s_ CRAT e_ KE y string.
	/// </summary>
	public const string NUM_SENT_REQUESTS_CRATE_KEY = "NumSentRequestsCrateKey";

	/// <summary>
	/// The NU m_ TIER s string.
	/// </summary>
	public const string NUM_TIERS = "NumTiers";

	/// <summary>
	/// The OFFE r_ NAME string.
	/// </summary>
	public const string OFFER_NAME = "OfferName";

	/// <summary>
	/// The OFFE r_ WAL l_ CURRENC y_ PREMIU m string.
	/// </summary>
	public const string OFFER_WALL_CURRENCY_PREMIUM = "OfferWallCurrencyPremium";

	/// <summary>
	/// The OFFE r_ WAL l_ SHO w_ I n_ MENU string.
	/// </summary>
	public const string OFFER_WALL_SHOW_IN_MENU = "OfferWallShowInMenu";

	/// <summary>
	/// The OFFE r_ WAL l_ SHO w_ I n_ NO t_ EN o_ CURRENC y string.
	/// </summary>
	public const string OFFER_WALL_SHOW_IN_NOT_ENOUGH_CURRENCY = "OfferWallShowInNotEnoughCurrency";
	
	/// <summary>
	/// The OFFE r_ WAL l_ SHO w_ I n_ SHO p string.
	/// </summary>
	public const string OFFER_WALL_SHOW_IN_SHOP = "OfferWallShowInShop";

	/// <summary>
	/// The OFFLIN e_ INCOME string.
	/// </summary>
	public const string OFFLINE_INCOME = "OfflineIncome";

	/// <summary>
	/// The OFFLIN e_ INCOM e_ PE r_ LINEAGE string.
	/// </summary>
	public const string OFFLINE_INCOME_PER_LINEAGE = "OfflineIncomePerLineage";

	/// <summary>
	/// The PAC k string.
	/// </summary>
	public const string PACK = "Pack";

	/// <summary>
	/// The PASSIV e_ BONU s string.
	/// </summary>
	public const string PASSIVE_BONUS = "PassiveBonus";

	/// <summary>
	/// The PENDIN g_ LUC k y_ EVEN t_ DOUBLIN g string.
	/// </summary>
	public const string PENDING_LUCKY_EVENT_DOUBLING = "PendingLuckyEventDoubling";

	/// <summary>
	/// The PENDIN g_ LUC k y_ EVEN t_ DURATIO n_ SECOND s string.
	/// </summary>
	public const string PENDING_LUCKY_EVENT_DURATION_SECONDS = "PendingLuckyEventDurationSeconds";

	/// <summary>
	/// The PENDIN g_ LUC k y_ EVEN t_ I s_ INSTAN t string.
	/// </summary>
	public const string PENDING_LUCKY_EVENT_IS_INSTANT = "PendingLuckyEventIsInstant";

	/// <summary>
	/// The PENDIN g_ LUC k y_ EVEN t_ TYP e string.
	/// </summary>
	public const string PENDING_LUCKY_EVENT_TYPE = "PendingLuckyEventType";

	/// <summary>
	/// The PENDIN g_ LUC k y_ EVEN t_ VALU e string.
	/// </summary>
	public const string PENDING_LUCKY_EVENT_VALUE = "PendingLuckyEventValue";

	/// <summary>
	/// The PERK s string.
	/// </summary>
	public const string PERKS = "Perks";

	/// <summary>
	/// The PERK_INFORMATIO n string.
	/// </summary>
	public const string PERK_INFORMATION = "PerkInformation";

	/// <summary>
	/// The PERK_TYP e string.
	/// </summary>
	public const string PERK_TYPE = "PerkType";

	/// <summary>
	/// The PLAYE r_ LEVE l string.
	/// </summary>
	public const string PLAYER_LEVEL = "PlayerLevel";

	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ CRAT e_ KE y string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_CRATE_KEY = "PlayerResourceAmountCrateKey";

	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ CURREN c y_ GOL d_ EMPIRE string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_CURRENCY_GOLD_EMPIRE = "PlayerResourceAmountCurrencyGoldEmpire";

	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ TOKE n_ GACH a_ BRONZE string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_TOKEN_GACHA_BRONZE = "PlayerResourceAmountTokenGachaBronze";

	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ TOKE n_ GACH a_ GOL d string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_TOKEN_GACHA_GOLD = "PlayerResourceAmountTokenGachaGold";

	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ TOKE n_ GACH a_ SILVER string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_TOKEN_GACHA_SILVER = "PlayerResourceAmountTokenGachaSilver";

	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ TOKE n_ PROFI t_ BOOST string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_TOKEN_PROFIT_BOOST = "PlayerResourceAmountTokenProfitBoost";
	
	/// <summary>
	/// The PLAYE r_ RESOURC e_ AMOUN t_ VI p string.
	/// </summary>
	public const string PLAYER_RESOURCE_AMOUNT_VIP = "PlayerResourceAmountVIP";

	/// <summary>
	/// The POPU p string.
	/// </summary>
	public const string POPUP = "Popup";

	/// <summary>
	/// The POPUPS string.
	/// </summary>
	public const string POPUPS = "Popups";

	/// <summary>
	/// The POTENTIA l_ CURRENC y_ PRESTIG e string.
	/// </summary>
	public const string POTENTIAL_CURRENCY_PRESTIGE = "PotentialCurrencyPrestige";

	/// <summary>
	/// The PREMIU m_ CURREN c y_ COST string.
	/// </summary>
	public const string PREMIUM_CURRENCY_COST = "PremiumCurrencyCost";

	/// <summary>
	/// The PRESTIG e_ INCOM e_ BONU s string.
	/// </summary>
	public const string PRESTIGE_INCOME_BONUS = "PrestigeIncomeBonus";

	/// <summary>
	/// The PRESTIG e_ PERK s string.
	/// </summary>
	public const string PRESTIGE_PERKS = "PrestigePerks";

	/// <summary>
	/// The PRESTIG e_ POTENC y_ ADVISOR S string.
	/// </summary>
	public const string PRESTIGE_POTENCY_ADVISORS = "PrestigePotencyAdvisors";

	/// <summary>
	/// The PRIC e string.
	/// </summary>
	public const string PRICE = "Price";

	/// <summary>
	/// The PRIC e_ RESOURC e string.
	/// </summary>
	public const string PRICE_RESOURCE = "PriceResource";

	/// <summary>
	/// The PRIC e_ TIE r_ PRODUC t_ TIE r_ ZERO string.
	/// </summary>
	public const string PRICE_TIER_PRODUCT_TIER_ZERO = "PriceTierProductTierZero";

	/// <summary>
	/// The PRODUCT s string.
	/// </summary>
	public const string PRODUCTS = "Products";

	/// <summary>
	/// The PRODUC t_ ADVISO r_ GACH a_ SPI n_ BRONZ e_ I s_ LOCKE d string.
	/// </summary>
	public const string PRODUCT_ADVISOR_GACHA_SPIN_BRONZE_IS_LOCKED = "ProductAdvisorGachaSpinBronzeIsLocked";

	/// <summary>
	/// The PRODUC t_ ADVISO r_ GACH a_ SPI n_ BRONZ e_ SECOND s_ REMAININ g string.
	/// </summary>
	public const string PRODUCT_ADVISOR_GACHA_SPIN_BRONZE_SECONDS_REMAINING = "ProductAdvisorGachaSpinBronzeSecondsRemaining";

	/// <summary>
	/// The PRODUC t_ ADVISO r_ GACH a_ SPI n_ GOL d_ PRICE string.
	/// </summary>
	public const string PRODUCT_ADVISOR_GACHA_SPIN_GOLD_PRICE = "ProductAdvisorGachaSpinGoldPrice";

	/// <summary>
	/// The PRODUC t_ ADVISO r_ GACH a_ SPI n_ SILVE r_ PRICE string.
	/// </summary>
	public const string PRODUCT_ADVISOR_GACHA_SPIN_SILVER_PRICE = "ProductAdvisorGachaSpinSilverPrice";

	/// <summary>
	/// The PRODUC t_ SHO p_ CRAT e_ KE y_ I s_ AVAILABL e string.
	/// </summary>
	public const string PRODUCT_SHOP_CRATE_KEY_IS_AVAILABLE = "ProductShopCrateKeyIsAvailable";

	/// <summary>
	/// The PROFI t_ BOOS t_ PE r_ LINEAGE string.
	/// </summary>
	public const string PROFIT_BOOST_PER_LINEAGE = "ProfitBoostPerLineage";

	/// <summary>
	/// The PROGRES s string.
	/// </summary>
	public const string PROGRESS = "Progress";
	
	/// <summary>
	/// The RARIT y string.
	/// </summary>
	public const string RARITY = "Rarity";

	/// <summary>
	/// The REMAININ g_ WAI t string.
	/// </summary>
	public const string REMAINING_WAIT = "RemainingWait";

	/// <summary>
	/// The REQUIRE d_ CURRENC y string.
	/// </summary>
	public const string REQUIRED_CURRENCY = "RequiredCurrency";

	/// <summary>
	/// The SCREEN string.
	/// </summary>
	public const string SCREEN = "Screen";

	/// <summary>
	/// The SCREENS string.
	/// </summary>
	public const string SCREENS = "Screens";

	/// <summary>
	/// The SCREE n_ POSITIO n string.
	/// </summary>
	public const string SCREEN_POSITION = "ScreenPosition";
	
	/// <summary>
	/// The SECOND s_ OFFLIN e string.
	/// </summary>
	public const string SECONDS_OFFLINE = "SecondsOffline";

	/// <summary>
	/// The SECOND s_ REMAININ g string.
	/// </summary>
	public const string SECONDS_REMAINING = "SecondsRemaining";

	/// <summary>
	/// The SECOND s_ SINC e_ INSTAL l string.
	/// </summary>
	public const string SECONDS_SINCE_INSTALL = "SecondsSinceInstall";

	/// <summary>
	/// The SECOND s_ UNTI l_ NEX t_ LUC k y_ EVEN t string.
	/// </summary>
	public const string SECONDS_UNTIL_NEXT_LUCKY_EVENT = "SecondsUntilNextLuckyEvent";

	/// <summary>
	/// The SETTING s string.
	/// </summary>
	public const string SETTINGS = "Settings";

	/// <summary>
	/// The SHO p string.
	/// </summary>
	public const string SHOP = "Shop";

	/// <summary>
	/// The SID e string.
	/// </summary>
	public const string SIDE = "Side";

	/// <summary>
	/// The SOCIA l_ REQUES t_ LIMI t_ PE r_ DAY string.
	/// </summary>
	public const string SOCIAL_REQUEST_LIMIT_PER_DAY = "SocialRequestLimitPerDay";
	
	/// <summary>
	/// The SOF t_ CURRENC y_ AFTE r_ PRESTIG e string.
	/// </summary>
	public const string SOFT_CURRENCY_AFTER_PRESTIGE = "SoftCurrencyAfterPrestige";

	/// <summary>
	/// The SOF t_ CURRENC y_ AMOUN t string.
	/// </summary>
	public const string SOFT_CURRENCY_AMOUNT = "SoftCurrencyAmount";

	/// <summary>
	/// The SOF t_ CURRENC y_ MA x string.
	/// </summary>
	public const string SOFT_CURRENCY_MAX = "SoftCurrencyMax";

	/// <summary>
	/// The SOR t_ WEIGH t string.
	/// </summary>
	public const string SORT_WEIGHT = "SortWeight";

	/// <summary>
	/// The SPEN t_ PREMIU m_ CURRENC y string.
	/// </summary>
	public const string SPENT_PREMIUM_CURRENCY = "SpentPremiumCurrency";

	/// <summary>
	/// The STARTE r_ PAC k_ I s_ AVAILABL e string.
	/// </summary>
	public const string STARTER_PACK_IS_AVAILABLE = "StarterPackIsAvailable";

	/// <summary>
	/// The STARTE r_ PAC k_ I s_ COOLIN g_ DOW n string.
	/// </summary>
	public const string STARTER_PACK_IS_COOLING_DOWN = "StarterPackIsCoolingDown";

	/// <summary>
	/// The STARTE r_ PAC k_ REMAININ g_ COOLDOW n_ SECOND s string.
	/// </summary>
	public const string STARTER_PACK_REMAINING_COOLDOWN_SECONDS = "StarterPackRemainingCooldownSeconds";

	/// <summary>
	/// The STARTE r_ PAC k_ SYSTE m_ I s_ DISABLE d_ B y_ PURCHAS e string.
	/// </summary>
	public const string STARTER_PACK_SYSTEM_IS_DISABLED_BY_PURCHASE = "StarterPackSystemIsDisabledByPurchase";
	
	/// <summary>
	/// The TAPJO y_ CONNECTIVIT y string.
	/// </summary>
	public const string TAPJOY_CONNECTIVITY = "TapjoyConnectivity";

	/// <summary>
	/// The TAPJO y_ OFFE r_ WAL l_ REWARD s string.
	/// </summary>
	public const string TAPJOY_OFFER_WALL_REWARDS = "TapjoyOfferWallRewards";

	/// <summary>
	/// The TAP s_ THI s_ SESSION string.
	/// </summary>
	public const string TAPS_THIS_SESSION = "TapsThisSession";

	/// <summary>
	/// The TARGE t_ O f_ PERK string.
	/// </summary>
	public const string TARGET_OF_PERK = "TargetOfPerk";

	/// <summary>
	/// The TIE r_ CURRENT string.
	/// </summary>
	public const string TIER_CURRENT = "TierCurrent";

	/// <summary>
	/// The TIER s string.
	/// </summary>
	public const string TIERS = "Tiers";

	/// <summary>
	/// The TIER s_ COMPLETE d string.
	/// </summary>
	public const string TIERS_COMPLETED = "TiersCompleted";

	/// <summary>
	/// The TIME d_ LUC k y_ EVEN t_ I s_ ACTIV e string.
	/// </summary>
	public const string TIMED_LUCKY_EVENT_IS_ACTIVE = "TimedLuckyEventIsActive";

	/// <summary>
	/// The TIME d_ LUC k y_ EVEN t_ MULTIPLIE r string.
	/// </summary>
	public const string TIMED_LUCKY_EVENT_MULTIPLIER = "TimedLuckyEventMultiplier";

	/// <summary>
	/// The TIME d_ LUC k y_ EVEN t_ SECOND s_ REMAININ g string.
	/// </summary>
	public const string TIMED_LUCKY_EVENT_SECONDS_REMAINING = "TimedLuckyEventSecondsRemaining";

	/// <summary>
	/// The TIME d_ LUC k y_ EVEN t_ TYP e string.
	/// </summary>
	public const string TIMED_LUCKY_EVENT_TYPE = "TimedLuckyEventType";

	/// <summary>
	/// The TOAS t string.
	/// </summary>
	public const string TOAST = "Toast";

	/// <summary>
	/// The TOASTS string.
	/// </summary>
	public const string TOASTS = "Toasts";

	/// <summary>
	/// The TOKE n_ ACTIVATIO n_ PRIC e string.
	/// </summary>
	public const string TOKEN_ACTIVATION_PRICE = "TokenActivationPrice";
	
	/// <summary>
	/// The TOTA l_ ADVISORS string.
	/// </summary>
	public const string TOTAL_ADVISORS = "TotalAdvisors";

	/// <summary>
	/// The TOTA l_ ADVISOR s_ UNLOCKE d string.
	/// </summary>
	public const string TOTAL_ADVISORS_UNLOCKED = "TotalAdvisorsUnlocked";

	/// <summary>
	/// The TOTA l_ BUSINESSE s_ PURCHASE d string.
	/// </summary>
	public const string TOTAL_BUSINESSES_PURCHASED = "TotalBusinessesPurchased";

	/// <summary>
	/// The TOTA l_ CRITIGA l_ TAPS string.
	/// </summary>
	public const string TOTAL_CRITICAL_TAPS = "TotalCriticalTaps";

	/// <summary>
	/// The TOTA l_ HOUSE s_ PURCHASE d string.
	/// </summary>
	public const string TOTAL_HOUSES_PURCHASED = "TotalHousesPurchased";

	/// <summary>
	/// The TOTA l_ IA p_ USD string.
	/// </summary>
	public const string TOTAL_IAP_USD = "TotalIAPUSD";

	/// <summary>
	/// The TOTA l_ PRESTIGE s string.
	/// </summary>
	public const string TOTAL_PRESTIGES = "TotalPrestiges";

	/// <summary>
	/// The TOTA l_ TAPS string.
	/// </summary>
	public const string TOTAL_TAPS = "TotalTaps";
	
	/// <summary>
	/// The TYP e string.
	/// </summary>
	public const string TYPE = "Type";

	/// <summary>
	/// The UNIQU e_ ID string.
	/// </summary>
	public const string UNIQUE_ID = "UniqueID";

	/// <summary>
	/// The UNLOC k_ TYP e string.
	/// </summary>
	public const string UNLOCK_TYPE = "UnlockType";

	/// <summary>
	/// The US d_ PRIC e string.
	/// </summary>
	public const string USD_PRICE = "USDPrice";

	/// <summary>
	/// The VALU e string.
	/// </summary>
	public const string VALUE = "Value";

	/// <summary>
	/// The VARIAN t string.
	/// </summary>
	public const string VARIANT = "Variant";

	/// <summary>
	/// The VIDEO s_ COMPLETE d string.
	/// </summary>
	public const string VIDEOS_COMPLETED = "VideosCompleted";

	/// <summary>
	/// The VI p_ LEVE l string.
	/// </summary>
	public const string VIP_LEVEL = "VIPLevel";

	/// <summary>
	/// The VI p_ POINT s_ NEEDE d_ T o_ LEV e l_ UP string.
	/// </summary>
	public const string VIP_POINTS_NEEDED_TO_LEVEL_UP = "VIPPointsNeededToLevelUp";

	/// <summary>
	/// The VI p_ SECOND s_ REMAININ g string.
	/// </summary>
	public const string VIP_SECONDS_REMAINING = "VIPSecondsRemaining";

	/// <summary>
	/// The VISIBL e_ KINGDO m_ TYP e string.
	/// </summary>
	public const string VISIBLE_KINGDOM_TYPE = "VisibleKingdomType";

	/// <summary>
	/// The VISIBL e_ PRODUC t s_ ADVISO r string.
	/// </summary>
	public const string VISIBLE_PRODUCTS_ADVISOR = "VisibleProductsAdvisor";

	/// <summary>
	/// The VISIBL e_ PRODUC t s_ CURREN c y_ PREMIU m string.
	/// </summary>
	public const string VISIBLE_PRODUCTS_CURRENCY_PREMIUM = "VisibleProductsCurrencyPremium";

	/// <summary>
	/// The VISIBL e_ PRODUC t s_ MULTIPLIE r string.
	/// </summary>
	public const string VISIBLE_PRODUCTS_MULTIPLIER = "VisibleProductsMultiplier";

	/// <summary>
	/// The VISIBL e_ PRODUC t s_ PAC k string.
	/// </summary>
	public const string VISIBLE_PRODUCTS_PACK = "VisibleProductsPack";

	/// <summary>
	/// The VISUA l_ TIE r string.
	/// </summary>
	public const string VISUAL_TIER = "VisualTier";
}
