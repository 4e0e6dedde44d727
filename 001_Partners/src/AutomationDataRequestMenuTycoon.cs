/*
 * Builds an automation debug menu that gathers a snapshot of game state into nested string-keyed
 * dictionaries, writes it as JSON and reports where the file went. Start registers four poll
 * entries; the two overridden menu callbacks answer the base class with a small status map or a
 * path. on_resources_menu passes one shared dictionary through every add_* helper in a fixed
 * order, and each helper puts its own top-level keys into it. Some helpers attach short-lived
 * components to this GameObject, call their non-public members through AutomationHelper, read the
 * result and destroy them again. The component removes itself in Awake unless the Automation
 * singleton is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TapjoyUnity;
using UnityEngine;

public class AutomationDataRequestMenuTycoon : AutomationDataRequestMenu
{
    /// <summary>
    /// Menu keys for the four poll entries registered in Start; each is paired with the
    /// AutomationDumpManager handler of the same kind.
    /// </summary>
    private const string KEY_POLL_HUD = "PollHUD";
    private const string KEY_POLL_POPUPS = "PollPopups";
    private const string KEY_POLL_SCREENS = "PollScreens";
    private const string KEY_POLL_TOASTS = "PollToasts";
    /// <summary>
    /// Key of the single entry in the map returned by on_resources_menu; its value is the written
    /// file path, or an empty string when the export failed.
    /// </summary>
    private const string KEY_OUTPUT_LOC = "ResourcesOutputLocation";
    /// <summary>
    /// Fixed file name, so each resources request overwrites the previous dump in the QA toolkit
    /// folder rather than adding a new file.
    /// </summary>
    private const string RESOURCE_OUTPUT_FILE_NAME = "Resources.txt";
    
    /// <summary>
    /// Unity calls Awake before Start, so a disabled Automation singleton removes this component
    /// before any menu items are added.
    /// </summary>
    private void Awake()
    {
        if (!Singleton<Automation>.Instance.IsEnabled)
        {
            UnityEngine.Object.Destroy(this);
        }
    }
    
    /// <summary>
    /// base.Start runs first so the base menu is set up before the poll items are added to it.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        
        // poll
        base.add_menu_item(KEY_POLL_HUD, AutomationDumpManager.poll_hud);
        base.add_menu_item(KEY_POLL_POPUPS, AutomationDumpManager.poll_popups);
        base.add_menu_item(KEY_POLL_SCREENS, AutomationDumpManager.poll_screens);
        base.add_menu_item(KEY_POLL_TOASTS, AutomationDumpManager.poll_toasts);
    }
    
    // on status
    protected override Dictionary<string, object> on_general_status_menu()
    {
        Dictionary<string, object> settings_data = new Dictionary<string, object>(){
            {"NotificationsEnabled", NotificationsManager.Instance.NotificationsEnabled},
        };
        Dictionary<string, object> result = new Dictionary<string, object>(){
            {"Settings", settings_data},
            {"TapjoyConnectivity", TapjoyUnity.Tapjoy.IsConnected},
            {"GoogleConnected", GCGooglePlayGamesManager.Instance.IsLoggedIn},
            {"NetworkConnectivity", NetworkStateManager.isConnected},
        };
        return result;
    }
    
    /// <summary>
    /// The helpers all write into resources_data with IDictionary.Add, which throws on a duplicate
    /// key, so each key has to be unique across all helpers. The output file lists the sections in
    /// this order.
    /// </summary>
    protected override Dictionary<string, object> on_resources_menu()
    {
        Dictionary<string, object> resources_data = new Dictionary<string, object>();
        this.add_general_details(resources_data);
        this.add_lineage_data(resources_data);
        this.add_kingdom_data(resources_data);
        this.add_advisors_data(resources_data);
        this.add_advisors_gacha_data(resources_data);
        this.add_franchise_categories_data(resources_data);
        this.add_vip_data(resources_data);
        this.add_profit_boost_data(resources_data);
        this.add_lucky_event_data(resources_data);
        this.add_franchise_data(resources_data);
        this.add_achievement_data(resources_data);
        this.add_starter_pack_data(resources_data);
        this.add_welcome_back_dialog_data(resources_data);
        this.add_crate_keys_data(resources_data);
        this.add_shop_data(resources_data);
        this.add_gold_empire_data(resources_data);
        this.add_offerwall_data(resources_data);
        this.add_menu_notifications_data(resources_data);
        
        // The caller gets only the file location, not the data; an empty string means the folder
        // could not be created or the file could not be written.
        string loc = this.export_file_simple(RESOURCE_OUTPUT_FILE_NAME, resources_data);
        
        return new Dictionary<string, object>{
            {KEY_OUTPUT_LOC, loc}
        };
    }
    
    /// <summary>
    /// Returns the full path of the written file, or string.Empty if creating the folder or writing
    /// throws. The exception is swallowed, so callers tell success from failure only by an empty
    /// result.
    /// </summary>
    private string export_file_simple(
        string file_name,
        Dictionary<string, object> data_to_write)
    {
        // Despite its name, dir_path is the full file path: the toolkit folder joined with
        // file_name.
        string dir_path = System.IO.Path.Combine(Singleton<QAToolkit>.Instance.QAToolkitPath, file_name);
        // The folder is created only when it is missing; CreateDirectory also builds any missing
        // parent folders.
        if (!Directory.Exists(Singleton<QAToolkit>.Instance.QAToolkitPath))
        {
            try
            {
                System.IO.Directory.CreateDirectory(Singleton<QAToolkit>.Instance.QAToolkitPath);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        try
        {
            // The dictionary is cast to the non-generic IDictionary for
            // MiniJsonExtensions.to_json. File.WriteAllText replaces any existing file of the same
            // name.
            File.WriteAllText(dir_path, MiniJsonExtensions.to_json((System.Collections.IDictionary)data_to_write));
            return dir_path;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Adds top-level session, statistics, login and purchase fields. The values are read live at
    /// call time, so two dumps taken a moment apart can differ.
    /// </summary>
    private void add_general_details(IDictionary<string, object> data)
    {
        data.Add("TapsThisSession", TapManager.NumHouseTapsThisSession);
        data.Add("TotalTaps", Statistics.get_num_taps_house());
        data.Add("TotalCriticalTaps", Statistics.get_num_crit_taps());
        data.Add("TotalPrestiges", Statistics.get_num_prestiges());
        data.Add("TotalBusinessesPurchased", Statistics.get_num_purchases(BuildingType.Franchise));
        data.Add("TotalHousesPurchased", Statistics.get_num_purchases(BuildingType.House));
        data.Add("IsTimeCheater", Main.IsTimeCheater);
        // The current number format is turned into its cached string name through EnumCache, so
        // the JSON holds a name rather than a number.
        data.Add("NumberFormat", EnumCache.NUMBER_FORMAT[UIManager.NumberFormat]);
        data.Add("FacebookIsLoggedIn", GCFacebookManager.Instance.IsLoggedIn);
        data.Add("GoogleIsLoggedIn", GCGooglePlayGamesManager.Instance.IsLoggedIn);
        data.Add("AcquiredPremiumCurrency", Statistics.get_num_acquired(PlayerResourceType.CurrencyPremium));
        data.Add("SpentPremiumCurrency", Statistics.get_num_spent(PlayerResourceType.CurrencyPremium));
        data.Add("CurrentPremiumCurrency", PlayerResourceManager.get_amount(PlayerResourceType.CurrencyPremium));
        data.Add("MaxPremiumCurrency", Statistics.get_max_amount(PlayerResourceType.CurrencyPremium));
        data.Add("PlayerLevel", PlayerManager.Level);
        data.Add("VideosCompleted", Statistics.NumVideosCompleted);
        data.Add("CompletedIAPCount", ProductManager.num_purchases<ProductIAPCurrencyPremium>());
        data.Add("HighestIAPUSD", ProductManager.HighestIAPUSD);
        data.Add("TotalIAPUSD", ProductManager.TotalIAPUSD);
        data.Add("Language", UIManager.Language);
        data.Add("SecondsSinceInstall", Main.SecondsSinceInstall);
        data.Add("InstallVersion", AppInfo.Instance.Version);
    }
    /// <summary>
    /// Index 0 of EnumList.LINEAGE_TYPE is skipped, and each later lineage gets an entry keyed by
    /// its cached name. The indexer assignment means a repeated name would overwrite the earlier
    /// entry instead of throwing.
    /// </summary>
    private void add_lineage_data(IDictionary<string, object> data)
    {
        Dictionary<string, object> lineages_data = new Dictionary<string, object>();
        for (int index = 1; index < EnumList.LINEAGE_TYPE.Length; index++)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[index];
            string lineage_name = EnumCache.LINEAGE_TYPE[lineage_type];
            lineages_data[lineage_name] = this.get_individual_lineage_data(lineage_type);
        }
        data.Add("LineageData", lineages_data);
    }
    /// <summary>
    /// Builds one lineage's block: accessibility flags, soft and prestige currency sub-maps keyed
    /// by the currency's cached name, prestige potency advisors, the post-prestige soft amount and
    /// shop data.
    /// </summary>
    private Dictionary<string, object> get_individual_lineage_data(LineageType lineage_type)
    {
        Dictionary<string, object> result_data = new Dictionary<string, object>();
        result_data["ActiveLineage"] = EnumCache.LINEAGE_TYPE[lineage_type];
        result_data["CurrentIncomeSoft"] = Statistics.get_statistic(
            lineage_type,
            StatisticType.CurrentIncomeSoft);
        
        // The three flags come from different checks: IsAvailable from the lineage itself,
        // IsUnlocked from the kingdom returned by get_transition_to, and IsPurchased from
        // is_lineage_unlocked.
        Dictionary<string, object> lineage_accessibility_data = new Dictionary<string, object>{
            {"IsAvailable", KingdomManager.is_lineage_available(lineage_type)},
            {"IsUnlocked", KingdomManager.is_kingdom_unlocked(KingdomManager.get_transition_to(lineage_type))},
            {"IsPurchased", KingdomManager.is_lineage_unlocked(lineage_type)}
        };
        result_data["Accessibility"] = lineage_accessibility_data;
        
        PlayerResourceType soft_currency_type = KingdomManager.CURRENCY_SOFT[lineage_type];
        Dictionary<string, object> lineage_currency_soft_data = new Dictionary<string, object>{
            {"SoftCurrencyAmount", PlayerResourceManager.get_amount(soft_currency_type)},
            {"SoftCurrencyMax", Statistics.get_max_amount(soft_currency_type)}
        };
        // The sub-map key is the soft currency's cached name, so its JSON key changes with the
        // lineage's currency type.
        result_data[EnumCache.PLAYER_RESOURCE_TYPE[soft_currency_type]] = lineage_currency_soft_data;
        
        result_data["AdvisorIncomePerSecond"] = BuildingManager.IncomePerSecond - BuildingManager.IncomePerSecondNoAdvisors;
        
        List<string> advisors = new List<string>();
        // Only active advisors whose perks include PrestigePotency are named. Null slots are
        // skipped, so the list can be shorter than advisor_count. For example, three active slots
        // with one null and one potency advisor give a single name.
        int advisor_count = AdvisorManager.get_num_active_advisors(lineage_type);
        
        for (int index = 0; index < advisor_count; index++)
        {
            AdvisorBase advisor = AdvisorManager.get_active_advisor(lineage_type, index);
            if (advisor == null || !advisor.has_perk_type(PerkType.PrestigePotency))
            {
                continue;
            }
            advisors.Add(advisor.DisplayName);
        }
        
        PlayerResourceType prestige_currency_type = KingdomManager.CURRENCY_PRESTIGE[lineage_type];
        // PotentialCurrencyPrestige passes true for all four flags, while BasePrestigePotential
        // passes false for the first three and true for the last, so the two values show the same
        // call under different options.
        Dictionary<string, object> lineage_currency_prestige_data = new Dictionary<string, object>{
            {"CurrencyPrestigeAmount", PlayerResourceManager.get_amount(prestige_currency_type)},
            {"PotentialCurrencyPrestige", PlayerManager.get_potential_currency_prestige(lineage_type, true, true, true, true)},
            {"BasePrestigePotential", PlayerManager.get_potential_currency_prestige(lineage_type, false, false, false, true)},
            {"PrestigePotencyAdvisors", advisors},
            {"PrestigeIncomeBonus", PlayerManager.get_prestige_income_bonus(lineage_type)}
        };
        result_data[EnumCache.PLAYER_RESOURCE_TYPE[prestige_currency_type]] = lineage_currency_prestige_data;
        result_data["SoftCurrencyAfterPrestige"] = PlayerManager.calculate_soft_currency_amount_start_after_prestige(lineage_type);
        
        result_data["Shop"] = this.get_lineage_shop_data(lineage_type);
        
        return result_data;
    }
    /// <summary>
    /// Maps each available shop product's display name to its details. Products with the same
    /// DisplayName overwrite each other, because the indexer replaces the value.
    /// </summary>
    private Dictionary<string, object> get_lineage_shop_data(LineageType lineage_type)
    {
        Dictionary<string, object> shop_data = new Dictionary<string, object>();
        List<ProductShop> available_product_list = ProductManager.get_available_products_shop();
        for (int index = 0; index < available_product_list.Count; index++)
        {
            ProductShop product = available_product_list[index];
            Dictionary<string, object> product_data = new Dictionary<string, object>();
            // A product counts as available only if IsAvailable is set and its Amount is above
            // zero. For example, an available product with Amount 0.0 is reported as false.
            product_data["IsAvailable"] = product.IsAvailable && product.Amount > 0.0;
            product_data["PremiumCurrencyCost"] = product.Price.Amount;
            // The branches are tested in order and only the first matching type adds its extra
            // field. A product of none of these types gets just IsAvailable and
            // PremiumCurrencyCost.
            if (product is ProductShopAdvisor)
            {
                ProductShopAdvisor shop_advisor = product as ProductShopAdvisor;
                product_data["AdvisorName"] = shop_advisor.Advisor.DisplayName;
            }
            else if (product is ProductShopCurrencyPrestige)
            {
                // For the prestige currency product, the value is the lineage's potential prestige
                // with all four flags true, the same figure as PotentialCurrencyPrestige in the
                // lineage block.
                product_data["PotentialCurrencyPrestige"] = PlayerManager.get_potential_currency_prestige(lineage_type, true, true, true, true);
            }
            else if (product is ProductShopCurrencySoft)
            {
                ProductShopCurrencySoft shop_advisor = product as ProductShopCurrencySoft;
                product_data["SoftCurrencyAmount"] = shop_advisor.Amount;
            }
            else if (product is ProductShopMidasTap)
            {
                product_data["MidasTierCurrent"] = TapManager.MidasTierCurrent;
            }
            else if (product is ProductShopIncomeMultiplier)
            {
                ProductShopIncomeMultiplier shop_advisor = product as ProductShopIncomeMultiplier;
                // IncomeMultiplierCurrent is the player's current amount of this lineage's income
                // multiplier resource; IncomeMultiplierIncrease is the product's own Amount.
                product_data["IncomeMultiplierCurrent"] = PlayerResourceManager.get_amount(KingdomManager.INCOME_MULTIPLIER[lineage_type]);
                product_data["IncomeMultiplierIncrease"] = shop_advisor.Amount;
            }
            shop_data[product.DisplayName] = product_data;
        }
        return shop_data;
    }
    /// <summary>
    /// Skips index 0 and every ComingSoon entry, and keys the rest by cached kingdom name.
    /// </summary>
    private void add_kingdom_data(IDictionary<string, object> data)
    {
        Dictionary<string, object> kingdoms_data = new Dictionary<string, object>();
        for (int index = 1; index < EnumList.KINGDOM_TYPE.Length; index++)
        {
            KingdomType kingdom_type = EnumList.KINGDOM_TYPE[index];
            if (kingdom_type == KingdomType.ComingSoon)
            {
                continue;
            }
            kingdoms_data[EnumCache.KINGDOM_TYPE[kingdom_type]] = this.get_individual_kingdom_data(kingdom_type);
        }
        data.Add("KingdomData", kingdoms_data);
    }
    /// <summary>
    /// Builds one kingdom's block: name, income, lineage, accessibility, house level and tier, and
    /// gold empire progress summed over all of its franchises.
    /// </summary>
    private Dictionary<string, object> get_individual_kingdom_data(KingdomType kingdom_type)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["DisplayName"] = StringDefinitions.DISPLAY_NAMES_KINGDOM[kingdom_type];
        data["IncomePerSecond"] = KingdomManager.get_income_per_second(kingdom_type);
        
        LineageType lineage_type = KingdomManager.get_lineage_type(kingdom_type);
        data["LineageType"] = EnumCache.LINEAGE_TYPE[lineage_type];
        
        KingdomDefinition kingdom_def = KingdomManager.get_kingdom_definition(kingdom_type);
        // IsAvailable also requires the kingdom definition not to be debug-only. IsUnlocked relies
        // on the enum order: a kingdom counts as unlocked when its value is at or below the
        // lineage's highest unlocked kingdom.
        Dictionary<string, object> accessibility_data = new Dictionary<string, object>{
            {"IsAvailable", KingdomManager.is_lineage_available(lineage_type) && !kingdom_def.IsDebugOnly},
            {"IsUnlocked", kingdom_type <= KingdomManager.get_max_kingdom_unlocked(lineage_type)},
            {"IsPurchased", KingdomManager.is_kingdom_unlocked(kingdom_type)}
        };
        data["Accessibility"] = accessibility_data;
        
        BuildingHouse building_house = BuildingManager.get_house(kingdom_type);
        data["HouseLevel"] = building_house.Level;
        data["HouseVisualTier"] = building_house.VisualTier;
        
        List<BuildingFranchise> franchises = BuildingManager.get_franchises(kingdom_type);
        // The current and maximum gilded levels are summed over every franchise in the kingdom.
        // For example, franchises at 2/5 and 5/5 give 7 and 10.
        int franchise_gilded_level_current = 0;
        int franchise_gilded_level_max = 0;
        for (int index = 0; index < franchises.Count; index++)
        {
            franchise_gilded_level_current += franchises[index].GildedLevel;
            franchise_gilded_level_max += franchises[index].Definition.MaxGildedLevel;
        }
        
        AdvisorBase gold_empire_advisor = GoldEmpireManager.get_advisor(kingdom_type);
        // Without a gold empire advisor for the kingdom, GoldEmpireReward stays null and
        // GoldEmpireClaimed stays false.
        string gold_empire_reward = null;
        bool gold_empire_is_claimed = false;
        if (gold_empire_advisor != null)
        {
            gold_empire_reward = gold_empire_advisor.UniqueID;
            gold_empire_is_claimed = GoldEmpireManager.has_claimed_advisor(kingdom_type);
        }
        
        data["GildedLevel"] = franchise_gilded_level_current;
        data["MaxGildedLevel"] = franchise_gilded_level_max;
        data["GoldEmpireReward"] = gold_empire_reward;
        // Completion compares the sums, so 7 against 10 is false, 10 against 10 is true, and a
        // kingdom with no franchises (0 against 0) reports true.
        data["GoldEmpireCompleted"] = franchise_gilded_level_current >= franchise_gilded_level_max;
        data["GoldEmpireClaimed"] = gold_empire_is_claimed;
        
        return data;
    }
    /// <summary>
    /// Turns each perk into a map of cached enum names plus its value, evaluated at the advisor's
    /// current level. The list keeps the order of the advisor's Perks array.
    /// </summary>
    private List<object> build_advisor_perks_list(AdvisorBase advisor)
    {
        AdvisorPerk[] advisor_perks = advisor.Perks;
        List<object> advisor_perks_list = new List<object>();
        for (int index_perk = 0; index_perk < advisor_perks.Length; index_perk++)
        {
            AdvisorPerk perk = advisor_perks[index_perk];
            Dictionary<string, object> individual_perk = new Dictionary<string, object>
            {
                {"Type", EnumCache.PERK_TYPE[perk.PerkType]},
                {"Kingdom", EnumCache.KINGDOM_TYPE[perk.KingdomType]},
                {"FranchiseCategory", EnumCache.FRANCHISE_CATEGORY[perk.FranchiseCategory]},
                {"Franchise", EnumCache.FRANCHISE_TYPE[perk.FranchiseType]},
                {"Value", perk.get_value(advisor.Level)}
            };
            advisor_perks_list.Add(individual_perk);
        }
        return advisor_perks_list;
    }
    /// <summary>
    /// Lists every advisor in AdvisorManager.Advisors, locked ones included, and adds totals. The
    /// passive bonus total counts unlocked advisors only.
    /// </summary>
    private void add_advisors_data(IDictionary<string, object> data)
    {
        List<AdvisorBase> advisor_list = AdvisorManager.Advisors;
        double base_advisor_bonus = 0.0;
        List<object> advisors = new List<object>();
        for (int index = 0; index < advisor_list.Count; index++)
        {
            AdvisorBase advisor = advisor_list[index];
            // The passive bonus depends only on the advisor's level, so two advisors at the same
            // level report the same PassiveBonus.
            double advisor_bonus = AdvisorManager.get_level_bonus(advisor.Level);
            Dictionary<string, object> data_advisor = new Dictionary<string, object>{
                {"UniqueID", advisor.UniqueID},
                {"DisplayName", advisor.DisplayName},
                {"Rarity", EnumCache.ADVISOR_RARITY[advisor.Rarity]},
                {"IsDebugOnly", advisor.IsDebugOnly},
                {"UnlockType", EnumCache.ADVISOR_UNLOCK_TYPE[advisor.UnlockType]},
                {"Lineage", EnumCache.LINEAGE_TYPE[advisor.LineageType]},
                {"IsUnlocked", advisor.IsUnlocked},
                {"IsActive", LineageType.Invalid != advisor.ActiveLineage},
                {"ActiveLineage", EnumCache.LINEAGE_TYPE[advisor.ActiveLineage]},
                {"Perks", this.build_advisor_perks_list(advisor)},
                {"PassiveBonus", advisor_bonus},
                {"Level", advisor.Level},
                {"CurrentCount", advisor.CurrentCount},
                {"CountNeededToLevelUp", advisor.LevelRequirementNext - advisor.CurrentCount}
            };
            advisors.Add(data_advisor);
            // Locked advisors still appear in the list, but their bonus is left out of
            // BaseAdvisorPassiveBonus. For example, unlocked bonuses of 0.1 and 0.2 plus a locked
            // one of 0.5 give 0.3.
            if (advisor.IsUnlocked)
            {
                base_advisor_bonus += advisor_bonus;
            }
        }
        data.Add("TotalAdvisors", advisor_list.Count);
        // TotalAdvisorsUnlocked comes from Statistics, not from counting the IsUnlocked flags
        // above, so the two sources are reported separately.
        data.Add("TotalAdvisorsUnlocked", Statistics.get_num_advisors_unlocked());
        data.Add("BaseAdvisorPassiveBonus", base_advisor_bonus);
        data.Add("Advisors", advisors);
    }
    /// <summary>
    /// Reads each gacha spin product once: bronze gives its lock state and cooldown, silver and
    /// gold give their prices. All of these default to false or 0.0 if no product of that tier
    /// exists.
    /// </summary>
    private void add_advisors_gacha_data(IDictionary<string, object> data)
    {
        bool meta_bronze_is_locked = false;
        double meta_bronze_seconds_remaining = 0.0;
        double meta_silver_price = 0.0;
        double meta_gold_price = 0.0;
        foreach (ProductAdvisorGachaSpin product in ProductManager.ProductsAdvisorGachaSpin)
        {
            // update_price is called before the tier is examined, so the silver and gold prices
            // read below are the freshly updated ones.
            product.update_price();
            TierType tier_type = product.TierType;
            // The nested ifs work as a switch on TierType: bronze, silver and gold each set their
            // own values and other tiers are ignored. If two products share a tier, the later one
            // wins.
            if (tier_type != TierType.Bronze)
            {
                if (tier_type != TierType.Silver)
                {
                    if (tier_type == TierType.Gold)
                    {
                        meta_gold_price = product.Price.Amount;
                    }
                }
                else
                {
                    meta_silver_price = product.Price.Amount;
                }
            }
            else
            {
                // A negative remaining time is clamped to zero: -5.0 becomes 0.0, while 30.0 is
                // kept.
                meta_bronze_seconds_remaining = Math.Max(0.0, product.SecondsRemaining);
                meta_bronze_is_locked = product.IsLocked;
            }
        }
        data.Add("AdvisorGachaSaleIsAvailable", AdvisorGachaSale.IsAvailable);
        bool is_every_advisor_max_bronze = AdvisorManager.is_every_advisor_maxed(TierType.Bronze);
        data.Add("IsEveryAdvisorMaxedAdvisorGachaSpinTypeBronze", is_every_advisor_max_bronze);
        data.Add("ProductAdvisorGachaSpinBronzeIsLocked", meta_bronze_is_locked);
        data.Add("ProductAdvisorGachaSpinBronzeSecondsRemaining", meta_bronze_seconds_remaining);
        data.Add("PlayerResourceAmountTokenGachaBronze", PlayerResourceManager.get_amount(PlayerResourceType.TokenGachaBronze));
        
        bool is_every_advisor_max_silver = AdvisorManager.is_every_advisor_maxed(TierType.Silver);
        data.Add("IsEveryAdvisorMaxedAdvisorGachaSpinTypeSilver", is_every_advisor_max_silver);
        data.Add("ProductAdvisorGachaSpinSilverPrice", meta_silver_price);
        data.Add("PlayerResourceAmountTokenGachaSilver", PlayerResourceManager.get_amount(PlayerResourceType.TokenGachaSilver));
        
        bool is_every_advisor_max_gold = AdvisorManager.is_every_advisor_maxed(TierType.Gold);
        data.Add("IsEveryAdvisorMaxedAdvisorGachaSpinTypeGold", is_every_advisor_max_gold);
        data.Add("ProductAdvisorGachaSpinGoldPrice", meta_gold_price);
        data.Add("PlayerResourceAmountTokenGachaGold", PlayerResourceManager.get_amount(PlayerResourceType.TokenGachaGold));
    }
    /// <summary>
    /// An advisor's name is added once if any of its perks matches both the category and the perk
    /// type. The |= keeps the flag true after the first match, so extra matching perks never add
    /// the name twice.
    /// </summary>
    private List<string> build_advisor_list(List<AdvisorBase> advisors, FranchiseCategory franchise_category, PerkType perk_type)
    {
        List<string> names = new List<string>();
        for (int index_advisor = 0; index_advisor < advisors.Count; index_advisor++)
        {
            AdvisorBase advisor = advisors[index_advisor];
            AdvisorPerk[] perks = advisor.Perks;
            bool has_relevant_perks = false;
            for (int index_perk = 0; index_perk < perks.Length; index_perk++)
            {
                AdvisorPerk perk = perks[index_perk];
                has_relevant_perks |= (franchise_category == perk.FranchiseCategory) && (perk_type == perk.PerkType);
            }
            if (has_relevant_perks)
            {
                names.Add(advisor.DisplayName);
            }
        }
        return names;
    }
    /// <summary>
    /// Unlike build_advisor_list, each matching prestige perk adds its own DisplayName, so two
    /// matching perks give two entries.
    /// </summary>
    private List<string> build_perk_list(List<PerkPrestige> prestige_perks, FranchiseCategory franchise_category, PerkType perk_type)
    {
        List<string> names = new List<string>();
        for (int index_perk = 0; index_perk < prestige_perks.Count; index_perk++)
        {
            PerkPrestige perk = prestige_perks[index_perk];
            if ((franchise_category == perk.FranchiseCategory) && (perk_type == perk.PerkType))
            {
                names.Add(perk.DisplayName);
            }
        }
        return names;
    }
    /// <summary>
    /// First gathers the active advisors and active prestige perks of every available lineage into
    /// two flat lists, then builds one entry per franchise category. Each entry names, for four
    /// perk types, which of those advisors and perks apply.
    /// </summary>
    private void add_franchise_categories_data(IDictionary<string, object> data)
    {
        List<AdvisorBase> active_advisors = new List<AdvisorBase>();
        List<PerkPrestige> active_prestige_perks = new List<PerkPrestige>();
        // Lineages that fail is_lineage_available add nothing to either list, and null advisor
        // slots are left out.
        for (int index_lineage = 1; index_lineage < EnumList.LINEAGE_TYPE.Length; index_lineage++)
        {
            LineageType lineage = EnumList.LINEAGE_TYPE[index_lineage];
            if (!KingdomManager.is_lineage_available(lineage))
            {
                continue;
            }
            int advisor_count = AdvisorManager.get_num_active_advisors(lineage);
            for (int index_advisor = 0; index_advisor < advisor_count; index_advisor++)
            {
                AdvisorBase active_advisor = AdvisorManager.get_active_advisor(lineage, index_advisor);
                if (active_advisor != null)
                {
                    active_advisors.Add(active_advisor);
                }
            }
            List<PerkPrestige> prestige_perks = PerkManager.get_perks(lineage);
            for (int index_perk = 0; index_perk < prestige_perks.Count; index_perk++)
            {
                PerkPrestige prestige_perk = prestige_perks[index_perk];
                if (prestige_perk.IsActive)
                {
                    active_prestige_perks.Add(prestige_perk);
                }
            }
        }
        List<object> categories = new List<object>();
        // Category index 0 is skipped, as with the other enum lists; each entry calls both filters
        // for Income, Maturation, UpgradeCost and MilestoneCost.
        for (int index_category = 1; index_category < EnumList.FRANCHISE_CATEGORY.Length; index_category++)
        {
            FranchiseCategory category = EnumList.FRANCHISE_CATEGORY[index_category];
            Dictionary<string, object> category_data = new Dictionary<string, object>{
                {"FranchiseCategory", EnumCache.FRANCHISE_CATEGORY[category]},
                {"ActiveAdvisorsAffectingIncome", build_advisor_list(active_advisors, category, PerkType.Income)},
                {"ActivePrestigePerksAffectingIncome", build_perk_list(active_prestige_perks, category, PerkType.Income)},
                {"ActiveAdvisorsAffectingMaturation", build_advisor_list(active_advisors, category, PerkType.Maturation)},
                {"ActivePrestigePerksAffectingMaturation", build_perk_list(active_prestige_perks, category, PerkType.Maturation)},
                {"ActiveAdvisorsAffectingUpgradeCost", build_advisor_list(active_advisors, category, PerkType.UpgradeCost)},
                {"ActivePrestigePerksAffectingUpgradeCost", build_perk_list(active_prestige_perks, category, PerkType.UpgradeCost)},
                {"ActiveAdvisorsAffectingMilestoneCost", build_advisor_list(active_advisors, category, PerkType.MilestoneCost)},
                {"ActivePrestigePerksAffectingMilestoneCost", build_perk_list(active_prestige_perks, category, PerkType.MilestoneCost)}
            };
            categories.Add(category_data);
        }
        data.Add("FranchiseCategories", categories);
    }
    /// <summary>
    /// Points needed come from the requirement of the next level minus current points. For example,
    /// level 3 needing 500 points for level 4 with 320 held gives 180.
    /// </summary>
    private void add_vip_data(IDictionary<string, object> data)
    {
        int vip_level_current = VIPManager.Level;
        double vip_point_current = PlayerResourceManager.get_amount(PlayerResourceType.VIP);
        data.Add("PlayerResourceAmountVIP", vip_point_current);
        data.Add("VIPLevel", vip_level_current);
        data.Add("VIPPointsNeededToLevelUp", VIPManager.get_required_points(vip_level_current + 1) - vip_point_current);
        data.Add("VIPSecondsRemaining", VIPManager.SecondsRemaining); 
    }
    /// <summary>
    /// One entry per available lineage with prices and remaining boost time, plus a global unlock
    /// flag and the player's profit boost token amount.
    /// </summary>
    private void add_profit_boost_data(IDictionary<string, object> data)
    {
        List<object> profit_boost_seconds_remaining = new List<object>();
        for (int index_lineage = 1; index_lineage < EnumList.LINEAGE_TYPE.Length; index_lineage++)
        {
            LineageType lineage = EnumList.LINEAGE_TYPE[index_lineage];
            if (!KingdomManager.is_lineage_available(lineage))
            {
                continue;
            }
            double seconds_remaining = ProfitBoostManager.get_seconds_remaining(lineage);
            Dictionary<string, object> profit_boost_data = new Dictionary<string, object>{
                {"Lineage", EnumCache.LINEAGE_TYPE[lineage]},
                {"IsRefillAvailable", ProfitBoostManager.is_refill_available(lineage)},
                {"TokenActivationPrice", ProfitBoostManager.get_token_activation_price(lineage).Amount},
                {"GemActivationPrice", ProfitBoostManager.get_gem_activation_price(lineage).Amount},
                {"IsActive", seconds_remaining > 0.0},
                {"SecondsRemaining", seconds_remaining}
                
            };
            profit_boost_seconds_remaining.Add(profit_boost_data);
        }
        // Unlock is judged from the Earth lineage only: it is true once the highest unlocked Earth
        // kingdom has an underlying enum value above zero.
        data.Add("IsProfitBoostUnlocked", (int)KingdomManager.get_max_kingdom_unlocked(LineageType.Earth) > 0);
        data.Add("PlayerResourceAmountTokenProfitBoost", PlayerResourceManager.get_amount(PlayerResourceType.TokenProfitBoost));
        data.Add("ProfitBoostPerLineage", profit_boost_seconds_remaining);
    }
    /// <summary>
    /// Reports the lucky event cooldown, the toast wait, the pending event and the running timed
    /// event. Each missing event falls back to Invalid, 0.0, false or None, so every key is written
    /// and the EnumCache lookups still get a value.
    /// </summary>
    private void add_lucky_event_data(IDictionary<string, object> data)
    {
        // The lucky event toast is read from the UI toaster for its remaining wait; the data does
        // not depend on the toast being visible.
        ToastBase toast_lucky_event = UIManager.Toaster.get<ToastLuckyEvent>();
        double until_next_event = LuckyEventManager.SecondsUntilNextEvent;
        double remaining = LuckyEventManager.SecondsRemaining;
        float remaining_wait_toast = toast_lucky_event.RemainingWait;
        LuckyEventType pending_type = LuckyEventType.Invalid;
        double pending_value = 0.0;
        bool pending_is_instant = false;
        double pending_duration = 0.0;
        LuckyEventDoubling pending_doubling = LuckyEventDoubling.None;
        LuckyEvent pending_lucky_event = LuckyEventManager.PendingLuckyEvent;
        if (pending_lucky_event != null)
        {
            pending_type = pending_lucky_event.LuckyEventType;
            pending_value = pending_lucky_event.Value;
            pending_is_instant = pending_lucky_event.IsInstant;
            pending_duration = pending_lucky_event.Duration;
            pending_doubling = pending_lucky_event.DoublingType;
        }
        LuckyEventType active_type = LuckyEventType.Invalid;
        double active_multiplier = 0.0;
        LuckyEventTimedEffect active_lucky_event = LuckyEventManager.CurrentTimedEvent;
        if (active_lucky_event != null)
        {
            active_type = active_lucky_event.LuckyEventType;
            active_multiplier = active_lucky_event.Multiplier;
        }
        data.Add("AreLuckyEventsEnabled", ABVariables.LUCKY_EVENTS_ENABLED.Value);
        // Unlock compares the number of franchises bought in the active lineage with a threshold
        // from ABVariables. For example, 4 bought against a threshold of 5 gives false.
        data.Add("AreLuckyEventsUnlocked", BuildingManager.get_purchased_count(BuildingType.Franchise, KingdomManager.ActiveLineage) >= ABVariables.LUCKY_EVENTS_INTRO_BUILDING.Value);
        data.Add("LuckyEventIsIncentAvailable", LuckyEventManager.IsIncentAvailable);
        // Cooling down and toast tapping are both derived from values above zero: 0.0 seconds
        // until the next event means not cooling down.
        data.Add("LuckyEventIsCoolingDown", until_next_event > 0.0);
        data.Add("SecondsUntilNextLuckyEvent", until_next_event);
        data.Add("CanTapLuckyEventToast", (remaining_wait_toast > 0f));
        data.Add("LuckyEventToastWaitSeconds", ABVariables.LUCKY_EVENTS_TOAST_TIME_MAX.Value);
        data.Add("LuckyEventToastRemainingWaitSeconds", remaining_wait_toast);
        data.Add("PendingLuckyEventType", EnumCache.LUCKY_EVENT_TYPE[pending_type]);
        data.Add("PendingLuckyEventValue", pending_value);
        data.Add("PendingLuckyEventIsInstant", pending_is_instant);
        data.Add("PendingLuckyEventDurationSeconds", pending_duration);
        data.Add("PendingLuckyEventDoubling", EnumCache.LUCKY_EVENT_DOUBLING[pending_doubling]);
        // TimedLuckyEventIsActive comes from SecondsRemaining, while the type and multiplier come
        // from CurrentTimedEvent; the two are read separately.
        data.Add("TimedLuckyEventIsActive", remaining > 0.0);
        data.Add("TimedLuckyEventSecondsRemaining", remaining);
        data.Add("TimedLuckyEventType", EnumCache.LUCKY_EVENT_TYPE[active_type]);
        data.Add("TimedLuckyEventMultiplier", active_multiplier);
    }
    /// <summary>
    /// Walks KingdomManager.KINGDOMS lineage by lineage, skips unavailable lineages, and adds one
    /// flat entry per franchise building of each kingdom. The order follows the enumeration of that
    /// collection.
    /// </summary>
    private void add_franchise_data(IDictionary<string, object> data)
    {
        List<object> franchises = new List<object>();
        foreach (KeyValuePair<LineageType, List<KingdomType>> pair_lineage_kingdoms in KingdomManager.KINGDOMS)
        {
            LineageType lineage = pair_lineage_kingdoms.Key;
            if (!KingdomManager.is_lineage_available(lineage))
            {
                continue;
            }
            List<KingdomType> kingdoms = pair_lineage_kingdoms.Value;
            for (int index_kingdom = 0; index_kingdom < kingdoms.Count; index_kingdom++)
            {
                KingdomType kingdom = kingdoms[index_kingdom];
                KingdomDefinition kingdom_def = KingdomManager.get_kingdom_definition(kingdom);
                List<BuildingFranchise> buildings = BuildingManager.get_franchises(kingdom);
                for (int index_building = 0; index_building < buildings.Count; index_building++)
                {
                    BuildingFranchise building = buildings[index_building];
                    int gilded_level = building.GildedLevel;
                    // The gilded tier is derived from the building's current gilded level through
                    // its definition.
                    TierType tier = building.Definition.get_gilded_tier(gilded_level);
                    bool is_gold_palette_unlocked = false;
                    bool is_platinum_palette_unlocked = false;
                    // With tier None both palette flags stay false. Otherwise each flag is true
                    // when the tier is at or above Gold or Platinum in TierType's order.
                    if (tier != TierType.None)
                    {
                        is_gold_palette_unlocked = tier >= TierType.Gold;
                        is_platinum_palette_unlocked = tier >= TierType.Platinum;
                    }
                    Dictionary<string, object> individual_franchise = new Dictionary<string, object>{
                        {"Identifier", EnumCache.FRANCHISE_TYPE[building.FranchiseType]},
                        {"DisplayName", building.DisplayName},
                        {"IncomePerSecond", building.IncomePerSecond},
                        {"Lineage", EnumCache.LINEAGE_TYPE[building.LineageType]},
                        {"Kingdom", EnumCache.KINGDOM_TYPE[building.KingdomType]},
                        {"FranchiseCategory", EnumCache.FRANCHISE_CATEGORY[building.Definition.FranchiseCategory]},
                        {"ActivePalette", EnumCache.PALETTE_TYPE[building.ActivePalette]},
                        {"IsDebugOnly", kingdom_def.IsDebugOnly},
                        {"IsUnlocked", building.IsUnlocked},
                        {"IsPurchased", building.IsPurchased},
                        {"Level", building.Level},
                        {"VisualTier", building.VisualTier},
                        {"IsMilestone", building.get_upgrade_info().IsMilestone},
                        {"GildedLevel", gilded_level},
                        {"MaxGildedLevel", building.Definition.MaxGildedLevel},
                        {"GildedIncomeBonus", building.GildedIncomeBonus},
                        {"IsGoldPaletteUnlocked", is_gold_palette_unlocked},
                        {"IsPlatinumPaletteUnlocked", is_platinum_palette_unlocked}
                    };
                    franchises.Add(individual_franchise);
                }
            }
        }
        data.Add("Franchises", franchises);
    }
    /// <summary>
    /// Lists each achievement with its tiers. The tier array is held in the non-public field
    /// m_tiers, so it is read by name through AutomationHelper.
    /// </summary>
    private void add_achievement_data(IDictionary<string, object> data)
    {
        List<object> achievements = new List<object>();
        List<Achievement> achievement_list = AchievementManager.Achievements;
        for (int index_achievement = 0; index_achievement < achievement_list.Count; index_achievement++)
        {
            Achievement achievement = achievement_list[index_achievement];
            List<Dictionary<string, object>> tiers_data = new List<Dictionary<string, object>>();
            AchievementTier[] achievement_tiers;
            
            AutomationHelper.try_get_non_public_field(
                typeof(Achievement),
                achievement,
                "m_tiers",
                out achievement_tiers);
            // If the read leaves the array null, an empty array is used, so the loop is skipped
            // and Tiers is written as an empty list instead of failing.
            if (achievement_tiers == null)
            {
                achievement_tiers = new AchievementTier[0];
            }
            
            for (int index_tier = 0; index_tier < achievement_tiers.Length; index_tier++)
            {
                AchievementTier tier = achievement_tiers[index_tier];
                tiers_data.Add(new Dictionary<string, object> {
                    {"UniqueID", tier.UniqueID},
                    {"SortWeight", tier.SortWeight},
                    {"Progress", tier.Progress},
                    {"GoalValue", tier.GoalValue},
                    {"Description", tier.Description}
                });
            }
            Dictionary<string, object> achievement_data = new Dictionary<string, object> {
                {"DisplayName", achievement.DisplayName},
                {"Lineage", EnumCache.LINEAGE_TYPE[achievement.LineageType]},
                {"Tiers", tiers_data},
                {"TierCurrent", achievement.TierCurrent},
                {"TiersCompleted", achievement.TiersCompleted}
            };
            achievements.Add(achievement_data);
        }
        data.Add("Achievements", achievements);
    }
    /// <summary>
    /// Reports starter pack availability and its toast timers. Cooling down is true for any
    /// remaining cooldown above 0.0, and CanTap is true for any remaining toast wait above 0.0.
    /// </summary>
    private void add_starter_pack_data(IDictionary<string, object> data)
    {
        ToastStarterPack toast_starter_pack = UIManager.Toaster.get<ToastStarterPack>();
        data.Add("StarterPackIsAvailable", StarterPack.IsAvailable);
        data.Add("StarterPackIsCoolingDown", toast_starter_pack.RemainingCooldownSeconds > 0.0);
        data.Add("StarterPackRemainingCooldownSeconds", toast_starter_pack.RemainingCooldownSeconds);
        data.Add("CanTapStarterPackToast", (toast_starter_pack.RemainingWait > 0.0));
        // The disabled flag is reported straight from whether any IAP product has been bought.
        data.Add("StarterPackSystemIsDisabledByPurchase", ProductManager.HasPurchasedProductIAP);
    }
    /// <summary>
    /// Lists offline income only for available lineages; entries of unavailable lineages in
    /// BuildingManager.OfflineIncome are skipped. SecondsOffline is written once for all of them.
    /// </summary>
    private void add_welcome_back_dialog_data(IDictionary<string, object> data)
    {
        List<object> offline_income_per_lineage = new List<object>();
        foreach (KeyValuePair<LineageType, double> pair_lineage_kingdoms in BuildingManager.OfflineIncome)
        {
            LineageType lineage = pair_lineage_kingdoms.Key;
            double offline_income_per_second = pair_lineage_kingdoms.Value;
            if (!KingdomManager.is_lineage_available(lineage))
            {
                continue;
            }
            Dictionary<string, object> offline_data = new Dictionary<string, object>
            {
                {"Lineage", EnumCache.LINEAGE_TYPE[lineage]},
                {"OfflineIncome", offline_income_per_second}
            };
            offline_income_per_lineage.Add(offline_data);
        }
        data.Add("OfflineIncomePerLineage", offline_income_per_lineage);
        data.Add("SecondsOffline", BuildingManager.SecondsOffline);
    }
    private void add_crate_keys_data(IDictionary<string, object> data)
    {
        // Only the count of available crate key shop products is used later, for
        // ProductShopCrateKeyIsAvailable.
        List<ProductShop> products = ProductManager.get_available_products_shop();
        List<ProductShopCrateKey> crate_keys = new List<ProductShopCrateKey>();
        for (int index = 0; index < products.Count; index++)
        {
            ProductShop product = products[index];
            if (product is ProductShopCrateKey)
            {
                crate_keys.Add((ProductShopCrateKey)product);
            }
        }
        
        string crate_key_name = EnumCache.PLAYER_RESOURCE_TYPE[PlayerResourceType.CrateKey];
        int num_friends_required = FacebookRewardManager.NumFriendsRequired;
        int num_invites_current = FacebookRewardManager.NumFriends;
        int num_invites_claimed = FacebookRewardManager.NumFriendsClaimed;
        // Unclaimed is friends minus claimed: 7 friends with 5 claimed gives 2.
        int num_invites_unclaimed = num_invites_current - num_invites_claimed;
        int num_requests_to_facebook = FacebookRewardManager.get_num_requests_sent(crate_key_name);
        int num_requests_remaining = FacebookRewardManager.get_num_requests_remaining(crate_key_name);
        // The daily limit is rebuilt as sent plus remaining for the crate key resource name: 3
        // sent and 7 remaining give 10.
        int max_requests = num_requests_to_facebook + num_requests_remaining;
        
        int num_requests_pending = 0;
        // A temporary inbox screen is attached only to count pending crate key requests. Its
        // subclass skips the base Awake, so attaching it does not run the screen's normal setup.
        ScreenFacebookInboxAutomation screen =  this.gameObject.AddComponent<ScreenFacebookInboxAutomation>();
        // IsShowing is set through its non-public setter before fetch_data is invoked, so the
        // fetch runs on a screen marked as showing.
        AutomationHelper.try_set_non_public_property(
            typeof(UIBase),
            screen, 
            "IsShowing",
            true);
        ISortable[] pending_requests;
        // The loop runs only when the invoke reports success. On failure the pending count stays
        // 0.
        if (AutomationHelper.try_invoke_non_public_method(
            typeof(ScreenFacebookInbox),
            screen,
            "fetch_data",
            out pending_requests))
        {
            for (int index = 0; index < pending_requests.Length; index++)
            {
                // Entries that are not WidgetData, or whose resource is not CrateKey, are skipped.
                // For example, two crate key requests and one other request give 2.
                WidgetScrollableFacebook.WidgetData request_data = pending_requests[index] as WidgetScrollableFacebook.WidgetData;
                if (request_data == null)
                {
                    continue;
                }
                if (request_data.PlayerResource.PlayerResourceType != PlayerResourceType.CrateKey)
                {
                    continue;
                }
                ++num_requests_pending;
            }
        }
        // The screen is destroyed whether or not the fetch succeeded. Unity completes
        // Object.Destroy later in the frame, not at this line.
        UnityEngine.Object.Destroy(screen);
        
        data.Add("ProductShopCrateKeyIsAvailable", 0 < crate_keys.Count);
        data.Add("PlayerResourceAmountCrateKey", PlayerResourceManager.get_amount(PlayerResourceType.CrateKey));
        data.Add("NumDailyInvitesSent", FacebookRewardManager.NumDailyInviteSent);
        data.Add("NumFriendsRequired", num_friends_required);
        data.Add("NumFriends", num_invites_current);
        data.Add("NumFriendsClaimed", num_invites_claimed);
        data.Add("NumFriendsUnclaimed", num_invites_unclaimed);
        // Remaining is required minus unclaimed: 5 required with 2 unclaimed gives 3.
        data.Add("NumFriendsRemainingForReward", num_friends_required - num_invites_unclaimed);
        data.Add("CanClaimFriendReward", FacebookRewardManager.can_claim_friend_reward());
        data.Add("NumSentRequestsCrateKey", Statistics.NumSentRequestsCrateKey);
        data.Add("SocialRequestLimitPerDay", max_requests);
        data.Add("NumSentDailyRequestsCrateKey", num_requests_to_facebook);
        data.Add("NumAcquiredCrateKeyFacebook", Statistics.NumAcquiredCrateKeyFacebook);
        data.Add("NumRequestsPendingCrateKey", num_requests_pending);
    }
    /// <summary>
    /// Lists the available premium currency IAP products, excluding packs and starter packs, each
    /// with its base and current price and amount. Coupon and sale state are added as separate
    /// keys.
    /// </summary>
    private void add_shop_data(IDictionary<string, object> data)
    {
        List<Dictionary<string, object>> iap_premium_list = new List<Dictionary<string, object>>();
        List<ProductIAPCurrencyPremium> products = ProductManager.get_available_products_iap_currency_premium();
        for (int index = 0; index < products.Count; index++)
        {
            ProductIAPCurrencyPremium product = products[index];
            if (product.IsPack || product.IsStarterPack)
            {
                continue;
            }
            
            // The offer name is read through the non-public OfferName property declared on
            // ProductIAP. When it is null, BaseUSDPrice stays empty.
            string offer_name = string.Empty;
            AutomationHelper.try_get_non_public_property<string>(
                typeof(ProductIAP),
                product, 
                "OfferName",
                out offer_name);
            
            string base_price = string.Empty;
            if (offer_name != null)
            {
                // The base price is looked up from the offer name through IAPHelper, while
                // USDPrice is read from the product's own Offer, so the two can differ.
                IAPOffer offer = IAPHelper.get_offer(offer_name, null);
                base_price = offer.USDPrice;
            }
            
            Dictionary<string, object> premium_currency_data = new Dictionary<string, object>{
                {"Variant", EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[product.ProductVariant]},
                {"BaseUSDPrice", base_price}, 
                {"USDPrice", product.Offer.USDPrice}, 
                {"BaseAmount", product.get_amount(PlayerResourceType.CurrencyPremium, false, false)}, 
                {"Amount", product.get_amount(PlayerResourceType.CurrencyPremium, true, true)}
            };
            iap_premium_list.Add(premium_currency_data);
        }
        
        data.Add("CouponType", EnumCache.COUPON_TYPE[ProductCoupon.CouponType]);
        data.Add("CouponTarget", EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[ProductCoupon.Target]);
        data.Add("CurrencyPremiumSaleIsAvailable", CurrencyPremiumSale.IsAvailable);
        data.Add("CurrencyPremiumSaleSecondsRemaining", CurrencyPremiumSale.SecondsRemaining);
        data.Add("AvailableProductsIAPCurrencyPremium", iap_premium_list);
    }
    /// <summary>
    /// A temporary gold empire offer popup is attached, its non-public fetch_products is invoked
    /// with no arguments, and then its m_product_pack field is read. The popup is destroyed before
    /// the offer's values are used.
    /// </summary>
    private void add_gold_empire_data(IDictionary<string, object> data)
    {
        string go_offer_price = string.Empty;
        double go_offer_currency_premium_base = 0.0;
        double go_offer_currency_premium = 0.0;
        double go_offer_currency_go = 0.0;
              
        PopupCurrencyGoldEmpireOffer dummy_popup = this.gameObject.AddComponent<PopupCurrencyGoldEmpireOffer>();
        AutomationHelper.try_invoke_non_public_method(
            typeof(PopupCurrencyGoldEmpireOffer),
            dummy_popup,
            "fetch_products",
            new object[0]);
        
        ProductIAPCurrencyPremium go_offer;
        AutomationHelper.try_get_non_public_field(
            typeof(PopupCurrencyGoldEmpireOffer),
            dummy_popup, 
            "m_product_pack",
            out go_offer);
        UnityEngine.Object.Destroy(dummy_popup);
        
        // Without an offer pack, the price stays an empty string and all three amounts stay 0.0,
        // so every key is still written.
        if (go_offer != null)
        {
            go_offer_price = go_offer.DisplayPrice;
            go_offer_currency_premium_base = go_offer.get_amount(PlayerResourceType.CurrencyPremium, false, false);
            go_offer_currency_premium = go_offer.get_amount(PlayerResourceType.CurrencyPremium, true, true);
            // The gold empire amount uses the same flags (true, true) as the adjusted premium
            // amount above it.
            go_offer_currency_go = go_offer.get_amount(PlayerResourceType.CurrencyGoldEmpire, true, true);
        }
        data.Add("PlayerResourceAmountCurrencyGoldEmpire", PlayerResourceManager.get_amount(PlayerResourceType.CurrencyGoldEmpire));
        data.Add("ABVariablesGoldEmpireAvailable", ABVariables.GOLD_EMPIRE_AVAILABLE.Value);
        data.Add("GoldEmpireIsAvailable", GoldEmpireManager.IsAvailable);
        // This is the price tier of ProductTier.Zero, written as its cached enum name.
        data.Add("PriceTierProductTierZero", EnumCache.PRICE_TIER[ProductManager.get_price_tier(ProductTier.Zero)]);
        data.Add("GoldEmpireOfferPackDisplayPrice", go_offer_price);
        data.Add("GoldEmpireOfferPackAmountCurrencyPremiumBase", go_offer_currency_premium_base);
        data.Add("GoldEmpireOfferPackAmountCurrencyPremium", go_offer_currency_premium);
        data.Add("GoldEmpireOfferPackAmountCurrencyGoldEmpire", go_offer_currency_go);
    }
    /// <summary>
    /// Copies offer wall statistics, the reward values from IncentivizeManager and three
    /// ABVariables placement flags without changing them.
    /// </summary>
    private void add_offerwall_data(IDictionary<string, object> data)
    {
        data.Add("NumOfferWallsCompleted", Statistics.NumOfferWallsCompleted);
        data.Add("OfferWallCurrencyPremium", Statistics.OfferWallCurrencyPremium);
        data.Add("TapjoyOfferWallRewards", IncentivizeManager.TapjoyOfferWallRewards);
        data.Add("IronSourceOfferWallRewards", IncentivizeManager.IronsSourceOfferWallRewards);
        data.Add("OfferWallShowInShop", ABVariables.OFFER_WALL_SHOW_IN_SHOP.Value);
        data.Add("OfferWallShowInMenu", ABVariables.OFFER_WALL_SHOW_IN_MENU.Value);
        data.Add("OfferWallShowInNotEnoughCurrency", ABVariables.OFFER_WALL_SHOW_IN_NOT_ENOUGH_CURRENCY.Value);
    }
    private void add_menu_notifications_data(IDictionary<string, object> data)
    {
        data.Add("NotificationsOn", Main.NotificationsOn);
    }
    
    /// <summary>
    /// Subclass used only by add_crate_keys_data: its empty Awake override replaces the base
    /// screen's Awake, so the screen can be added as a component and queried without its usual
    /// startup.
    /// </summary>
    private class ScreenFacebookInboxAutomation : ScreenFacebookInbox
    {
        protected override void Awake()
        {
            // do nothing
        }
    }
}
