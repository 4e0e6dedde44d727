/*
 * Turns values of the game's enums into fixed strings, using one public static readonly Dictionary
 * per enum, each filled by a collection initializer when the class's static fields are set up.
 * Callers read a name by indexing a table with an enum value; for example,
 * ADVISOR_RARITY[AdvisorRarity.TwoStar] yields "TwoStar". For a value that is not listed, the
 * indexer throws KeyNotFoundException, while TryGetValue returns false and gives null. No table
 * reads another, so the order of the fields does not affect the result, and the tables are the
 * only state here. Most entries store the member's own name, but a few store other text, and
 * LineageType has two tables that give different text for the same keys.
 */
using System.Collections.Generic;

/// <summary>
/// A static class holds only static members and cannot be instantiated, so each table exists once
/// and is reached through the type name, as in EnumCache.FESTIVAL_TYPE. The runtime runs all of the
/// field initializers below before any of them is first used. Each initializer calls Add for each
/// pair, so a key written twice in one table throws ArgumentException. That exception surfaces as
/// TypeInitializationException and leaves every table in the class unusable, not just the one with
/// the duplicate.
/// </summary>
public static class EnumCache
{
    /// <summary>
    /// The keys run from OneStar to FiveStar, with no Invalid entry, so any other AdvisorRarity
    /// value throws on indexing, including one made by casting an integer. readonly fixes only the
    /// field's reference. Add, Remove and the indexer setter can still change the contents, and
    /// because the table is shared, any such change is seen by every later reader.
    /// </summary>
    public static readonly Dictionary<AdvisorRarity, string> ADVISOR_RARITY = new Dictionary<AdvisorRarity, string>() {

        { AdvisorRarity.OneStar, "OneStar" },
        { AdvisorRarity.TwoStar, "TwoStar" },
        { AdvisorRarity.ThreeStar, "ThreeStar" },
        { AdvisorRarity.FourStar, "FourStar" },
        { AdvisorRarity.FiveStar, "FiveStar" }
    };

    /// <summary>
    /// Invalid and Debug are listed alongside the real sources, and each text equals its member
    /// name, so AdvisorSource.GachaGold yields "GachaGold". The texts "Shop", "Pack" and
    /// "GoldEmpire" are also values in PRODUCT_SOURCE, so a string alone does not tell which enum
    /// it came from.
    /// </summary>
    public static readonly Dictionary<AdvisorSource, string> ADVISOR_SOURCE = new Dictionary<AdvisorSource, string>() {

        { AdvisorSource.Invalid, "Invalid" },
        { AdvisorSource.Debug, "Debug" },
        { AdvisorSource.Festival, "Festival" },
        { AdvisorSource.GachaBronze, "GachaBronze" },
        { AdvisorSource.GachaSilver, "GachaSilver" },
        { AdvisorSource.GachaGold, "GachaGold" },
        { AdvisorSource.GoldEmpire, "GoldEmpire" },
        { AdvisorSource.Pack, "Pack" },
        { AdvisorSource.Shop, "Shop" },
        { AdvisorSource.Tournament, "Tournament" }
    };

    /// <summary>
    /// Each festival has two keys here, one plain and one with a Gacha suffix; for example,
    /// AdvisorUnlockType.FestivalEasterGacha yields "FestivalEasterGacha". The keys are written out
    /// one by one, not derived from FestivalType or any other enum. A new AdvisorUnlockType member
    /// therefore has no text until an entry is added here, and indexing with it throws.
    /// </summary>
    public static readonly Dictionary<AdvisorUnlockType, string> ADVISOR_UNLOCK_TYPE = new Dictionary<AdvisorUnlockType, string>() {

        { AdvisorUnlockType.Invalid, "Invalid" },
        { AdvisorUnlockType.Gacha, "Gacha" },
        { AdvisorUnlockType.GoldEmpire, "GoldEmpire" },
        { AdvisorUnlockType.Tournament, "Tournament" },
        { AdvisorUnlockType.FestivalEaster, "FestivalEaster" },
        { AdvisorUnlockType.FestivalEasterGacha, "FestivalEasterGacha" },
        { AdvisorUnlockType.FestivalSummer, "FestivalSummer" },
        { AdvisorUnlockType.FestivalSummerGacha, "FestivalSummerGacha" }
    };

    /// <summary>
    /// Covers Invalid, the two festival bundles and Tournaments. AssetBundleType.FestivalSummer
    /// yields "FestivalSummer", which is the same text ADVISOR_UNLOCK_TYPE gives for its own
    /// FestivalSummer key, so comparing by text across the two tables works for these names.
    /// </summary>
    public static readonly Dictionary<AssetBundleType, string> ASSET_BUNDLE_TYPE = new Dictionary<AssetBundleType, string>() {

        { AssetBundleType.Invalid, "Invalid" },
        { AssetBundleType.FestivalEaster, "FestivalEaster" },
        { AssetBundleType.FestivalSummer, "FestivalSummer" },
        { AssetBundleType.Tournaments, "Tournaments" }
    };

    /// <summary>
    /// A small table with Invalid, Franchise and House. "Franchise" is also the text for
    /// PlayerResourceSource.Franchise in PLAYER_RESOURCE_SOURCE, another case where equal strings
    /// come from different enums.
    /// </summary>
    public static readonly Dictionary<BuildingType, string> BUILDING_TYPE = new Dictionary<BuildingType, string>() {

        { BuildingType.Invalid, "Invalid" },
        { BuildingType.Franchise, "Franchise" },
        { BuildingType.House, "House" }
    };

    /// <summary>
    /// Besides Invalid, the keys are Advisor, Debug, IAP and RewardCrate, each mapped to its own
    /// name; for example, CouponSource.RewardCrate yields "RewardCrate".
    /// </summary>
    public static readonly Dictionary<CouponSource, string> COUPON_SOURCE = new Dictionary<CouponSource, string>() {

        { CouponSource.Invalid, "Invalid" },
        { CouponSource.Advisor, "Advisor" },
        { CouponSource.Debug, "Debug" },
        { CouponSource.IAP, "IAP" },
        { CouponSource.RewardCrate, "RewardCrate" }
    };

    /// <summary>
    /// Maps Invalid and the two coupon kinds. Each value copies the member name exactly, including
    /// case, so CouponType.BOGO yields "BOGO" in capitals, and an ordinal string comparison against
    /// "Bogo" would not match it.
    /// </summary>
    public static readonly Dictionary<CouponType, string> COUPON_TYPE = new Dictionary<CouponType, string>() {

        { CouponType.Invalid, "Invalid" },
        { CouponType.BOGO, "BOGO" },
        { CouponType.Discount, "Discount" }
    };

    /// <summary>
    /// The numbered decorations keep their underscore and two-digit suffix in the text, so
    /// DecorationType.Decoration_03 yields "Decoration_03". The gacha and crate kinds each have a
    /// separate Bronze, Silver and Gold key. A new numbered decoration needs both a new enum member
    /// and a new entry here before it can be looked up.
    /// </summary>
    public static readonly Dictionary<DecorationType, string> DECORATION_TYPE = new Dictionary<DecorationType, string>() {

        { DecorationType.Invalid, "Invalid" },
        { DecorationType.AdvisorGachaBronze, "AdvisorGachaBronze" },
        { DecorationType.AdvisorGachaSilver, "AdvisorGachaSilver" },
        { DecorationType.AdvisorGachaGold, "AdvisorGachaGold" },
        { DecorationType.Banner, "Banner" },
        { DecorationType.CrateBronze, "CrateBronze" },
        { DecorationType.CrateSilver, "CrateSilver" },
        { DecorationType.CrateGold, "CrateGold" },
        { DecorationType.Currency, "Currency" },
        { DecorationType.Decoration_00, "Decoration_00" },
        { DecorationType.Decoration_01, "Decoration_01" },
        { DecorationType.Decoration_02, "Decoration_02" },
        { DecorationType.Decoration_03, "Decoration_03" },
        { DecorationType.Decoration_04, "Decoration_04" },
        { DecorationType.DisplayNewContent, "DisplayNewContent" },
        { DecorationType.DisplayPreview, "DisplayPreview" },
        { DecorationType.Outfit, "Outfit" },
        { DecorationType.Product, "Product" }
    };

    /// <summary>
    /// AdvisorSelection, AdvisorPassiveBonus and AdvisorVerbose are separate keys, each with its
    /// own name as text. "AdvisorPassiveBonus" here is not the text that PERK_TYPE gives for
    /// PerkType.AdvisorPassiveBonus, which is "AdvisorPassivePotency". Code that joins feature info
    /// and perks by string must account for that difference.
    /// </summary>
    public static readonly Dictionary<FeatureInfoType, string> FEATURE_INFO_TYPE = new Dictionary<FeatureInfoType, string>() {

        { FeatureInfoType.Invalid, "Invalid" },
        { FeatureInfoType.AdvisorSelection, "AdvisorSelection" },
        { FeatureInfoType.AdvisorPassiveBonus, "AdvisorPassiveBonus" },
        { FeatureInfoType.AdvisorVerbose, "AdvisorVerbose" },
        { FeatureInfoType.Prestige, "Prestige" },
        { FeatureInfoType.IAP, "IAP" },
        { FeatureInfoType.GoldEmpire, "GoldEmpire" }
    };

