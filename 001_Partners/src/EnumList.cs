/// <summary>
/// Holds one fixed, ordered array of members for each of several enums used across the game, so
/// callers can loop over the members in a set order. LuckyEventManager.setup, for example, walks
/// LINEAGE_TYPE from index 1 so that the Invalid entry at index 0 is skipped. The arrays are static
/// readonly, but readonly fixes only the reference: writing to an entry changes it for every
/// reader. New entries belong in the right place, because callers may rely on an entry's position.
/// </summary>
public static class EnumList
{
    /// <summary>
    /// Index 0 is Invalid, so loops that want only real bundle types start at 1.
    /// </summary>
    public static readonly AssetBundleType[] ASSET_BUNDLE_TYPE = new AssetBundleType[]
    {
        AssetBundleType.Invalid,
        AssetBundleType.FestivalEaster,
        AssetBundleType.FestivalSummer,
        AssetBundleType.Tournaments,
    };

    /// <summary>
    /// The order starts with Invalid and then lists the six real categories; callers that index by
    /// position depend on this order.
    /// </summary>
    public static readonly FranchiseCategory[] FRANCHISE_CATEGORY = new FranchiseCategory[]
    {
        FranchiseCategory.Invalid,
        FranchiseCategory.Food,
        FranchiseCategory.Shopping,
        FranchiseCategory.Entertainment,
        FranchiseCategory.Industrial,
        FranchiseCategory.Public,
        FranchiseCategory.Commerce
    };

    /// <summary>
    /// Starts with None rather than Invalid. Any loop that skips a leading placeholder must still
    /// start at 1 here.
    /// </summary>
    public static readonly InterstitialPlacement[] INTERSTITIAL_PLACEMENT = new InterstitialPlacement[]
    {
		InterstitialPlacement.None,
		InterstitialPlacement.AdvisorSwap,
		InterstitialPlacement.BuyHouse,
		InterstitialPlacement.Debug,
		InterstitialPlacement.GameStart,
		InterstitialPlacement.GameQuit,
		InterstitialPlacement.Idle,
		InterstitialPlacement.LuckyEventAdDeclined,
		InterstitialPlacement.LuckyEventLumpSum,
		InterstitialPlacement.LuckyEventTimer,
		InterstitialPlacement.PopupAdvisorGachaDismiss,
		InterstitialPlacement.PopupConfirmationPremiumDismiss,
		InterstitialPlacement.PopupNotEnoughCurrencyDismiss,
		InterstitialPlacement.ScreenPrestigeDismiss,
		InterstitialPlacement.PopupProfitBoostDismiss,
		InterstitialPlacement.PopupRebuildDismiss,
		InterstitialPlacement.ScreenAchievementsShow,
		InterstitialPlacement.ScreenAdvisorSelectionDismiss,
		InterstitialPlacement.ScreenMenuDismiss,
		InterstitialPlacement.ScreenSettingsDismiss,
		InterstitialPlacement.ScreenShopDismiss,
		InterstitialPlacement.ScreenStatsShow,
		InterstitialPlacement.ToastHouse,
        InterstitialPlacement.ToastLuckyEvent,
    };

    /// <summary>
    /// Invalid comes first, followed by the kingdoms in the order written here. Appending a kingdom
    /// keeps the existing indices; inserting one in the middle shifts every later index.
    /// </summary>
    public static readonly KingdomType[] KINGDOM_TYPE = new KingdomType[]
    {
        KingdomType.Invalid,
        KingdomType.DustValley,
        KingdomType.MotoCity,
        KingdomType.CapitalistHill,
        KingdomType.MoneyWood,
        KingdomType.Tapan,
        KingdomType.TycoonIsland,
        KingdomType.SkyForceOne,
        KingdomType.Moonwaukee,
        KingdomType.Marstropolis,
        KingdomType.PortEuropa,
        KingdomType.SpaceVegas,
        KingdomType.HomeworldZeta,
        KingdomType.RioDeBonobo,
        KingdomType.Bananarock,
        KingdomType.Apelantis,
        KingdomType.Bananalot,
        KingdomType.Gorillondon,
        KingdomType.Chimpopolis,
        KingdomType.RocketToSpace,
        KingdomType.PortalToJungle,
        KingdomType.ComingSoon,
    };