    /// <summary>
    /// Lists Invalid, Active, Preview, Scoring and Concluding, each mapped to its own name. The
    /// table stores names only, so the order of the lines carries no meaning. Dictionary also does
    /// not promise to enumerate entries in the order they were added, so code that walks this table
    /// should not depend on any order.
    /// </summary>
    public static readonly Dictionary<FeatureState, string> FEATURE_STATE = new Dictionary<FeatureState, string>() {

        { FeatureState.Invalid, "Invalid" },
        { FeatureState.Active, "Active" },
        { FeatureState.Preview, "Preview" },
        { FeatureState.Scoring, "Scoring" },
        { FeatureState.Concluding, "Concluding" }
    };

    /// <summary>
    /// Only Easter and Summer appear besides Invalid. FestivalType.Summer yields the bare "Summer",
    /// while festival keys in other tables carry a prefix, such as "FestivalSummer" in
    /// ASSET_BUNDLE_TYPE or "CurrencyFestivalSummer" in PLAYER_RESOURCE_TYPE. These texts are
    /// therefore not interchangeable.
    /// </summary>
    public static readonly Dictionary<FestivalType, string> FESTIVAL_TYPE = new Dictionary<FestivalType, string>() {

        { FestivalType.Invalid, "Invalid" },
        { FestivalType.Easter, "Easter" },
        { FestivalType.Summer, "Summer" }
    };

    /// <summary>
    /// The six categories besides Invalid match the suffixes of the six Upgraded statistics in
    /// STATISTICS_TYPE. For example, FranchiseCategory.Food yields "Food", and
    /// StatisticType.UpgradedFood yields "UpgradedFood". Nothing here links the two tables, so
    /// putting "Upgraded" in front of a category text gives the statistic text only as long as both
    /// tables keep these spellings.
    /// </summary>
    public static readonly Dictionary<FranchiseCategory, string> FRANCHISE_CATEGORY = new Dictionary<FranchiseCategory, string>() {

        { FranchiseCategory.Invalid, "Invalid" },
        { FranchiseCategory.Food, "Food" },
        { FranchiseCategory.Shopping, "Shopping" },
        { FranchiseCategory.Entertainment, "Entertainment" },
        { FranchiseCategory.Industrial, "Industrial" },
        { FranchiseCategory.Public, "Public" },
        { FranchiseCategory.Commerce, "Commerce" }
    };

    /// <summary>
    /// There is one key per franchise plus Invalid, and each text copies its member name, including
    /// digits and runs of capitals; for example, FranchiseType.Area52Labs yields "Area52Labs". Any
    /// franchise member not written here throws on indexing, so adding a franchise to the enum also
    /// needs a line in this table.
    /// </summary>
    public static readonly Dictionary<FranchiseType, string> FRANCHISE_TYPE = new Dictionary<FranchiseType, string>() {

        { FranchiseType.Invalid, "Invalid" },
        { FranchiseType.FireworkFoundry, "FireworkFoundry" },
        { FranchiseType.PaydayPawn, "PaydayPawn" },
        { FranchiseType.SlurpeeMart, "SlurpeeMart" },
        { FranchiseType.ArchBurger, "ArchBurger" },
        { FranchiseType.BassetHoundBuses, "BassetHoundBuses" },
        { FranchiseType.MotoCityStadium, "MotoCityStadium" },
        { FranchiseType.AutoPartOutlet, "AutoPartOutlet" },
        { FranchiseType.SodaworksShop, "SodaworksShop" },
        { FranchiseType.CoffeeBeanBistro, "CoffeeBeanBistro" },
        { FranchiseType.MuseumOfRiches, "MuseumOfRiches" },
        { FranchiseType.NationalSpySupply, "NationalSpySupply" },
        { FranchiseType.KickbackBank, "KickbackBank" },
        { FranchiseType.CashCouture, "CashCouture" },
        { FranchiseType.MillionaireMovies, "MillionaireMovies" },
        { FranchiseType.TimelessDiamonds, "TimelessDiamonds" },
        { FranchiseType.PlanetMoneywood, "PlanetMoneywood" },
        { FranchiseType.ToylandTreasury, "ToylandTreasury" },
        { FranchiseType.PrizePaidArcade, "PrizePaidArcade" },
        { FranchiseType.TapTempura, "TapTempura" },
        { FranchiseType.NASTAPExchange, "NASTAPExchange" },
        { FranchiseType.VolcanoVault, "VolcanoVault" },
        { FranchiseType.TycoonTowers, "TycoonTowers" },
        { FranchiseType.TriassicPark, "TriassicPark" },
        { FranchiseType.LavaLabsEnergy, "LavaLabsEnergy" },
        { FranchiseType.RayGunEmporium, "RayGunEmporium" },
        { FranchiseType.DroidDepot, "DroidDepot" },
        { FranchiseType.GalaxyNewsNetwork, "GalaxyNewsNetwork" },
        { FranchiseType.Area52Labs, "Area52Labs" },
        { FranchiseType.MilkyWayMine, "MilkyWayMine" },
        { FranchiseType.SpaceJamCafe, "SpaceJamCafe" },
        { FranchiseType.Moonwalkers, "Moonwalkers" },
        { FranchiseType.MoonRockMarket, "MoonRockMarket" },
        { FranchiseType.BlackHoleBank, "BlackHoleBank" },
        { FranchiseType.PlutoniumPizza, "PlutoniumPizza" },
        { FranchiseType.KorbenCabs, "KorbenCabs" },
        { FranchiseType.GalacticGateway, "GalacticGateway" },
        { FranchiseType.DeepSeaSandwiches, "DeepSeaSandwiches" },
        { FranchiseType.UnderwaterLoans, "UnderwaterLoans" },
        { FranchiseType.ShipwreckFunpark, "ShipwreckFunpark" },
        { FranchiseType.FishOilFracking, "FishOilFracking" },
        { FranchiseType.WarpSpeedWeddings, "WarpSpeedWeddings" },
        { FranchiseType.MultiverseMagic, "MultiverseMagic" },
        { FranchiseType.BlackjackBeyond, "BlackjackBeyond" },
        { FranchiseType.SteakSpace, "SteakSpace" },
        { FranchiseType.SuperStarSolar, "SuperStarSolar" },
        { FranchiseType.EZMoneyHedgeFund, "EZMoneyHedgeFund" },
        { FranchiseType.HatchmartSupercenter, "HatchmartSupercenter" },
        { FranchiseType.EventHorizonFuels, "EventHorizonFuels" },
        { FranchiseType.BananaHammocks, "BananaHammocks" },
        { FranchiseType.NanasPrimeEats, "NanasPrimeEats" },
        { FranchiseType.PrimatePrimary, "PrimatePrimary" },
        { FranchiseType.HungryHoard, "HungryHoard" },
        { FranchiseType.BananaORama, "BananaORama" },
        { FranchiseType.TarPitTires, "TarPitTires" },
        { FranchiseType.BarrelBoutique, "BarrelBoutique" },
        { FranchiseType.CopaBanana, "CopaBanana" },
        { FranchiseType.AlabananaUniversity, "AlabananaUniversity" },
        { FranchiseType.MonkeyMint, "MonkeyMint" },
        { FranchiseType.CircusBananimus, "CircusBananimus" },
        { FranchiseType.InfernoForge, "InfernoForge" },
        { FranchiseType.MonkeyMarket, "MonkeyMarket" },
        { FranchiseType.CandyConfections, "CandyConfections" },
        { FranchiseType.DamselDungeon, "DamselDungeon" },
        { FranchiseType.AbracadabraAlchemy, "AbracadabraAlchemy" },
        { FranchiseType.MajesticMelodrama, "MajesticMelodrama" },
        { FranchiseType.MonkeyWrenchWorks, "MonkeyWrenchWorks" },
        { FranchiseType.CavalierCuts, "CavalierCuts" },
        { FranchiseType.ApeXShipping, "ApeXShipping" },
        { FranchiseType.FancifulBananciful, "FancifulBananciful" },
        { FranchiseType.MonkeyhattanProject, "MonkeyhattanProject" },
        { FranchiseType.BANANASDAQ, "BANANASDAQ" },
        { FranchiseType.ChimpDales, "ChimpDales" }
    };

    /// <summary>
    /// There is no Invalid key, so every lookup must use one of the placements listed here.
    /// ScreenPrestigeDismiss is the single entry whose text differs from its member name: it yields
    /// "PopupPrestigeDismiss". Code that matches placements by text, or builds the text from the
    /// member name, must use the stored string for that key. Every other placement here copies its
    /// own name.
    /// </summary>
    public static readonly Dictionary<InterstitialPlacement, string> INTERSTITIAL_PLACEMENT = new Dictionary<InterstitialPlacement, string>() {

        { InterstitialPlacement.AdvisorSwap, "AdvisorSwap" },
        { InterstitialPlacement.BuyHouse, "BuyHouse" },
        { InterstitialPlacement.Debug, "Debug" },
        { InterstitialPlacement.GameStart, "GameStart" },
        { InterstitialPlacement.GameQuit, "GameQuit" },
        { InterstitialPlacement.Idle, "Idle" },
        { InterstitialPlacement.LuckyEventAdDeclined, "LuckyEventAdDeclined" },
        { InterstitialPlacement.LuckyEventLumpSum, "LuckyEventLumpSum" },
        { InterstitialPlacement.LuckyEventTimer, "LuckyEventTimer" },
        { InterstitialPlacement.PopupAdvisorGachaDismiss, "PopupAdvisorGachaDismiss" },
        { InterstitialPlacement.PopupConfirmationPremiumDismiss, "PopupConfirmationPremiumDismiss" },
        { InterstitialPlacement.PopupNotEnoughCurrencyDismiss, "PopupNotEnoughCurrencyDismiss" },
        { InterstitialPlacement.ScreenPrestigeDismiss, "PopupPrestigeDismiss" },
        { InterstitialPlacement.PopupProfitBoostDismiss, "PopupProfitBoostDismiss" },
        { InterstitialPlacement.PopupRebuildDismiss, "PopupRebuildDismiss" },
        { InterstitialPlacement.ScreenAchievementsShow, "ScreenAchievementsShow" },
        { InterstitialPlacement.ScreenAdvisorSelectionDismiss, "ScreenAdvisorSelectionDismiss" },
        { InterstitialPlacement.ScreenMenuDismiss, "ScreenMenuDismiss" },
        { InterstitialPlacement.ScreenSettingsDismiss, "ScreenSettingsDismiss" },
        { InterstitialPlacement.ScreenShopDismiss, "ScreenShopDismiss" },
        { InterstitialPlacement.ScreenStatsShow, "ScreenStatsShow" },
        { InterstitialPlacement.ToastHouse, "ToastHouse" },
        { InterstitialPlacement.ToastLuckyEvent, "ToastLuckyEvent" }
    };

    /// <summary>
    /// Besides Invalid, the keys are the named kingdoms plus RocketToSpace, PortalToJungle and
    /// ComingSoon. These last three are members of the same enum and get text the same way; for
    /// example, KingdomType.ComingSoon yields "ComingSoon" and KingdomType.Moonwaukee yields
    /// "Moonwaukee".
    /// </summary>
    public static readonly Dictionary<KingdomType, string> KINGDOM_TYPE = new Dictionary<KingdomType, string>() {

        { KingdomType.Invalid, "Invalid" },
        { KingdomType.DustValley, "DustValley" },
        { KingdomType.MotoCity, "MotoCity" },
        { KingdomType.CapitalistHill, "CapitalistHill" },
        { KingdomType.MoneyWood, "MoneyWood" },
        { KingdomType.Tapan, "Tapan" },
        { KingdomType.TycoonIsland, "TycoonIsland" },
        { KingdomType.SkyForceOne, "SkyForceOne" },
        { KingdomType.Moonwaukee, "Moonwaukee" },
        { KingdomType.Marstropolis, "Marstropolis" },
        { KingdomType.PortEuropa, "PortEuropa" },
        { KingdomType.SpaceVegas, "SpaceVegas" },
        { KingdomType.HomeworldZeta, "HomeworldZeta" },
        { KingdomType.RioDeBonobo, "RioDeBonobo" },
        { KingdomType.Bananarock, "Bananarock" },
        { KingdomType.Apelantis, "Apelantis" },
        { KingdomType.Bananalot, "Bananalot" },
        { KingdomType.Gorillondon, "Gorillondon" },
        { KingdomType.Chimpopolis, "Chimpopolis" },
        { KingdomType.RocketToSpace, "RocketToSpace" },
        { KingdomType.PortalToJungle, "PortalToJungle" },
        { KingdomType.ComingSoon, "ComingSoon" }
    };

    /// <summary>
    /// Gives the plain text for the three lineages and Invalid; LineageType.Space yields "Space".
    /// This table and DEPRECATED_LINEAGE_TYPE hold the same four keys, so a key found in one is
    /// always found in the other.
    /// </summary>
    public static readonly Dictionary<LineageType, string> LINEAGE_TYPE = new Dictionary<LineageType, string>() {

        { LineageType.Invalid, "Invalid" },
        { LineageType.Earth, "Earth" },
        { LineageType.Space, "Space" },
        { LineageType.Jungle, "Jungle" }
    };

    /// <summary>
    /// Holds the same keys as LINEAGE_TYPE but with letter-suffixed text: Earth, Space and Jungle
    /// map to "LineageTypeA", "LineageTypeB" and "LineageTypeC", and Invalid maps to
    /// "LineageTypeInvalid". Tracing LineageType.Jungle gives "Jungle" from LINEAGE_TYPE and
    /// "LineageTypeC" from this table. Code that needs both forms for one lineage reads both
    /// tables, and changing a text here changes only this form.
    /// </summary>
    public static readonly Dictionary<LineageType, string> DEPRECATED_LINEAGE_TYPE = new Dictionary<LineageType, string>() {

        { LineageType.Invalid, "LineageTypeInvalid" },
        { LineageType.Earth, "LineageTypeA" },
        { LineageType.Space, "LineageTypeB" },
        { LineageType.Jungle, "LineageTypeC" }
    };

    /// <summary>
    /// Uses None rather than Invalid as its neutral key. "CurrencyPremium" here is the same text
    /// that LuckyEventType.CurrencyPremium and PlayerResourceType.CurrencyPremium produce in their
    /// own tables.
    /// </summary>
    public static readonly Dictionary<LuckyEventDoubling, string> LUCKY_EVENT_DOUBLING = new Dictionary<LuckyEventDoubling, string>() {
        { LuckyEventDoubling.None, "None" },
        { LuckyEventDoubling.CurrencyPremium, "CurrencyPremium" },
        { LuckyEventDoubling.IncentVideo, "IncentVideo" }
    };

    /// <summary>
    /// The five Token keys share their text with PLAYER_RESOURCE_TYPE; for example,
    /// LuckyEventType.TokenGachaGold and PlayerResourceType.TokenGachaGold both yield
    /// "TokenGachaGold". CurrencySoft yields the unlettered "CurrencySoft", which is not a text in
    /// PLAYER_RESOURCE_TYPE, since that table has only CurrencySoftA, CurrencySoftB and
    /// CurrencySoftC.
    /// </summary>
    public static readonly Dictionary<LuckyEventType, string> LUCKY_EVENT_TYPE = new Dictionary<LuckyEventType, string>() {

        { LuckyEventType.Invalid, "Invalid" },
        { LuckyEventType.CurrencySoft, "CurrencySoft" },
        { LuckyEventType.CurrencyPremium, "CurrencyPremium" },
        { LuckyEventType.MaturationIncome, "MaturationIncome" },
        { LuckyEventType.TapIncome, "TapIncome" },
        { LuckyEventType.TapCrit, "TapCrit" },
        { LuckyEventType.TokenPrestige, "TokenPrestige" },
        { LuckyEventType.TokenGachaBronze, "TokenGachaBronze" },
        { LuckyEventType.TokenGachaSilver, "TokenGachaSilver" },
        { LuckyEventType.TokenGachaGold, "TokenGachaGold" },
        { LuckyEventType.TokenProfitBoost, "TokenProfitBoost" }
    };