    /// <summary>
    /// Only three real lineages follow Invalid. LuckyEventManager builds one bonus coefficient for
    /// each entry from index 1 on, so a lineage added here gets a coefficient with no other change.
    /// </summary>
    public static readonly LineageType[] LINEAGE_TYPE = new LineageType[]
    {
        LineageType.Invalid,
        LineageType.Earth,
        LineageType.Space,
        LineageType.Jungle,
    };

    /// <summary>
    /// The perk types sit after Invalid in a fixed order. LuckyEventPotency is among them and feeds
    /// the lucky event bonus coefficient.
    /// </summary>
    public static readonly PerkType[] PERK_TYPE = new PerkType[]
    {
        PerkType.Invalid,
        PerkType.Income,
        PerkType.Maturation,
        PerkType.UpgradeCost,
        PerkType.TapIncome,
        PerkType.TapCritPotency,
        PerkType.TapCritFrequency,
        PerkType.TapPremiumFrequency,
        PerkType.LuckyEventPotency,
        PerkType.PrestigePotency,
        PerkType.MilestoneCost,
        PerkType.CurrencyPrestigePotency,
        PerkType.AdvisorPassiveBonus,
        PerkType.GoldEmpireMilestoneCost,
        PerkType.GoldEmpireProductPrice,
        PerkType.PerkCost,
        PerkType.PerkRequirement,
        PerkType.TapCrateKeyFrequency,
        PerkType.TapGoldEmpireFrequency,
        PerkType.TapFestivalFrequency,
        PerkType.RewardCrateCurrencyFestival,
        PerkType.RewardCrateCurrencyGoldEmpire,
        PerkType.RewardCrateProductPrice,
        PerkType.GachaProductPrice,
    };

    /// <summary>
    /// Invalid comes first, followed by currencies, income multipliers, tokens, the crate key and
    /// the VIP entries.
    /// </summary>
    public static readonly PlayerResourceType[] PLAYER_RESOURCE_TYPE = new PlayerResourceType[]
    {
        PlayerResourceType.Invalid,
        PlayerResourceType.CurrencyFestivalEaster,
        PlayerResourceType.CurrencyFestivalSummer,
        PlayerResourceType.CurrencyGoldEmpire,
        PlayerResourceType.CurrencyPremium,
        PlayerResourceType.CurrencyPrestigeA,
        PlayerResourceType.CurrencyPrestigeB,
        PlayerResourceType.CurrencyPrestigeC,
        PlayerResourceType.CurrencySoftA,
        PlayerResourceType.CurrencySoftB,
        PlayerResourceType.CurrencySoftC,
        PlayerResourceType.IncomeMultiplierA,
        PlayerResourceType.IncomeMultiplierB,
        PlayerResourceType.IncomeMultiplierC,
        PlayerResourceType.TokenGachaBronze,
        PlayerResourceType.TokenGachaSilver,
        PlayerResourceType.TokenGachaGold,
        PlayerResourceType.TokenPrestige,
        PlayerResourceType.TokenProfitBoost,
        PlayerResourceType.TokenQuest,
        PlayerResourceType.CrateKey,
        PlayerResourceType.VIP,
        PlayerResourceType.VIPTime,
    };

    /// <summary>
    /// Has no Invalid or None entry, so index 0 is already a real tier (One). Loops here should
    /// start at 0.
    /// </summary>
    public static readonly PriceTier[] PRICE_TIER = new PriceTier[]
    {
        PriceTier.One,
        PriceTier.Two,
        PriceTier.Five,
        PriceTier.Ten,
        PriceTier.Twenty,
        PriceTier.TwentyFive,
        PriceTier.Fifty,
        PriceTier.Hundred,
    };

    /// <summary>
    /// Invalid comes first, followed by the three real spending categories.
    /// </summary>
    public static readonly ProductSpendingType[] PRODUCT_SPENDING_TYPE = new ProductSpendingType[]
    {
        ProductSpendingType.Invalid,
        ProductSpendingType.Advisor,
        ProductSpendingType.Shop,
        ProductSpendingType.Misc
    };
}