    /// <summary>
    /// The PlayerLapsed keys run from 00 to 14 and keep the two-digit suffix in the text. A number
    /// i from 0 to 14, formatted with i.ToString("D2") and appended to "PlayerLapsed", equals the
    /// stored text; for example, 7 gives "PlayerLapsed07". The table itself stores each string
    /// literally. Keys that end in A, B or C, such as the three TournamentConcluding ones, are
    /// separate members with separate texts.
    /// </summary>
    public static readonly Dictionary<NotificationType, string> NOTIFICATION_TYPE = new Dictionary<NotificationType, string>() {

        { NotificationType.Invalid, "Invalid" },
        { NotificationType.PlayerLapsed00, "PlayerLapsed00" },
        { NotificationType.PlayerLapsed01, "PlayerLapsed01" },
        { NotificationType.PlayerLapsed02, "PlayerLapsed02" },
        { NotificationType.PlayerLapsed03, "PlayerLapsed03" },
        { NotificationType.PlayerLapsed04, "PlayerLapsed04" },
        { NotificationType.PlayerLapsed05, "PlayerLapsed05" },
        { NotificationType.PlayerLapsed06, "PlayerLapsed06" },
        { NotificationType.PlayerLapsed07, "PlayerLapsed07" },
        { NotificationType.PlayerLapsed08, "PlayerLapsed08" },
        { NotificationType.PlayerLapsed09, "PlayerLapsed09" },
        { NotificationType.PlayerLapsed10, "PlayerLapsed10" },
        { NotificationType.PlayerLapsed11, "PlayerLapsed11" },
        { NotificationType.PlayerLapsed12, "PlayerLapsed12" },
        { NotificationType.PlayerLapsed13, "PlayerLapsed13" },
        { NotificationType.PlayerLapsed14, "PlayerLapsed14" },
        { NotificationType.AvailableHouse, "AvailableHouse" },
        { NotificationType.AvailableAdvisor, "AvailableAdvisor" },
        { NotificationType.AvailableFranchise, "AvailableFranchise" },
        { NotificationType.AvailableMilestone, "AvailableMilestone" },
        { NotificationType.AvailablePrestige, "AvailablePrestige" },
        { NotificationType.AvailableProfitBoost, "AvailableProfitBoost" },
        { NotificationType.CurrencyPremiumSubscriptionReady, "CurrencyPremiumSubscriptionReady" },
        { NotificationType.CurrencyPremiumSubscriptionExpired, "CurrencyPremiumSubscriptionExpired" },
        { NotificationType.CurrencyPremiumSubscriptionExpiringA, "CurrencyPremiumSubscriptionExpiringA" },
        { NotificationType.CurrencyPremiumSubscriptionExpiringB, "CurrencyPremiumSubscriptionExpiringB" },
        { NotificationType.ExpiringCurrencyPremiumSale, "ExpiringCurrencyPremiumSale" },
        { NotificationType.ExpiringProfitBoost, "ExpiringProfitBoost" },
        { NotificationType.InefficientAdvisors, "InefficientAdvisors" },
        { NotificationType.LeftWithoutAchievement, "LeftWithoutAchievement" },
        { NotificationType.LeftWithoutAdvisorPurchase, "LeftWithoutAdvisorPurchase" },
        { NotificationType.LeftWithoutFranchise, "LeftWithoutFranchise" },
        { NotificationType.LeftWithoutHouse, "LeftWithoutHouse" },
        { NotificationType.LeftWithoutLuckyEvent, "LeftWithoutLuckyEvent" },
        { NotificationType.LeftWithoutMilestone, "LeftWithoutMilestone" },
        { NotificationType.LeftWithoutOfferWallRewards, "LeftWithoutOfferWallRewards" },
        { NotificationType.LeftWithoutPerks, "LeftWithoutPerks" },
        { NotificationType.LeftWithoutPrestige, "LeftWithoutPrestige" },
        { NotificationType.LeftWithoutProfitBoost, "LeftWithoutProfitBoost" },
        { NotificationType.OfflineLuckyEvent, "OfflineLuckyEvent" },
        { NotificationType.ProductCouponExpiringA, "ProductCouponExpiringA" },
        { NotificationType.ProductCouponExpiringB, "ProductCouponExpiringB" },
        { NotificationType.TournamentActive, "TournamentActive" },
        { NotificationType.TournamentConcludingA, "TournamentConcludingA" },
        { NotificationType.TournamentConcludingB, "TournamentConcludingB" },
        { NotificationType.TournamentConcludingC, "TournamentConcludingC" },
        { NotificationType.VIPExpired, "VIPExpired" },
        { NotificationType.VIPExpiring, "VIPExpiring" }
    };

    /// <summary>
    /// There is no Invalid key. Default, Scientific, AA and Amillion are the only entries, and each
    /// text copies its name, so NumberFormat.Amillion yields "Amillion".
    /// </summary>
    public static readonly Dictionary<NumberFormat, string> NUMBER_FORMAT = new Dictionary<NumberFormat, string>() {

        { NumberFormat.Default, "Default" },
        { NumberFormat.Scientific, "Scientific" },
        { NumberFormat.AA, "AA" },
        { NumberFormat.Amillion, "Amillion" }
    };

    /// <summary>
    /// Holds Default, Gold and Platinum plus Invalid. "Gold" and "Platinum" also appear as values
    /// in TIER_TYPE, so the text alone cannot tell a palette from a tier.
    /// </summary>
    public static readonly Dictionary<PaletteType, string> PALETTE_TYPE = new Dictionary<PaletteType, string>() {

        { PaletteType.Invalid, "Invalid" },
        { PaletteType.Default, "Default" },
        { PaletteType.Gold, "Gold" },
        { PaletteType.Platinum, "Platinum" }
    };

    /// <summary>
    /// The keys are named TopOne through TopHundred, with Invalid first. The table gives only the
    /// name, so Percentile.TopTen yields "TopTen"; it holds no number that a caller could compare
    /// or sort by.
    /// </summary>
    public static readonly Dictionary<Percentile, string> PERCENTILE = new Dictionary<Percentile, string>() {

        { Percentile.Invalid, "Invalid" },
        { Percentile.TopOne, "TopOne" },
        { Percentile.TopTwo, "TopTwo" },
        { Percentile.TopThree, "TopThree" },
        { Percentile.TopTen, "TopTen" },
        { Percentile.TopTwentyFive, "TopTwentyFive" },
        { Percentile.TopFifty, "TopFifty" },
        { Percentile.TopEighty, "TopEighty" },
        { Percentile.TopNinety, "TopNinety" },
        { Percentile.TopHundred, "TopHundred" }
    };

    /// <summary>
    /// The four DEPRECATED_ keys still have entries that copy their names, so lookups of those
    /// members succeed, and removing the lines would make those lookups throw.
    /// PerkType.AdvisorPassiveBonus is the only key here whose text differs from its name: it
    /// yields "AdvisorPassivePotency". A string built from that member's name would not match what
    /// this table returns.
    /// </summary>
    public static readonly Dictionary<PerkType, string> PERK_TYPE = new Dictionary<PerkType, string>() {

        { PerkType.Invalid, "Invalid" },
        { PerkType.DEPRECATED_A, "DEPRECATED_A" },
        { PerkType.DEPRECATED_B, "DEPRECATED_B" },
        { PerkType.DEPRECATED_C, "DEPRECATED_C" },
        { PerkType.DEPRECATED_D, "DEPRECATED_D" },
        { PerkType.Income, "Income" },
        { PerkType.Maturation, "Maturation" },
        { PerkType.UpgradeCost, "UpgradeCost" },
        { PerkType.TapIncome, "TapIncome" },
        { PerkType.TapCritPotency, "TapCritPotency" },
        { PerkType.TapCritFrequency, "TapCritFrequency" },
        { PerkType.TapPremiumFrequency, "TapPremiumFrequency" },
        { PerkType.LuckyEventPotency, "LuckyEventPotency" },
        { PerkType.PrestigePotency, "PrestigePotency" },
        { PerkType.MilestoneCost, "MilestoneCost" },
        { PerkType.CurrencyPrestigePotency, "CurrencyPrestigePotency" },
        { PerkType.AdvisorPassiveBonus, "AdvisorPassivePotency" },
        { PerkType.GoldEmpireMilestoneCost, "GoldEmpireMilestoneCost" },
        { PerkType.GoldEmpireProductPrice, "GoldEmpireProductPrice" },
        { PerkType.PerkCost, "PerkCost" },
        { PerkType.PerkRequirement, "PerkRequirement" },
        { PerkType.TapCrateKeyFrequency, "TapCrateKeyFrequency" },
        { PerkType.TapGoldEmpireFrequency, "TapGoldEmpireFrequency" },
        { PerkType.TapFestivalFrequency, "TapFestivalFrequency" },
        { PerkType.RewardCrateCurrencyFestival, "RewardCrateCurrencyFestival" },
        { PerkType.RewardCrateCurrencyGoldEmpire, "RewardCrateCurrencyGoldEmpire" },
        { PerkType.RewardCrateProductPrice, "RewardCrateProductPrice" },
        { PerkType.GachaProductPrice, "GachaProductPrice" }
    };

    /// <summary>
    /// Keyed by the ActivateSource enum nested in PerkPrestige, so the key type is written with its
    /// outer class. Buy and Rebuild are the two keys besides Invalid, and each yields its own name.
    /// </summary>
    public static readonly Dictionary<PerkPrestige.ActivateSource, string> PERK_ACTIVATE_SOURCE = new Dictionary<PerkPrestige.ActivateSource, string>() {

        { PerkPrestige.ActivateSource.Invalid, "Invalid" },
        { PerkPrestige.ActivateSource.Buy, "Buy" },
        { PerkPrestige.ActivateSource.Rebuild, "Rebuild" }
    };

    /// <summary>
    /// Resource kinds that come in lettered sets keep the letter in the text, so
    /// PlayerResourceType.CurrencyPrestigeB yields "CurrencyPrestigeB" and IncomeMultiplierC yields
    /// "IncomeMultiplierC". VIP and VIPTime are distinct keys with distinct texts. The three
    /// DEPRECATED_ keys still have entries, so looking them up does not throw.
    /// </summary>
    public static readonly Dictionary<PlayerResourceType, string> PLAYER_RESOURCE_TYPE = new Dictionary<PlayerResourceType, string>() {

        { PlayerResourceType.Invalid, "Invalid" },
        { PlayerResourceType.DEPRECATED_A, "DEPRECATED_A" },
        { PlayerResourceType.DEPRECATED_B, "DEPRECATED_B" },
        { PlayerResourceType.DEPRECATED_C, "DEPRECATED_C" },
        { PlayerResourceType.CurrencyFestivalEaster, "CurrencyFestivalEaster" },
        { PlayerResourceType.CurrencyFestivalSummer, "CurrencyFestivalSummer" },
        { PlayerResourceType.CurrencyGoldEmpire, "CurrencyGoldEmpire" },
        { PlayerResourceType.CurrencyPremium, "CurrencyPremium" },
        { PlayerResourceType.CurrencyPrestigeA, "CurrencyPrestigeA" },
        { PlayerResourceType.CurrencyPrestigeB, "CurrencyPrestigeB" },
        { PlayerResourceType.CurrencyPrestigeC, "CurrencyPrestigeC" },
        { PlayerResourceType.CurrencySoftA, "CurrencySoftA" },
        { PlayerResourceType.CurrencySoftB, "CurrencySoftB" },
        { PlayerResourceType.CurrencySoftC, "CurrencySoftC" },
        { PlayerResourceType.IncomeMultiplierA, "IncomeMultiplierA" },
        { PlayerResourceType.IncomeMultiplierB, "IncomeMultiplierB" },
        { PlayerResourceType.IncomeMultiplierC, "IncomeMultiplierC" },
        { PlayerResourceType.TokenGachaBronze, "TokenGachaBronze" },
        { PlayerResourceType.TokenGachaSilver, "TokenGachaSilver" },
        { PlayerResourceType.TokenGachaGold, "TokenGachaGold" },
        { PlayerResourceType.TokenPrestige, "TokenPrestige" },
        { PlayerResourceType.TokenProfitBoost, "TokenProfitBoost" },
        { PlayerResourceType.TokenQuest, "TokenQuest" },
        { PlayerResourceType.CrateKey, "CrateKey" },
        { PlayerResourceType.VIP, "VIP" },
        { PlayerResourceType.VIPTime, "VIPTime" }
    };

    /// <summary>
    /// Several texts here are prefixes of others: "PushNotification" begins
    /// "PushNotificationRefund", "Quest" begins "QuestRefresh", and "IAP" begins both
    /// "IAPEntitlement" and "IAPSubscription". A StartsWith test would therefore match more than
    /// one source, whereas comparing whole strings tells them apart. Each text copies its member
    /// name.
    /// </summary>
    public static readonly Dictionary<PlayerResourceSource, string> PLAYER_RESOURCE_SOURCE = new Dictionary<PlayerResourceSource, string>() {

        { PlayerResourceSource.Invalid, "Invalid" },
        { PlayerResourceSource.Achievement, "Achievement" },
        { PlayerResourceSource.AdVideo, "AdVideo" },
        { PlayerResourceSource.AdvisorDuplicate, "AdvisorDuplicate" },
        { PlayerResourceSource.CloudPatch, "CloudPatch" },
        { PlayerResourceSource.CloudSaveResolution, "CloudSaveResolution" },
        { PlayerResourceSource.CrateKey, "CrateKey" },
        { PlayerResourceSource.DailyGift, "DailyGift" },
        { PlayerResourceSource.DebugMenu, "DebugMenu" },
        { PlayerResourceSource.Facebook, "Facebook" },
        { PlayerResourceSource.Festival, "Festival" },
        { PlayerResourceSource.Franchise, "Franchise" },
        { PlayerResourceSource.GoldEmpire, "GoldEmpire" },
        { PlayerResourceSource.IAP, "IAP" },
        { PlayerResourceSource.IAPEntitlement, "IAPEntitlement" },
        { PlayerResourceSource.IAPSubscription, "IAPSubscription" },
        { PlayerResourceSource.LuckyEvent, "LuckyEvent" },
        { PlayerResourceSource.NotEnoughCurrency, "NotEnoughCurrency" },
        { PlayerResourceSource.Notifications, "Notifications" },
        { PlayerResourceSource.Tapjoy, "Tapjoy" },
        { PlayerResourceSource.IronSource, "IronSource" },
        { PlayerResourceSource.Pack, "Pack" },
        { PlayerResourceSource.Patch, "Patch" },
        { PlayerResourceSource.Perk, "Perk" },
        { PlayerResourceSource.Prestige, "Prestige" },
        { PlayerResourceSource.PrestigeRebuild, "PrestigeRebuild" },
        { PlayerResourceSource.ProductGacha, "ProductGacha" },
        { PlayerResourceSource.ProductGoldEmpire, "ProductGoldEmpire" },
        { PlayerResourceSource.ProductInterstitial, "ProductInterstitial" },
        { PlayerResourceSource.ProductShop, "ProductShop" },
        { PlayerResourceSource.ProfitBoost, "ProfitBoost" },
        { PlayerResourceSource.PushNotification, "PushNotification" },
        { PlayerResourceSource.PushNotificationRefund, "PushNotificationRefund" },
        { PlayerResourceSource.Quest, "Quest" },
        { PlayerResourceSource.QuestRefresh, "QuestRefresh" },
        { PlayerResourceSource.Tap, "Tap" },
        { PlayerResourceSource.Tournament, "Tournament" },
        { PlayerResourceSource.Tutorial, "Tutorial" },
        { PlayerResourceSource.UpgradeHouse, "UpgradeHouse" },
        { PlayerResourceSource.UpgradeFranchise, "UpgradeFranchise" },
        { PlayerResourceSource.VIP, "VIP" }
    };

    /// <summary>
    /// Has three keys: Invalid, Affordable and NotAffordable. "Affordable" is contained inside
    /// "NotAffordable", so a Contains test for it is true for both statuses; only a whole-string
    /// comparison separates them.
    /// </summary>
    public static readonly Dictionary<PriceStatus, string> PRICE_STATUS = new Dictionary<PriceStatus, string>() {

        { PriceStatus.Invalid, "Invalid" },
        { PriceStatus.Affordable, "Affordable" },
        { PriceStatus.NotAffordable, "NotAffordable" }
    };

    /// <summary>
    /// There is no Invalid key. The members are named with number words (One, Two, Five, Ten,
    /// Twenty, TwentyFive, Fifty, Hundred), and the text is that word, not a digit string.
    /// PriceTier.TwentyFive yields "TwentyFive", not "25", so nothing numeric can be parsed from
    /// these texts.
    /// </summary>
    public static readonly Dictionary<PriceTier, string> PRICE_TIER = new Dictionary<PriceTier, string>() {

        { PriceTier.One, "One" },
        { PriceTier.Two, "Two" },
        { PriceTier.Five, "Five" },
        { PriceTier.Ten, "Ten" },
        { PriceTier.Twenty, "Twenty" },
        { PriceTier.TwentyFive, "TwentyFive" },
        { PriceTier.Fifty, "Fifty" },
        { PriceTier.Hundred, "Hundred" }
    };

    /// <summary>
    /// Keyed by the Variant enum nested in ProductIAPCurrencyPremium. The keys fall into naming
    /// groups: plain variants One to Eight; Discount Three to Eight; StarterPack One to Six, each
    /// with price letters A to D; PackTierZero with prices Zero to Five, each with letters A to I;
    /// and PackTier One to Six, each with letters A to I. The texts copy the names, so
    /// PackTierZeroPriceThreeE yields "PackTierZeroPriceThreeE". A combination outside these
    /// groups, such as StarterPackOnePriceE, is not a key here.
    /// </summary>
    public static readonly Dictionary<ProductIAPCurrencyPremium.Variant, string> PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT = new Dictionary<ProductIAPCurrencyPremium.Variant, string>() {

        { ProductIAPCurrencyPremium.Variant.Invalid, "Invalid" },
        { ProductIAPCurrencyPremium.Variant.One, "One" },
        { ProductIAPCurrencyPremium.Variant.Two, "Two" },
        { ProductIAPCurrencyPremium.Variant.Three, "Three" },
        { ProductIAPCurrencyPremium.Variant.Four, "Four" },
        { ProductIAPCurrencyPremium.Variant.Five, "Five" },
        { ProductIAPCurrencyPremium.Variant.Six, "Six" },
        { ProductIAPCurrencyPremium.Variant.Seven, "Seven" },
        { ProductIAPCurrencyPremium.Variant.Eight, "Eight" },
        { ProductIAPCurrencyPremium.Variant.DiscountThree, "DiscountThree" },
        { ProductIAPCurrencyPremium.Variant.DiscountFour, "DiscountFour" },
        { ProductIAPCurrencyPremium.Variant.DiscountFive, "DiscountFive" },
        { ProductIAPCurrencyPremium.Variant.DiscountSix, "DiscountSix" },
        { ProductIAPCurrencyPremium.Variant.DiscountSeven, "DiscountSeven" },
        { ProductIAPCurrencyPremium.Variant.DiscountEight, "DiscountEight" },
        { ProductIAPCurrencyPremium.Variant.StarterPackOnePriceA, "StarterPackOnePriceA" },
        { ProductIAPCurrencyPremium.Variant.StarterPackOnePriceB, "StarterPackOnePriceB" },
        { ProductIAPCurrencyPremium.Variant.StarterPackOnePriceC, "StarterPackOnePriceC" },
        { ProductIAPCurrencyPremium.Variant.StarterPackOnePriceD, "StarterPackOnePriceD" },
        { ProductIAPCurrencyPremium.Variant.StarterPackTwoPriceA, "StarterPackTwoPriceA" },
        { ProductIAPCurrencyPremium.Variant.StarterPackTwoPriceB, "StarterPackTwoPriceB" },
        { ProductIAPCurrencyPremium.Variant.StarterPackTwoPriceC, "StarterPackTwoPriceC" },
        { ProductIAPCurrencyPremium.Variant.StarterPackTwoPriceD, "StarterPackTwoPriceD" },
        { ProductIAPCurrencyPremium.Variant.StarterPackThreePriceA, "StarterPackThreePriceA" },
        { ProductIAPCurrencyPremium.Variant.StarterPackThreePriceB, "StarterPackThreePriceB" },
        { ProductIAPCurrencyPremium.Variant.StarterPackThreePriceC, "StarterPackThreePriceC" },
        { ProductIAPCurrencyPremium.Variant.StarterPackThreePriceD, "StarterPackThreePriceD" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFourPriceA, "StarterPackFourPriceA" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFourPriceB, "StarterPackFourPriceB" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFourPriceC, "StarterPackFourPriceC" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFourPriceD, "StarterPackFourPriceD" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFivePriceA, "StarterPackFivePriceA" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFivePriceB, "StarterPackFivePriceB" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFivePriceC, "StarterPackFivePriceC" },
        { ProductIAPCurrencyPremium.Variant.StarterPackFivePriceD, "StarterPackFivePriceD" },
        { ProductIAPCurrencyPremium.Variant.StarterPackSixPriceA, "StarterPackSixPriceA" },
        { ProductIAPCurrencyPremium.Variant.StarterPackSixPriceB, "StarterPackSixPriceB" },
        { ProductIAPCurrencyPremium.Variant.StarterPackSixPriceC, "StarterPackSixPriceC" },
        { ProductIAPCurrencyPremium.Variant.StarterPackSixPriceD, "StarterPackSixPriceD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroA, "PackTierZeroPriceZeroA" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroB, "PackTierZeroPriceZeroB" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroC, "PackTierZeroPriceZeroC" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroD, "PackTierZeroPriceZeroD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroE, "PackTierZeroPriceZeroE" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroF, "PackTierZeroPriceZeroF" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroG, "PackTierZeroPriceZeroG" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroH, "PackTierZeroPriceZeroH" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceZeroI, "PackTierZeroPriceZeroI" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneA, "PackTierZeroPriceOneA" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneB, "PackTierZeroPriceOneB" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneC, "PackTierZeroPriceOneC" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneD, "PackTierZeroPriceOneD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneE, "PackTierZeroPriceOneE" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneF, "PackTierZeroPriceOneF" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneG, "PackTierZeroPriceOneG" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneH, "PackTierZeroPriceOneH" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceOneI, "PackTierZeroPriceOneI" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoA, "PackTierZeroPriceTwoA" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoB, "PackTierZeroPriceTwoB" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoC, "PackTierZeroPriceTwoC" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoD, "PackTierZeroPriceTwoD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoE, "PackTierZeroPriceTwoE" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoF, "PackTierZeroPriceTwoF" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoG, "PackTierZeroPriceTwoG" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoH, "PackTierZeroPriceTwoH" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceTwoI, "PackTierZeroPriceTwoI" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeA, "PackTierZeroPriceThreeA" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeB, "PackTierZeroPriceThreeB" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeC, "PackTierZeroPriceThreeC" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeD, "PackTierZeroPriceThreeD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeE, "PackTierZeroPriceThreeE" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeF, "PackTierZeroPriceThreeF" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeG, "PackTierZeroPriceThreeG" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeH, "PackTierZeroPriceThreeH" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceThreeI, "PackTierZeroPriceThreeI" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourA, "PackTierZeroPriceFourA" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourB, "PackTierZeroPriceFourB" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourC, "PackTierZeroPriceFourC" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourD, "PackTierZeroPriceFourD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourE, "PackTierZeroPriceFourE" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourF, "PackTierZeroPriceFourF" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourG, "PackTierZeroPriceFourG" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourH, "PackTierZeroPriceFourH" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFourI, "PackTierZeroPriceFourI" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveA, "PackTierZeroPriceFiveA" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveB, "PackTierZeroPriceFiveB" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveC, "PackTierZeroPriceFiveC" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveD, "PackTierZeroPriceFiveD" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveE, "PackTierZeroPriceFiveE" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveF, "PackTierZeroPriceFiveF" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveG, "PackTierZeroPriceFiveG" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveH, "PackTierZeroPriceFiveH" },
        { ProductIAPCurrencyPremium.Variant.PackTierZeroPriceFiveI, "PackTierZeroPriceFiveI" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneA, "PackTierOneA" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneB, "PackTierOneB" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneC, "PackTierOneC" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneD, "PackTierOneD" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneE, "PackTierOneE" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneF, "PackTierOneF" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneG, "PackTierOneG" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneH, "PackTierOneH" },
        { ProductIAPCurrencyPremium.Variant.PackTierOneI, "PackTierOneI" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoA, "PackTierTwoA" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoB, "PackTierTwoB" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoC, "PackTierTwoC" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoD, "PackTierTwoD" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoE, "PackTierTwoE" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoF, "PackTierTwoF" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoG, "PackTierTwoG" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoH, "PackTierTwoH" },
        { ProductIAPCurrencyPremium.Variant.PackTierTwoI, "PackTierTwoI" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeA, "PackTierThreeA" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeB, "PackTierThreeB" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeC, "PackTierThreeC" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeD, "PackTierThreeD" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeE, "PackTierThreeE" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeF, "PackTierThreeF" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeG, "PackTierThreeG" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeH, "PackTierThreeH" },
        { ProductIAPCurrencyPremium.Variant.PackTierThreeI, "PackTierThreeI" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourA, "PackTierFourA" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourB, "PackTierFourB" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourC, "PackTierFourC" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourD, "PackTierFourD" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourE, "PackTierFourE" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourF, "PackTierFourF" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourG, "PackTierFourG" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourH, "PackTierFourH" },
        { ProductIAPCurrencyPremium.Variant.PackTierFourI, "PackTierFourI" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveA, "PackTierFiveA" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveB, "PackTierFiveB" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveC, "PackTierFiveC" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveD, "PackTierFiveD" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveE, "PackTierFiveE" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveF, "PackTierFiveF" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveG, "PackTierFiveG" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveH, "PackTierFiveH" },
        { ProductIAPCurrencyPremium.Variant.PackTierFiveI, "PackTierFiveI" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixA, "PackTierSixA" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixB, "PackTierSixB" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixC, "PackTierSixC" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixD, "PackTierSixD" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixE, "PackTierSixE" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixF, "PackTierSixF" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixG, "PackTierSixG" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixH, "PackTierSixH" },
        { ProductIAPCurrencyPremium.Variant.PackTierSixI, "PackTierSixI" },
    };

    /// <summary>
    /// Keyed by ProductShop.Variant, in numbered groups: CurrencySoft One and Two, IncomeMultiplier
    /// One to Eight, CrateKey One to Three, and Advisor One to Six, plus AdvisorCustom,
    /// CurrencyPrestige and MidasTap. For example, ProductShop.Variant.CrateKeyTwo yields
    /// "CrateKeyTwo".
    /// </summary>
    public static readonly Dictionary<ProductShop.Variant, string> PRODUCT_SHOP_VARIANT = new Dictionary<ProductShop.Variant, string>() {

        { ProductShop.Variant.Invalid, "Invalid" },
        { ProductShop.Variant.CurrencyPrestige, "CurrencyPrestige" },
        { ProductShop.Variant.MidasTap, "MidasTap" },
        { ProductShop.Variant.CurrencySoftOne, "CurrencySoftOne" },
        { ProductShop.Variant.CurrencySoftTwo, "CurrencySoftTwo" },
        { ProductShop.Variant.IncomeMultiplierOne, "IncomeMultiplierOne" },
        { ProductShop.Variant.IncomeMultiplierTwo, "IncomeMultiplierTwo" },
        { ProductShop.Variant.IncomeMultiplierThree, "IncomeMultiplierThree" },
        { ProductShop.Variant.IncomeMultiplierFour, "IncomeMultiplierFour" },
        { ProductShop.Variant.IncomeMultiplierFive, "IncomeMultiplierFive" },
        { ProductShop.Variant.IncomeMultiplierSix, "IncomeMultiplierSix" },
        { ProductShop.Variant.IncomeMultiplierSeven, "IncomeMultiplierSeven" },
        { ProductShop.Variant.IncomeMultiplierEight, "IncomeMultiplierEight" },
        { ProductShop.Variant.CrateKeyOne, "CrateKeyOne" },
        { ProductShop.Variant.CrateKeyTwo, "CrateKeyTwo" },
        { ProductShop.Variant.CrateKeyThree, "CrateKeyThree" },
        { ProductShop.Variant.AdvisorOne, "AdvisorOne" },
        { ProductShop.Variant.AdvisorTwo, "AdvisorTwo" },
        { ProductShop.Variant.AdvisorThree, "AdvisorThree" },
        { ProductShop.Variant.AdvisorFour, "AdvisorFour" },
        { ProductShop.Variant.AdvisorFive, "AdvisorFive" },
        { ProductShop.Variant.AdvisorSix, "AdvisorSix" },
        { ProductShop.Variant.AdvisorCustom, "AdvisorCustom" }
    };

    /// <summary>
    /// The field name leaves out the word Variant, but the keys are
    /// ProductStandardPlayerResource.Variant values. They are Invalid, GoldEmpireSoft,
    /// GoldEmpirePremiumOne and GoldEmpirePremiumTwo, each mapped to its own name.
    /// </summary>
    public static readonly Dictionary<ProductStandardPlayerResource.Variant, string> PRODUCT_STANDARD_PLAYER_RESOURCE = new Dictionary<ProductStandardPlayerResource.Variant, string>() {

        { ProductStandardPlayerResource.Variant.Invalid, "Invalid" },
        { ProductStandardPlayerResource.Variant.GoldEmpireSoft, "GoldEmpireSoft" },
        { ProductStandardPlayerResource.Variant.GoldEmpirePremiumOne, "GoldEmpirePremiumOne" },
        { ProductStandardPlayerResource.Variant.GoldEmpirePremiumTwo, "GoldEmpirePremiumTwo" }
    };

    /// <summary>
    /// ProductSource.CrateKey yields "CrateKey". That is the same text that PLAYER_RESOURCE_TYPE,
    /// PLAYER_RESOURCE_SOURCE and REWARD_SOURCE use for their own CrateKey keys, so the string by
    /// itself does not show which enum it came from.
    /// </summary>
    public static readonly Dictionary<ProductSource, string> PRODUCT_SOURCE = new Dictionary<ProductSource, string>() {

        { ProductSource.Invalid, "Invalid" },
        { ProductSource.IAP, "IAP" },
        { ProductSource.Interstitial, "Interstitial" },
        { ProductSource.Gacha, "Gacha" },
        { ProductSource.Shop, "Shop" },
        { ProductSource.Pack, "Pack" },
        { ProductSource.CrateKey, "CrateKey" },
        { ProductSource.GoldEmpire, "GoldEmpire" }
    };

    /// <summary>
    /// Besides Invalid, the keys are Advisor, Shop and Misc; ProductSpendingType.Misc yields
    /// "Misc". "Advisor" and "Shop" also appear as texts in other tables, such as COUPON_SOURCE and
    /// ADVISOR_SOURCE.
    /// </summary>
    public static readonly Dictionary<ProductSpendingType, string> PRODUCT_SPENDING_TYPE = new Dictionary<ProductSpendingType, string>() {

        { ProductSpendingType.Invalid, "Invalid," },
        { ProductSpendingType.Advisor, "Advisor" },
        { ProductSpendingType.Shop, "Shop" },
        { ProductSpendingType.Misc, "Misc" }
    };

    /// <summary>
    /// Starts at Zero with no Invalid key, and after Six adds VanillaA, VanillaB and VanillaC. The
    /// number words Zero to Six match the tier words in the PackTier variant names of
    /// PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT only by spelling, since nothing here connects the two
    /// tables.
    /// </summary>
    public static readonly Dictionary<ProductTier, string> PRODUCT_TIER = new Dictionary<ProductTier, string>() {

        { ProductTier.Zero, "Zero" },
        { ProductTier.One, "One" },
        { ProductTier.Two, "Two" },
        { ProductTier.Three, "Three" },
        { ProductTier.Four, "Four" },
        { ProductTier.Five, "Five" },
        { ProductTier.Six, "Six" },
        { ProductTier.VanillaA, "VanillaA" },
        { ProductTier.VanillaB, "VanillaB" },
        { ProductTier.VanillaC, "VanillaC" }
    };

    /// <summary>
    /// Besides Invalid, there are four Churn keys, two CurrencyPremium keys, three Event keys and
    /// VersionUpdate. The texts copy the names with their capitals intact, so
    /// PushNotificationType.EventCTA yields "EventCTA". These keys belong to a different enum from
    /// NOTIFICATION_TYPE and share none of its texts apart from "Invalid".
    /// </summary>
    public static readonly Dictionary<PushNotificationType, string> PUSH_NOTIFICATION_TYPE = new Dictionary<PushNotificationType, string>() {

        { PushNotificationType.Invalid, "Invalid" },
        { PushNotificationType.ChurnIncentivized, "ChurnIncentivized" },
        { PushNotificationType.ChurnSale, "ChurnSale" },
        { PushNotificationType.ChurnSocial, "ChurnSocial" },
        { PushNotificationType.ChurnStandard, "ChurnStandard" },
        { PushNotificationType.CurrencyPremiumRefund, "CurrencyPremiumRefund" },
        { PushNotificationType.CurrencyPremiumSale, "CurrencyPremiumSale" },
        { PushNotificationType.EventCTA, "EventCTA" },
        { PushNotificationType.EventStart, "EventStart" },
        { PushNotificationType.EventWarning, "EventWarning" },
        { PushNotificationType.VersionUpdate, "VersionUpdate" }
    };

    /// <summary>
    /// The lettered quests come in A, B and C triples for prestige currency, tap income and perks;
    /// for example, QuestType.BuyPerksB yields "BuyPerksB". "UpgradeFranchise" here is the same
    /// text that PlayerResourceSource.UpgradeFranchise has, even though the two are keys of
    /// different enums.
    /// </summary>
    public static readonly Dictionary<QuestType, string> QUEST_TYPE = new Dictionary<QuestType, string>() {

        { QuestType.Invalid, "Invalid" },
        { QuestType.AcceptLuckyEvents, "AcceptLuckyEvents" },
        { QuestType.AcceptLuckyEventsMaturationIncome, "AcceptLuckyEventsMaturationIncome" },
        { QuestType.AcceptLuckyEventsTapCrit, "AcceptLuckyEventsTapCrit" },
        { QuestType.AcquireAdvisors, "AcquireAdvisors" },
        { QuestType.BuyHouses, "BuyHouses" },
        { QuestType.CriticalTaps, "CriticalTaps" },
        { QuestType.PremiumTaps, "PremiumTaps" },
        { QuestType.SendGifts, "SendGifts" },
        { QuestType.TapHouse, "TapHouse" },
        { QuestType.UpgradeFranchise, "UpgradeFranchise" },
        { QuestType.AcquireCrateKeys, "AcquireCrateKeys" },
        { QuestType.SpendCurrencyPremium, "SpendCurrencyPremium" },
        { QuestType.InviteFriends, "InviteFriends" },
        { QuestType.AcquireCurrencyPrestigeA, "AcquireCurrencyPrestigeA" },
        { QuestType.AcquireCurrencyPrestigeB, "AcquireCurrencyPrestigeB" },
        { QuestType.AcquireCurrencyPrestigeC, "AcquireCurrencyPrestigeC" },
        { QuestType.AcquireTapIncomeA, "AcquireTapIncomeA" },
        { QuestType.AcquireTapIncomeB, "AcquireTapIncomeB" },
        { QuestType.AcquireTapIncomeC, "AcquireTapIncomeC" },
        { QuestType.BuyPerksA, "BuyPerksA" },
        { QuestType.BuyPerksB, "BuyPerksB" },
        { QuestType.BuyPerksC, "BuyPerksC" }
    };

    /// <summary>
    /// Keyed by RewardSouce. Each of the seven sources besides Invalid yields its own name, and
    /// every one of those seven texts is also a value in PLAYER_RESOURCE_SOURCE. A reward source's
    /// text therefore cannot be told apart from the matching resource source's text.
    /// </summary>
    public static readonly Dictionary<RewardSouce, string> REWARD_SOURCE = new Dictionary<RewardSouce, string>() {

        { RewardSouce.Invalid, "Invalid" },
        { RewardSouce.AdVideo, "AdVideo" },
        { RewardSouce.CrateKey, "CrateKey" },
        { RewardSouce.DailyGift, "DailyGift" },
        { RewardSouce.Facebook, "Facebook" },
        { RewardSouce.Festival, "Festival" },
        { RewardSouce.Quest, "Quest" },
        { RewardSouce.Tournament, "Tournament" }
    };

    /// <summary>
    /// Keyed by StatisticType. The Acquired, Spent and Max sets each cover the same four resources:
    /// CurrencyPremium, CurrencyPrestige, CurrencySoft and IncomeMultiplier. Current covers those
    /// four plus CurrentIncomeSoft and CurrentHighestLevelFranchise. For example,
    /// StatisticType.MaxCurrencySoft yields "MaxCurrencySoft". The PurchasedHouse keys run from A
    /// to I.
    /// </summary>
    public static readonly Dictionary<StatisticType, string> STATISTICS_TYPE = new Dictionary<StatisticType, string>() {

        { StatisticType.Invalid, "Invalid" },
        { StatisticType.Taps, "Taps" },
        { StatisticType.TapCritical, "TapCritical" },
        { StatisticType.TapCurrencySoft, "TapCurrencySoft" },
        { StatisticType.TapCurrencyGoldEmpire, "TapCurrencyGoldEmpire" },
        { StatisticType.TapCrateKey, "TapCrateKey" },
        { StatisticType.CollectedLuckyEvents, "CollectedLuckyEvents" },
        { StatisticType.UnlockedAdvisors, "UnlockedAdvisors" },
        { StatisticType.SwappedAdvisors, "SwappedAdvisors" },
        { StatisticType.BuildingAdvisors, "BuildingAdvisors" },
        { StatisticType.PurchasedHouses, "PurchasedHouses" },
        { StatisticType.PurchasedFranchises, "PurchasedFranchises" },
        { StatisticType.UpgradedHouses, "UpgradedHouses" },
        { StatisticType.UpgradedFranchises, "UpgradedFranchises" },
        { StatisticType.CurrentHighestLevelFranchise, "CurrentHighestLevelFranchise" },
        { StatisticType.UpgradedFood, "UpgradedFood" },
        { StatisticType.UpgradedShopping, "UpgradedShopping" },
        { StatisticType.UpgradedEntertainment, "UpgradedEntertainment" },
        { StatisticType.UpgradedIndustrial, "UpgradedIndustrial" },
        { StatisticType.UpgradedPublic, "UpgradedPublic" },
        { StatisticType.UpgradedCommerce, "UpgradedCommerce" },
        { StatisticType.PurchasedHouseA, "PurchasedHouseA" },
        { StatisticType.PurchasedHouseB, "PurchasedHouseB" },
        { StatisticType.PurchasedHouseC, "PurchasedHouseC" },
        { StatisticType.PurchasedHouseD, "PurchasedHouseD" },
        { StatisticType.PurchasedHouseE, "PurchasedHouseE" },
        { StatisticType.PurchasedHouseF, "PurchasedHouseF" },
        { StatisticType.PurchasedHouseG, "PurchasedHouseG" },
        { StatisticType.PurchasedHouseH, "PurchasedHouseH" },
        { StatisticType.PurchasedHouseI, "PurchasedHouseI" },
        { StatisticType.AcquiredCurrencyPremium, "AcquiredCurrencyPremium" },
        { StatisticType.AcquiredCurrencyPrestige, "AcquiredCurrencyPrestige" },
        { StatisticType.AcquiredCurrencySoft, "AcquiredCurrencySoft" },
        { StatisticType.AcquiredIncomeMultiplier, "AcquiredIncomeMultiplier" },
        { StatisticType.SpentCurrencyPremium, "SpentCurrencyPremium" },
        { StatisticType.SpentCurrencyPrestige, "SpentCurrencyPrestige" },
        { StatisticType.SpentCurrencySoft, "SpentCurrencySoft" },
        { StatisticType.SpentIncomeMultiplier, "SpentIncomeMultiplier" },
        { StatisticType.CurrentCurrencyPremium, "CurrentCurrencyPremium" },
        { StatisticType.CurrentCurrencyPrestige, "CurrentCurrencyPrestige" },
        { StatisticType.CurrentCurrencySoft, "CurrentCurrencySoft" },
        { StatisticType.CurrentIncomeMultiplier, "CurrentIncomeMultiplier" },
        { StatisticType.CurrentIncomeSoft, "CurrentIncomeSoft" },
        { StatisticType.MaxCurrencyPremium, "MaxCurrencyPremium" },
        { StatisticType.MaxCurrencyPrestige, "MaxCurrencyPrestige" },
        { StatisticType.MaxCurrencySoft, "MaxCurrencySoft" },
        { StatisticType.MaxIncomeMultiplier, "MaxIncomeMultiplier" },
        { StatisticType.GildedFranchise, "GildedFranchise" },
        { StatisticType.GildedTierGold, "GildedTierGold" },
        { StatisticType.GildedTierPlatinum, "GildedTierPlatinum" },
        { StatisticType.NumVideosCompleted, "NumVideosCompleted" },
        { StatisticType.SecondsInGame, "SecondsInGame" },
        { StatisticType.SecondsSinceInstall, "SecondsSinceInstall" },
        { StatisticType.NumQuestsComplete, "NumQuestsComplete" },
        { StatisticType.NumRewardCrates, "NumRewardCrates" },
        { StatisticType.NumRewardsCratesGold, "NumRewardsCratesGold" }
    };

    /// <summary>
    /// Holds SubTier.One to SubTier.Ten plus Invalid, and the text is the number word, so
    /// SubTier.Seven yields "Seven". Words such as "One" and "Two" also appear as texts in
    /// PRICE_TIER and PRODUCT_TIER for their own keys.
    /// </summary>
    public static readonly Dictionary<SubTier, string> SUB_TIER = new Dictionary<SubTier, string>() {

        { SubTier.Invalid, "Invalid" },
        { SubTier.One, "One" },
        { SubTier.Two, "Two" },
        { SubTier.Three, "Three" },
        { SubTier.Four, "Four" },
        { SubTier.Five, "Five" },
        { SubTier.Six, "Six" },
        { SubTier.Seven, "Seven" },
        { SubTier.Eight, "Eight" },
        { SubTier.Nine, "Nine" },
        { SubTier.Ten, "Ten" }
    };

    /// <summary>
    /// Invalid and None are separate keys with separate texts, alongside Bronze, Silver, Gold,
    /// Platinum and Global. TierType.None yields "None" and TierType.Invalid yields "Invalid", so
    /// code that treats both as "no tier" must check for both texts.
    /// </summary>
    public static readonly Dictionary<TierType, string> TIER_TYPE = new Dictionary<TierType, string>() {

        { TierType.Invalid, "Invalid" },
        { TierType.Bronze, "Bronze" },
        { TierType.Silver, "Silver" },
        { TierType.Gold, "Gold" },
        { TierType.Platinum, "Platinum" },
        { TierType.Global,"Global" },
        { TierType.None, "None" }
    };

    /// <summary>
    /// Keyed by the Side enum nested in Toaster. Left, Right and Bottom are listed besides Invalid,
    /// and any other Side value throws on indexing.
    /// </summary>
    public static readonly Dictionary<Toaster.Side, string> TOAST_SIDE = new Dictionary<Toaster.Side, string>() {

        { Toaster.Side.Invalid, "Invalid" },
        { Toaster.Side.Left, "Left" },
        { Toaster.Side.Right, "Right" },
        { Toaster.Side.Bottom, "Bottom" }
    };

    /// <summary>
    /// Besides Invalid, there are seven redirect sources, each mapped to its own name. "Festival",
    /// "LuckyEvent", "NotEnoughCurrency" and "VIP" are also texts in PLAYER_RESOURCE_SOURCE, so a
    /// string shared by the two tables does not by itself show which enum produced it.
    /// </summary>
    public static readonly Dictionary<WebRedirectSource, string> WEB_REDIRECT_SOURCE = new Dictionary<WebRedirectSource, string>() {

        { WebRedirectSource.Invalid, "Invalid" },
        { WebRedirectSource.Festival, "Festival" },
        { WebRedirectSource.FreeCurrencyPremium, "FreeCurrencyPremium" },
        { WebRedirectSource.LuckyEvent, "LuckyEvent" },
        { WebRedirectSource.NotEnoughCurrency, "NotEnoughCurrency" },
        { WebRedirectSource.OfflineIncome, "OfflineIncome" },
        { WebRedirectSource.RewardCrate, "RewardCrate" },
        { WebRedirectSource.VIP, "VIP" }
    };
}
