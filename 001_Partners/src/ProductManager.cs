/*
 * Keeps the game's product catalogue for soft-currency and in-app purchases, decides which
 * premium-currency packs are on offer, and tracks what the player has bought. setup() must run
 * first: it registers the seven serialized product arrays by type, hooks the sale, coupon and
 * purchase events, builds the per-tier pack lists and reloads the saved purchase history. Each
 * ProductTier Zero to Six holds a current and a highest PriceTier in SaveSystem. Purchases raise
 * these tiers and a latency score that fills over time lowers them, while refresh_products_iap()
 * shows one rotating pack per tier. Almost all player state lives in SaveSystem keys, not in
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ProductManager : MonoBehaviourSingleton<ProductManager>
{
    #region CONSTANTS

    /// <summary>
    /// Type labels written at the start of non-IAP purchase receipts by build_receipt; IAP receipts
    /// use their own fixed "IAP:" prefix instead.
    /// </summary>
    private const string RECEIPT_TYPE_GACHA               = "Gacha";
    private const string RECEIPT_TYPE_FESTIVAL            = "Festival";
    private const string RECEIPT_TYPE_PLAYER_RESOURCE     = "PlayerResource";
    private const string RECEIPT_TYPE_REWARD_CRATE        = "Crate";
    private const string RECEIPT_TYPE_SHOP                = "Shop";

    /// <summary>
    /// Every key below names a persisted SaveSystem value, so changing a key's text makes the game
    /// read that value's default instead of the player's saved progress.
    /// </summary>
    private const string SAVE_KEY_HAS_PURCHASED_IAP       = "ProductManager::HasPurchasedIAP";
    private const string SAVE_KEY_HIGHEST_IAP_USD         = "ProductManager::HighestIAPUSD";
    private const string SAVE_KEY_LATENCY_SCORE           = "ProductManager::LatencyScore";
    private const string SAVE_KEY_LATENCY_TIMER           = "ProductManager::LatencySeconds";
    private const string SAVE_KEY_NUM_SALES_IGNORED       = "ProductManager::NumSalesIgnored";
    private const string SAVE_KEY_IAP_LAST_PURCHASE_SESSION = "ProductManager::IAPLastPurchaseSession";
    private const string SAVE_KEY_IAP_LAST_PURCHASE_TIME  = "ProductManager::IAPLastPurchaseTime";
    private const string SAVE_KEY_IAP_TIMER               = "ProductManager::IAPTimer";
    private const string SAVE_KEY_PURCHASE_HISTORY        = "ProductManager::PurchaseHistory";
    private const string SAVE_KEY_PURCHASE_HISTORY_RECEIPTS = "ProductManager::PurchaseHistoryReceipts";
    private const string SAVE_KEY_SPENDING_TYPE           = "ProductManager::SpendingType";
    private const string SAVE_KEY_TOTAL_IAP_USD           = "ProductManager::TotalIAPUSD";
    private const string SAVE_KEY_UTILIZED_LAST_SALE      = "ProductManager::UtilizedLastSale";

    /// <summary>
    /// Share of premium-currency spending in the purchase-history window that one spending category
    /// must reach to become the player's ProductSpendingType, e.g. 180 of 300 spent is exactly 0.60
    /// and qualifies.
    /// </summary>
    private const double SPENDING_THRESHOLD = 0.60;

    #endregion

    #region PUBLIC STATIC VARIABLES

    /// <summary>
    /// Dollar price per tier, used by get_price_tier(float) to map a spent amount back to a tier
    /// and by the editor path of calculate_price_per_product_iap.
    /// </summary>
    public static readonly Dictionary<PriceTier, float> USD_PRICE = new Dictionary<PriceTier, float>
    {
        { PriceTier.One,        0.99F},
        { PriceTier.Two,        1.99F},
        { PriceTier.Five,       4.99F},
        { PriceTier.Ten,        9.99F},
        { PriceTier.Twenty,     19.99F},
        { PriceTier.TwentyFive, 24.99F},
        { PriceTier.Fifty,      49.99F},
        { PriceTier.Hundred,    99.99F},
    };

    /// <summary>
    /// Maps each price tier to its pack variant; Two and Five share one variant and so do
    /// TwentyFive and Fifty, so the map holds six distinct variants. is_product_gold_empire scans
    /// its values and get_product_gold_empire looks products up through it.
    /// </summary>
    private static readonly Dictionary<PriceTier, ProductIAPCurrencyPremium.Variant> PRODUCT_VARIANTS_GOLD_EMPIRE = new Dictionary<PriceTier, ProductIAPCurrencyPremium.Variant>
    {
        { PriceTier.One,        ProductIAPCurrencyPremium.Variant.PackTierOneE},
        { PriceTier.Two,        ProductIAPCurrencyPremium.Variant.PackTierTwoE},
        { PriceTier.Five,       ProductIAPCurrencyPremium.Variant.PackTierTwoE},
        { PriceTier.Ten,        ProductIAPCurrencyPremium.Variant.PackTierThreeE},
        { PriceTier.Twenty,     ProductIAPCurrencyPremium.Variant.PackTierFourE},
        { PriceTier.TwentyFive, ProductIAPCurrencyPremium.Variant.PackTierFiveE},
        { PriceTier.Fifty,      ProductIAPCurrencyPremium.Variant.PackTierFiveE},
        { PriceTier.Hundred,    ProductIAPCurrencyPremium.Variant.PackTierSixE},
    };

    /// <summary>
    /// Same shape as the gold-empire map but for the festival variants;
    /// get_available_products_iap_currency_premium leaves out every product flagged IsFestival or
    /// IsGoldEmpire.
    /// </summary>
    private static readonly Dictionary<PriceTier, ProductIAPCurrencyPremium.Variant> PRODUCT_VARIANTS_FESTIVAL = new Dictionary<PriceTier, ProductIAPCurrencyPremium.Variant>
    {
        { PriceTier.One,        ProductIAPCurrencyPremium.Variant.PackTierOneI},
        { PriceTier.Two,        ProductIAPCurrencyPremium.Variant.PackTierTwoI},
        { PriceTier.Five,       ProductIAPCurrencyPremium.Variant.PackTierTwoI},
        { PriceTier.Ten,        ProductIAPCurrencyPremium.Variant.PackTierThreeI},
        { PriceTier.Twenty,     ProductIAPCurrencyPremium.Variant.PackTierFourI},
        { PriceTier.TwentyFive, ProductIAPCurrencyPremium.Variant.PackTierFiveI},
        { PriceTier.Fifty,      ProductIAPCurrencyPremium.Variant.PackTierFiveI},
        { PriceTier.Hundred,    ProductIAPCurrencyPremium.Variant.PackTierSixI},
    };

    /// <summary>
    /// Per shop advisor slot, the key holding the UniqueID of the advisor offered there;
    /// get_advisor reads and rerolls it.
    /// </summary>
    private static readonly Dictionary<ProductShop.Variant, string> SAVE_KEY_ADVISOR_ID = new Dictionary<ProductShop.Variant, string>
    {
        { ProductShop.Variant.AdvisorOne,   "ProductManager::AdvisorOneID"},
        { ProductShop.Variant.AdvisorTwo,   "ProductManager::AdvisorTwoID"},
        { ProductShop.Variant.AdvisorThree, "ProductManager::AdvisorThreeID"},
        { ProductShop.Variant.AdvisorFour,  "ProductManager::AdvisorFourID"},
        { ProductShop.Variant.AdvisorFive,  "ProductManager::AdvisorFiveID"},
        { ProductShop.Variant.AdvisorSix,   "ProductManager::AdvisorSixID"},
    };

    /// <summary>
    /// Per advisor slot, the key holding the time at which the offered advisor expires; get_advisor
    /// sets it to Main.Midnight on each reroll.
    /// </summary>
    private static readonly Dictionary<ProductShop.Variant, string> SAVE_KEY_ADVISOR_TIME = new Dictionary<ProductShop.Variant, string>
    {
        { ProductShop.Variant.AdvisorOne,   "ProductManager::AdvisorOneTime"},
        { ProductShop.Variant.AdvisorTwo,   "ProductManager::AdvisorTwoTime"},
        { ProductShop.Variant.AdvisorThree, "ProductManager::AdvisorThreeTime"},
        { ProductShop.Variant.AdvisorFour,  "ProductManager::AdvisorFourTime"},
        { ProductShop.Variant.AdvisorFive,  "ProductManager::AdvisorFiveTime"},
        { ProductShop.Variant.AdvisorSix,   "ProductManager::AdvisorSixTime"},
    };

    /// <summary>
    /// Per pack tier, a rotation counter that picks which candidate product
    /// set_product_as_available shows; refresh_products_iap adds one to each counter whenever the
    /// pack cycle timer runs out.
    /// </summary>
    private static readonly Dictionary<ProductTier, string> SAVE_KEY_IAP_INDEX = new Dictionary<ProductTier, string>
    {
        { ProductTier.Zero, "ProductManager::IndexZero"},
        { ProductTier.One,  "ProductManager::IndexOne"},
        { ProductTier.Two,  "ProductManager::IndexTwo"},
        { ProductTier.Three,"ProductManager::IndexThree"},
        { ProductTier.Four, "ProductManager::IndexFour"},
        { ProductTier.Five, "ProductManager::IndexFive"},
        { ProductTier.Six,  "ProductManager::IndexSix"},
    };

    /// <summary>
    /// Per pack tier, the PriceTier that the tier's offers are currently drawn from; a missing key
    /// reads as PriceTier.One.
    /// </summary>
    private static readonly Dictionary<ProductTier, string> SAVE_KEY_IAP_PRICE_TIER = new Dictionary<ProductTier, string>
    {
        { ProductTier.Zero, "ProductManager::PriceZero"},
        { ProductTier.One,  "ProductManager::PriceOne"},
        { ProductTier.Two,  "ProductManager::PriceTwo"},
        { ProductTier.Three,"ProductManager::PriceThree"},
        { ProductTier.Four, "ProductManager::PriceFour"},
        { ProductTier.Five, "ProductManager::PriceFive"},
        { ProductTier.Six,  "ProductManager::PriceSix"},
    };

    /// <summary>
    /// Per pack tier, the highest PriceTier the tier has reached; set_price_tier never lets the
    /// current tier fall more than SHOP_IAP_PACK_TIER_FALLBACK_LIMIT below it.
    /// </summary>
    private static readonly Dictionary<ProductTier, string> SAVE_KEY_IAP_PRICE_TIER_MAX = new Dictionary<ProductTier, string>
    {
        { ProductTier.Zero, "ProductManager::PriceZeroMax"},
        { ProductTier.One,  "ProductManager::PriceOneMax"},
        { ProductTier.Two,  "ProductManager::PriceTwoMax"},
        { ProductTier.Three,"ProductManager::PriceThreeMax"},
        { ProductTier.Four, "ProductManager::PriceFourMax"},
        { ProductTier.Five, "ProductManager::PriceFiveMax"},
        { ProductTier.Six,  "ProductManager::PriceSixMax"},
    };

    /// <summary>
    /// Sort weight written onto the product chosen for each pack tier, so a higher ProductTier gets
    /// a larger weight.
    /// </summary>
    private static readonly Dictionary<ProductTier, int> SORT_WEIGHT = new Dictionary<ProductTier, int>
    {
        { ProductTier.Zero,     0},
        { ProductTier.One,      110},
        { ProductTier.Two,      120},
        { ProductTier.Three,    130},
        { ProductTier.Four,     140},
        { ProductTier.Five,     150},
        { ProductTier.Six,      160},
        { ProductTier.VanillaA, 200},
        { ProductTier.VanillaB, 200},
        { ProductTier.VanillaC, 200},
    };

    #endregion

    #region SERIALIZED VARIABLES

    /// <summary>
    /// The seven product arrays are filled in the editor by editor_validate and registered by type
    /// in s_products during setup.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private ProductStandardPlayerResource[] m_products_standard_player_resource;

    [SerializeField]
    [HideInInspector]
    private ProductIAPCurrencyPremium[] m_products_iap_currency_premium;

    [SerializeField]
    [HideInInspector]
    private ProductIAPSubscription[] m_products_iap_subscription;

    [SerializeField]
    [HideInInspector]
    private ProductAdvisorGachaSpin[] m_products_advisor_gacha_spin;

    [SerializeField]
    [HideInInspector]
    private ProductFestivalCrate[] m_products_festival_crate;

    [SerializeField]
    [HideInInspector]
    private ProductRewardCrate[] m_products_reward_crate;

    [SerializeField]
    [HideInInspector]
    private ProductShop[] m_products_shop;

    #endregion

    #region PRIVATE STATIC VARIABLES

    /// <summary>
    /// Pack candidates per ProductTier, built by build_product_dictionary; null until setup, so
    /// get_vanilla_iap_currency_premium and set_product_as_available must not run before it.
    /// </summary>
    private static Dictionary<ProductTier, List<ProductIAPCurrencyPremium>> s_products_iap_per_tier  = null;
    /// <summary>
    /// Maps each concrete product type to its serialized array, which is held as ProductBase[]
    /// through array covariance; the generic lookups cast it back with "as T[]", which works only
    /// for the seven registered types.
    /// </summary>
    private static Dictionary<Type, ProductBase[]>                          s_products               = null;
    /// <summary>
    /// Recent purchases, sized by NOTIFICATIONS_SPENDING_HABITS_WINDOW; s_purchase_history_index is
    /// the next slot to write and stops at the last slot once the window is full.
    /// </summary>
    private static ProductBase[]                                            s_purchase_history       = null;
    /// <summary>
    /// Text receipts kept in step with s_purchase_history and filled the same way through
    /// s_purchase_history_receipts_index.
    /// </summary>
    private static string[]                                                 s_purchase_history_receipts = null;
    private static int                                                      s_purchase_history_index = 0;
    private static int                                                      s_purchase_history_receipts_index = 0;

    #endregion

    #region STATIC PROPERTIES

    /// <summary>
    /// When set by debug_enable_all_iap, refresh_products_iap marks every premium product available
    /// and skips the tier rotation.
    /// </summary>
    public static bool IsDebugEnableAll         { get; private set; }
    /// <summary>
    /// Sunday by Main.Date; get_advisor serves shop advisor slots Four to Six only on that day.
    /// </summary>
    public static bool IsDoubleAdvisorDay       { get { return Main.Date.DayOfWeek == DayOfWeek.Sunday; } }

    /// <summary>
    /// Packs are offered once the player reaches the required level and a full
    /// SHOP_IAP_PACK_DISABLE_COOLDOWN has passed since the last premium IAP; a player who has never
    /// bought has LastPurchaseTime 0, so only the level check matters.
    /// </summary>
    public static bool IsCurrencyPremiumPackAvailable   
    {
        get
        {
            return PlayerManager.Level >= ABVariables.SHOP_IAP_PACK_REQUIRED_LEVEL.Value
                && Main.CurrentTime - LastPurchaseTime > ABVariables.SHOP_IAP_PACK_DISABLE_COOLDOWN.Value;
        }
    }

    /// <summary>
    /// Seconds until refresh_latency_timer next adds SHOP_LATENCY_DELTA to the latency score; zero
    /// or negative means that step is due.
    /// </summary>
    public static double SecondsRemainingLatnecy
    {
        get { return SaveSystem.get_double(SAVE_KEY_LATENCY_TIMER, 0.0) - Main.CurrentTime; }
    }

    /// <summary>
    /// A stored score that starts at SHOP_LATENCY_START; when it reaches 1.0, refresh_latency_timer
    /// lowers every pack tier's price.
    /// </summary>
    public static double LatencyScore 
    { 
        get { return SaveSystem.get_double(SAVE_KEY_LATENCY_SCORE, ABVariables.SHOP_LATENCY_START.Value); }
        // Every write also restarts the latency timer, using the payer or non-payer duration, so
        // resetting the score after a purchase also postpones the next increment.
        private set 
        { 
            SaveSystem.set_double(SAVE_KEY_LATENCY_TIMER, Main.CurrentTime + (HasPurchasedProductIAP ? ABVariables.SHOP_LATENCY_SECONDS_PAYER.Value : ABVariables.SHOP_LATENCY_SECONDS_NON_PAYER.Value));
            SaveSystem.set_double(SAVE_KEY_LATENCY_SCORE, value); 
        }
    }

    /// <summary>
    /// Number of premium sales in a row that ended without a purchase; reset to 0 by a purchase
    /// made during an active sale.
    /// </summary>
    public static int NumSalesIgnored           
    { 
        get { return SaveSystem.get_int(SAVE_KEY_NUM_SALES_IGNORED, 0); } 
        private set { SaveSystem.set_int(SAVE_KEY_NUM_SALES_IGNORED, value); }
    }

    /// <summary>
    /// Cleared when a premium sale starts and set when a premium IAP is bought while
    /// IAPHelper.IsSaleActive is true.
    /// </summary>
    public static bool UtilizedLastSale         
    { 
        get { return SaveSystem.get_bool(SAVE_KEY_UTILIZED_LAST_SALE, false); } 
        private set { SaveSystem.set_bool(SAVE_KEY_UTILIZED_LAST_SALE, value); }
    }

    /// <summary>
    /// Set on the first premium IAP and also during setup when any premium-currency or subscription
    /// product already has purchases; it chooses the payer latency duration and the VanillaA list.
    /// </summary>
    public static bool HasPurchasedProductIAP   
    { 
        get { return SaveSystem.get_bool(SAVE_KEY_HAS_PURCHASED_IAP, false); } 
        private set { SaveSystem.set_bool(SAVE_KEY_HAS_PURCHASED_IAP, value); }
    }

    /// <summary>
    /// Largest single USD price paid, parsed from the offer's USDPrice; get_price_tier(float) turns
    /// it into the tier used to move tier Zero.
    /// </summary>
    public static float HighestIAPUSD           
    {  
        get { return SaveSystem.get_float(SAVE_KEY_HIGHEST_IAP_USD, 0F); } 
        private set { SaveSystem.set_float(SAVE_KEY_HIGHEST_IAP_USD, value); }
    }

    /// <summary>
    /// Running sum of the USD prices that parsed successfully.
    /// </summary>
    public static float TotalIAPUSD             
    { 
        get { return SaveSystem.get_float(SAVE_KEY_TOTAL_IAP_USD, 0F); } 
        private set { SaveSystem.set_float(SAVE_KEY_TOTAL_IAP_USD, value); }
    }

    /// <summary>
    /// Main.Session at the most recent premium IAP.
    /// </summary>
    public static int LastPurchaseSession       
    { 
        get { return SaveSystem.get_int(SAVE_KEY_IAP_LAST_PURCHASE_SESSION, 0); } 
        private set { SaveSystem.set_int(SAVE_KEY_IAP_LAST_PURCHASE_SESSION, value); }
    }

    /// <summary>
    /// Main.CurrentTime at the most recent premium IAP; IsCurrencyPremiumPackAvailable measures the
    /// pack cooldown from it.
    /// </summary>
    public static double LastPurchaseTime       
    { 
        get { return SaveSystem.get_double(SAVE_KEY_IAP_LAST_PURCHASE_TIME, 0.0); } 
        private set { SaveSystem.set_double(SAVE_KEY_IAP_LAST_PURCHASE_TIME, value); }
    }

    /// <summary>
    /// The category the player spends most on, recomputed by update_purchase_history after each
    /// purchase; it reads as Advisor until first written.
    /// </summary>
    public static ProductSpendingType ProductSpendingType
    {
        get { return SaveSystem.get_enum<ProductSpendingType>(SAVE_KEY_SPENDING_TYPE, ProductSpendingType.Advisor); }
        private set { SaveSystem.set_enum<ProductSpendingType>(SAVE_KEY_SPENDING_TYPE, value); }
    }

    #endregion

    #region PUBLIC STATIC METHODS

    /// <summary>
    /// Read-only access to serialized arrays through Data; they keep the weight order that setup
    /// sorted them into.
    /// </summary>
    public static ProductAdvisorGachaSpin[] ProductsAdvisorGachaSpin
    {
        get { return ProductManager.Data.m_products_advisor_gacha_spin; }
    }

    public static ProductFestivalCrate[] ProductsFestivalCrate
    {
        get { return ProductManager.Data.m_products_festival_crate; }
    }

    public static ProductRewardCrate[] ProductsRewardCrate
    {
        get { return ProductManager.Data.m_products_reward_crate; }
    }

    /// <summary>
    /// Returns the live receipt array itself, not a copy; unfilled slots are null, and it is null
    /// until setup has loaded the history.
    /// </summary>
    public static string[] PurchaseHistoryReceipts
    {
        get { return s_purchase_history_receipts ; }
    }

    /// <summary>
    /// Reading this value also refreshes the pack offers when their cycle timer has run out, so a
    /// caller polling it drives the rotation.
    /// </summary>
    public static double SecondsRemainingPacks
    {
        get
        {
            // While packs are locked by level or post-purchase cooldown, a fixed 604800 seconds is
            // reported and the timer is left alone.
            if (!IsCurrencyPremiumPackAvailable)
            {
                return 604800.0;
            }

            if (SaveSystem.get_double(SAVE_KEY_IAP_TIMER, 0) - Main.CurrentTime < 0)
            {
                // refresh_products_iap restarts the timer at now plus
                // SHOP_IAP_PACK_CYCLE_COOLDOWN, so the value read next is the new remaining time
                // rather than a negative one.
                refresh_products_iap();
            }

            return SaveSystem.get_double(SAVE_KEY_IAP_TIMER, 0) - Main.CurrentTime;
        }
    }

    /// <summary>
    /// Variant categories are bands of the enum's integer value: 100 and above are packs, 50 to 99
    /// starter packs, below 50 vanilla, and 24 to 49 the discounted vanilla subset.
    /// </summary>
    public static bool is_pack(ProductIAPCurrencyPremium.Variant product_variant)
    {
        return (int)product_variant >= 100;
    }

    public static bool is_starter_pack(ProductIAPCurrencyPremium.Variant product_variant)
    {
        return (int)product_variant >= 50 && (int)product_variant < 100;
    }

    public static bool is_vanilla(ProductIAPCurrencyPremium.Variant product_variant)
    {
        return (int)product_variant < 50;
    }

    public static bool is_vanilla_discount(ProductIAPCurrencyPremium.Variant product_variant)
    {
        // Every vanilla-discount variant also passes is_vanilla, since this band lies inside it.
        return (int)product_variant > 23 && (int)product_variant < 50;
    }

    /// <summary>
    /// Linear scan over the eight map values; true only for the six distinct festival variants.
    /// </summary>
    public static bool is_product_festival(ProductIAPCurrencyPremium.Variant product_variant)
    {
        foreach (KeyValuePair<PriceTier, ProductIAPCurrencyPremium.Variant> pair in ProductManager.PRODUCT_VARIANTS_FESTIVAL)
        {
            if (pair.Value == product_variant)
            {
                return true;
            }
        }

        return false;
    }

    public static bool is_product_gold_empire(ProductIAPCurrencyPremium.Variant product_variant)
    {
        foreach (KeyValuePair<PriceTier, ProductIAPCurrencyPremium.Variant> pair in ProductManager.PRODUCT_VARIANTS_GOLD_EMPIRE)
        {
            if (pair.Value == product_variant)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Current price tier of a pack tier, read from SaveSystem with PriceTier.One when no value is
    /// stored.
    /// </summary>
    public static PriceTier get_price_tier(ProductTier product_tier)
    {
        return SaveSystem.get_enum<PriceTier>(SAVE_KEY_IAP_PRICE_TIER[product_tier], PriceTier.One);
    }

    public static float get_price_tier_usd(ProductTier product_tier)
    {
        PriceTier price_tier = ProductManager.get_price_tier(product_tier);
        // Throws if the stored tier has no USD_PRICE entry; all eight listed tiers have one.
        return USD_PRICE[price_tier];
    }

    /// <summary>
    /// Case-insensitive parse of a tier name, with PriceTier.One for null, empty or unparsable
    /// text; Enum.Parse also accepts numeric strings.
    /// </summary>
    public static PriceTier get_price_tier(string price_tier_string)
    {
        if (string.IsNullOrEmpty(price_tier_string))
        {
            return PriceTier.One;
        }

        try
        {
            return (PriceTier)Enum.Parse(typeof(PriceTier), price_tier_string, true);
        }
        catch (Exception) { }

        return PriceTier.One;
    }

    /// <summary>
    /// Walks EnumList.PRICE_TIER and keeps the last tier whose USD price does not exceed the
    /// amount, stopping at the first dearer one; with the list in rising price order, 10.50 gives
    /// Ten (9.99 fits, 19.99 does not) and anything below 0.99, including 0, gives One.
    /// </summary>
    public static PriceTier get_price_tier(float usd_price)
    {
        PriceTier price_tier = PriceTier.One;

        for (int i = 0; i < EnumList.PRICE_TIER.Length; i++)
        {
            PriceTier pt = EnumList.PRICE_TIER[i];

            if (ProductManager.USD_PRICE[pt] > usd_price)
            {
                break;
            }

            price_tier = pt;
        }

        return price_tier;
    }

    /// <summary>
    /// Steps run in a fixed order: the type map must exist before the loops and lookups that use
    /// it, each product's setup runs before its purchase counts are summed, and the pack lists are
    /// built before the history is reloaded and the arrays are sorted.
    /// </summary>
    public static void setup()
    {
        s_products = new Dictionary<Type, ProductBase[]>(10);
        s_products.Add(typeof(ProductStandardPlayerResource), ProductManager.Data.m_products_standard_player_resource);
        s_products.Add(typeof(ProductIAPCurrencyPremium),     ProductManager.Data.m_products_iap_currency_premium);
        s_products.Add(typeof(ProductIAPSubscription),        ProductManager.Data.m_products_iap_subscription);
        s_products.Add(typeof(ProductAdvisorGachaSpin),       ProductManager.Data.m_products_advisor_gacha_spin);
        s_products.Add(typeof(ProductFestivalCrate),          ProductManager.Data.m_products_festival_crate);
        s_products.Add(typeof(ProductRewardCrate),            ProductManager.Data.m_products_reward_crate);
        s_products.Add(typeof(ProductShop),                   ProductManager.Data.m_products_shop);

        // Each call subscribes the handlers again, so setup should run once per session or events
        // will reach these handlers more than once.
        ProductManager.add_listeners();
        // Runs before the per-product setup and before HasPurchasedProductIAP is refreshed below,
        // so it sees the payer flag as last saved.
        ProductManager.validate_price_tiers();
        AdvisorGachaSale.setup();
        CurrencyPremiumSale.setup();
       
        foreach (KeyValuePair<Type, ProductBase[]> pair in ProductManager.s_products)
        {
            ProductBase[] array = pair.Value;
            for (int i = 0; i < array.Length; i++)
            {
                array[i].setup();
            }
        }

        // Recovers the payer flag from per-product purchase counts, so a player with past premium
        // or subscription purchases counts as a payer even without the saved flag.
        if (ProductManager.num_purchases<ProductIAPCurrencyPremium>() > 0 || ProductManager.num_purchases<ProductIAPSubscription>() > 0)
        {
            ProductManager.HasPurchasedProductIAP = true;
        }

        // Reads NumPurchases to drop starter packs already bought, which is why it follows the
        // per-product setup.
        ProductManager.build_product_dictionary();
        ProductManager.load_purchase_history();

        foreach (KeyValuePair<Type, ProductBase[]> pair in ProductManager.s_products)
        {
            ProductBase[] array = pair.Value;
            // Orders every registered array by weight, which also sets the order seen through the
            // public array properties and by the linear lookups.
            SortingHelper.sort(array, SortType.Weight);
        }

        ProductCoupon.setup();
        StarterPack.setup();
    }

    /// <summary>
    /// Forwards refresh to every registered product; it needs setup to have built s_products.
    /// </summary>
    public static void refresh()
    {
        foreach (KeyValuePair<Type, ProductBase[]> pair in ProductManager.s_products)
        {
            ProductBase[] array = pair.Value;
            for (int i = 0; i < array.Length; i++)
            {
                array[i].refresh();
            }
        }
    }

    public static void localize_strings()
    {
        foreach (KeyValuePair<Type, ProductBase[]> pair in ProductManager.s_products)
        {
            ProductBase[] array = pair.Value;
            for (int i = 0; i < array.Length; i++)
            {
                array[i].localize_strings();
            }
        }
    }

    /// <summary>
    /// Turns a "|"-separated list of variant names into products, silently dropping names that do
    /// not parse and variants with no matching product; an empty value gives an empty list.
    /// </summary>
    public static List<ProductIAPCurrencyPremium> build_list_product_iap_currency_premium(ABVariableString abv)
    {
        List<ProductIAPCurrencyPremium> list = new List<ProductIAPCurrencyPremium>(6);

        if (string.IsNullOrEmpty(abv.Value))
        {
            return list;
        }

        string[] array = abv.Value.Split('|');

        for (int i = 0; i < array.Length; i++)
        {
            ProductIAPCurrencyPremium.Variant v = ProductIAPCurrencyPremium.get_product_vairant(array[i]);

            if (v == ProductIAPCurrencyPremium.Variant.Invalid)
            {
                continue;
            }

            ProductIAPCurrencyPremium p = ProductManager.get_product(v);

            if (p == null)
            {
                continue;
            }

            list.Add(p);
        }

        return list;
    }

    /// <summary>
    /// With a discount coupon active, the VanillaC list (the normal vanilla list with the coupon's
    /// target swapped for its discounted product) is returned instead, and it is rebuilt whenever
    /// it is empty.
    /// </summary>
    public static List<ProductIAPCurrencyPremium> get_vanilla_iap_currency_premium()
    {
        if (ProductCoupon.IsAvailable && ProductCoupon.CouponType == CouponType.Discount)
        {
            // The list is cleared when a coupon starts, so the first request after that rebuilds
            // it; if the coupon has no discount product it stays empty and each call tries again.
            if (ProductManager.s_products_iap_per_tier[ProductTier.VanillaC].Count == 0)
            {
                build_vanilla_c();
            }

            return ProductManager.s_products_iap_per_tier[ProductTier.VanillaC];
        }

        // Payers, and anyone within SHOP_LATENCY_SECONDS_PAYER of install, get VanillaA; everyone
        // else gets VanillaB.
        return ProductManager.s_products_iap_per_tier[ProductManager.HasPurchasedProductIAP || Main.SecondsSinceInstall < ABVariables.SHOP_LATENCY_SECONDS_PAYER.Value ?
            ProductTier.VanillaA : 
            ProductTier.VanillaB];
    }

    /// <summary>
    /// Finds the premium amount the given variant grants, then returns the first vanilla-discount
    /// product granting exactly that amount, or null; an unknown variant leaves the amount at 0.
    /// </summary>
    public static ProductIAPCurrencyPremium get_discounted_product(ProductIAPCurrencyPremium.Variant product_variant)
    {
        ProductIAPCurrencyPremium[] array = ProductManager.Data.m_products_iap_currency_premium;

        double amount = 0;

        for (int i = 0; i < array.Length; i++)
        {
            ProductIAPCurrencyPremium p = array[i];

            if (p.ProductVariant == product_variant)
            {
                amount = p.get_amount(PlayerResourceType.CurrencyPremium, true, true);
                break;
            }
        }

        for (int i = 0; i < array.Length; i++)
        {
            ProductIAPCurrencyPremium p = array[i];

            if (!p.IsVanillaDiscount)
            {
                continue;
            }

            if (p.get_amount(PlayerResourceType.CurrencyPremium, true, true) == amount)
            {
                return p;
            }
        }

        return null;
    }

    /// <summary>
    /// Recomputes availability first, then refreshes each product, and keeps the available ones
    /// except festival and gold-empire variants.
    /// </summary>
    public static List<ProductIAPCurrencyPremium> get_available_products_iap_currency_premium()
    {
        ProductIAPCurrencyPremium[] products_iap    = ProductManager.Data.m_products_iap_currency_premium;
        int                         length          = products_iap.Length;
        List<ProductIAPCurrencyPremium>   products        = new List<ProductIAPCurrencyPremium>(length);

        // This clears and re-picks every product's IsAvailable flag, so the flags read in the loop
        // below reflect the current tiers and rotation.
        ProductManager.refresh_products_iap();

        for (int i = 0; i < length; i++)
        {
            ProductIAPCurrencyPremium p = products_iap[i];
            p.refresh();

            if (!p.IsAvailable ||
                p.IsFestival || 
                p.IsGoldEmpire)
            {
                continue;
            }

            products.Add(p);
        }

        return products;
    }

    /// <summary>
    /// Refreshes each shop product and returns those reporting IsAvailable, keeping array order.
    /// </summary>
    public static List<ProductShop> get_available_products_shop()
    {
        ProductShop[] products_shop = ProductManager.Data.m_products_shop;
        int           length        = products_shop.Length;
        List<ProductShop>   products      = new List<ProductShop>(length);

        for (int i = 0; i < length; i++)
        {
            ProductShop p = products_shop[i];
            p.refresh();

            if (p.IsAvailable)
            {
                products.Add(p);
            }
        }

        return products;
    }

    /// <summary>
    /// Array.Find returns the first match in the sorted array, or null when none matches.
    /// </summary>
    public static ProductStandardPlayerResource get_product(PlayerResourceType player_resource_type, ProductStandardPlayerResource.Variant variant)
    {
        return Array.Find<ProductStandardPlayerResource>(ProductManager.Data.m_products_standard_player_resource, x => x.Amount.PlayerResourceType == player_resource_type && x.ProductVariant == variant);
    }

    public static ProductStandardPlayerResource[] get_products(PlayerResourceType player_resource_type)
    {
        return Array.FindAll<ProductStandardPlayerResource>(ProductManager.Data.m_products_standard_player_resource, x => x.Amount.PlayerResourceType == player_resource_type);
    }

    public static ProductIAPCurrencyPremium get_product(ProductIAPCurrencyPremium.Variant variant)
    {
        return Array.Find<ProductIAPCurrencyPremium>(ProductManager.Data.m_products_iap_currency_premium, x => x.ProductVariant == variant);
    }

    public static ProductIAPSubscription get_product(ProductIAPSubscription.Variant variant)
    {
        return Array.Find<ProductIAPSubscription>(ProductManager.Data.m_products_iap_subscription, x => x.ProductVariant == variant);
    }

    public static ProductShop get_product(ProductShop.Variant variant)
    {
        return Array.Find<ProductShop>(ProductManager.Data.m_products_shop, x => x.ProductVariant == variant);
    }

    public static ProductIAPCurrencyPremium get_product_festival(PriceTier price_tier)
    {
        return ProductManager.get_product(ProductManager.PRODUCT_VARIANTS_FESTIVAL[price_tier]);
    }

    public static ProductIAPCurrencyPremium get_product_gold_empire(PriceTier price_tier)
    {
        return ProductManager.get_product(ProductManager.PRODUCT_VARIANTS_GOLD_EMPIRE[price_tier]);
    }

    /// <summary>
    /// Returns the advisor offered in a shop slot, rerolling it when the saved one is missing or
    /// expired. Returns null when no Earth advisor is unlocked, the variant is not an advisor slot,
    /// slots Four to Six are asked for on a day other than Sunday, or the gacha yields nothing.
    /// </summary>
    public static AdvisorBase get_advisor(ProductShop.Variant variant)
    {
        if (Statistics.get_num_advisors_unlocked(LineageType.Earth) == 0)
        {
            return null;
        }

        // Relies on AdvisorOne to AdvisorSix being a continuous run in the enum order.
        if (variant < ProductShop.Variant.AdvisorOne || variant > ProductShop.Variant.AdvisorSix)
        {
            return null;
        }

        if (variant > ProductShop.Variant.AdvisorThree && !ProductManager.IsDoubleAdvisorDay)
        {
            return null;
        }

        AdvisorBase advisor = AdvisorManager.get_advisor(SaveSystem.get_string(SAVE_KEY_ADVISOR_ID[variant], string.Empty));

        // An expiry of 0 (never set) always counts as past, so a slot's first request always rolls
        // an advisor.
        if (advisor == null || SaveSystem.get_double(SAVE_KEY_ADVISOR_TIME[variant],0) - Main.CurrentTime < 0)
        {
            AdvisorRarity ar = AdvisorRarity.OneStar;

            switch (variant)
            {
                case ProductShop.Variant.AdvisorOne:
                case ProductShop.Variant.AdvisorFour:
                    ar = AdvisorRarity.OneStar;
                    break;

                case ProductShop.Variant.AdvisorTwo:
                case ProductShop.Variant.AdvisorFive:
                    ar = AdvisorRarity.TwoStar;
                    break;

                case ProductShop.Variant.AdvisorThree:
                case ProductShop.Variant.AdvisorSix:
                    // Slots Three and Six give two or three stars with even odds, using
                    // UnityEngine.Random.
                    ar = UnityEngine.Random.value < 0.5F ? AdvisorRarity.TwoStar : AdvisorRarity.ThreeStar;
                    break;
            }

            List<AdvisorBase> decks = new List<AdvisorBase>(3);

            // For the Sunday-only slots, the advisors in slots One to Three are fetched (which may
            // reroll them) and handed to the gacha as decks.
            if (variant > ProductShop.Variant.AdvisorThree)
            {
                decks.Add(ProductManager.get_advisor(ProductShop.Variant.AdvisorOne));
                decks.Add(ProductManager.get_advisor(ProductShop.Variant.AdvisorTwo));
                decks.Add(ProductManager.get_advisor(ProductShop.Variant.AdvisorThree));
            }

            advisor = AdvisorManager.Gacha.get_shop_advisor(ar, decks);

            if (advisor == null)
            {
                return null;
            }

            SaveSystem.set_string(SAVE_KEY_ADVISOR_ID[variant], advisor.UniqueID);
            // The new pick is kept until Main.Midnight, after which the next request rolls again.
            SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[variant], Main.Midnight);
        }

        // Looks the advisor up again by the saved ID, so the caller gets whatever AdvisorManager
        // returns for it.
        return AdvisorManager.get_advisor(SaveSystem.get_string(SAVE_KEY_ADVISOR_ID[variant], string.Empty));
    }

    /// <summary>
    /// Premium-currency price for a soft-currency shortfall: the amount of the Five pack when the
    /// interval setting is zero or less, otherwise (shortfall / income / interval) raised to
    /// 1/exponent, clamped to between 1 and that pack amount and rounded up.
    /// </summary>
    public static double get_currency_premium_conversion(double currency_soft)
    {
        ProductIAPCurrencyPremium product    = get_product(ProductIAPCurrencyPremium.Variant.Five);
        double                    currency_premium = product.get_amount(PlayerResourceType.CurrencyPremium, true, false);

        if (ABVariables.NOT_ENOUGH_CURRENCY_PRICE_TIME_INTERVAL.Value <= 0.0)
        {
            return currency_premium;
        }

        // Income is floored at 1 so a zero income cannot divide by zero. Example: 36000 short at
        // 10 per second with interval 100 gives 36; exponent 2 turns that into 6, which stays 6
        // when the pack grants 50.
        double income = Math.Max(1.0, BuildingManager.IncomePerSecondNoTimedBonus);
        double cur_per_second_perfect = Math.Pow(currency_soft / income / ABVariables.NOT_ENOUGH_CURRENCY_PRICE_TIME_INTERVAL.Value, 1.0 / ABVariables.NOT_ENOUGH_CURRENCY_PRICE_EXPONENT.Value);

        return Math.Ceiling(Math.Max(1.0, Math.Min(currency_premium, cur_per_second_perfect)));
    }

    /// <summary>
    /// Local price per premium unit, taken from the One variant's store price.
    /// </summary>
    public static double calculate_price_per_currency_premium()
    {
        ProductIAPCurrencyPremium product = get_product(ProductIAPCurrencyPremium.Variant.One);
        return calculate_price_per_product_iap(product);
    }

    /// <summary>
    /// Returns the product of type T with the latest LastPurchaseDate, or null when even the latest
    /// still holds GameHelperTycoon.DEFAULT_DATE, meaning none of them was bought.
    /// </summary>
    public static T get_last_product_purchased<T>() where T : ProductBase
    {
        T[] array = ProductManager.s_products[typeof(T)] as T[];

        int length = array.Length;
        T p = null;

        for (int i = 0; i < length; i++)
        {
            if (p == null || array[i].LastPurchaseDate > p.LastPurchaseDate)
            {
                p = array[i];
            }
        }

        if (p.LastPurchaseDate.Equals(GameHelperTycoon.DEFAULT_DATE))
        {
            return null;
        }

        return p;
    }

    /// <summary>
    /// Premium currency collected from the subscription plus, for each premium product, its
    /// purchase count times the amount it grants.
    /// </summary>
    public static double get_lifetime_currency_premium_purchased()
    {
        ProductIAPCurrencyPremium[] products = ProductManager.Data.m_products_iap_currency_premium;

        double amount = CurrencyPremiumSubscription.AmountCollected;

        for (int i = 0; i < products.Length; i++)
        {
            ProductIAPCurrencyPremium p = products[i];
            amount += p.NumPurchases * p.get_amount(PlayerResourceType.CurrencyPremium, true, true);
        }

        return amount;
    }

    /// <summary>
    /// True as soon as one product of type T has a Price the player can cover; T must be a
    /// registered type.
    /// </summary>
    public static bool is_any_affordable<T>() where T : ProductStandard
    {
        T[] array = ProductManager.s_products[typeof(T)] as T[];

        for (int i = 0, count = array.Length; i < count; i++)
        {
            if (PlayerResourceManager.has_amount(array[i].Price))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when some shop advisor slot currently offers this exact advisor instance; null and
    /// max-level advisors always give false.
    /// </summary>
    public static bool is_product_available(AdvisorBase advisor)
    {
        if (advisor == null || advisor.IsMaxLevel)
        {
            return false;
        }

        ProductShop[] products = ProductManager.Data.m_products_shop;

        for (int i = 0; i < products.Length; i++)
        {
            if (products[i].ProductVariant < ProductShop.Variant.AdvisorOne ||
                products[i].ProductVariant > ProductShop.Variant.AdvisorSix)
            {
                continue;
            }

            // Products in the advisor range that are not ProductShopAdvisor instances are skipped
            // rather than treated as errors.
            ProductShopAdvisor p = products[i] as ProductShopAdvisor;

            if (p == null)
            {
                continue;
            }

            if (p.Advisor == advisor)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Total purchases over every product of type T; an unregistered T makes the dictionary lookup
    /// throw.
    /// </summary>
    public static int num_purchases<T>() where T : ProductBase
    {
        int amount = 0;

        ProductBase[] products = ProductManager.s_products[typeof(T)];

        foreach (ProductBase p in products)
        {
            amount += p.NumPurchases;
        }

        return amount;
    }

    /// <summary>
    /// The Conditional attributes remove calls to these debug methods from builds that define
    /// neither DEBUG nor UNITY_EDITOR.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void debug_enable_all_iap()
    {
        ProductManager.IsDebugEnableAll = true;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_increase_latency()
    {
        // Writing the score restarts its timer; the refresh then lowers all tier prices if the
        // score has reached 1.0.
        ProductManager.LatencyScore += ABVariables.SHOP_LATENCY_DELTA.Value;
        ProductManager.refresh_latency_timer();
    }

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_reroll_shop_advisors_early(double seconds)
	{
		SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[ProductShop.Variant.AdvisorOne],   Main.CurrentTime + seconds);
		SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[ProductShop.Variant.AdvisorTwo],   Main.CurrentTime + seconds);
		SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[ProductShop.Variant.AdvisorThree], Main.CurrentTime + seconds);
		SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[ProductShop.Variant.AdvisorFour],  Main.CurrentTime + seconds);
		SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[ProductShop.Variant.AdvisorFive],  Main.CurrentTime + seconds);
		SaveSystem.set_double(SAVE_KEY_ADVISOR_TIME[ProductShop.Variant.AdvisorSix],   Main.CurrentTime + seconds);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_reset_purchase_history()
    {
        // Clears the sale and payer flags, each product's own history, the in-memory history and
        // the saved history and latency score.
        NumSalesIgnored = 0;
        UtilizedLastSale = false;
        HasPurchasedProductIAP = false;

        foreach (KeyValuePair<Type, ProductBase[]> pair in ProductManager.s_products)
        {
            ProductBase[] array = pair.Value;
            for (int i = 0; i < array.Length; i++)
            {
                array[i].debug_reset_purchase_history();
            }
        }

        s_purchase_history = null;

        SaveSystem.delete_key(SAVE_KEY_PURCHASE_HISTORY, SaveKeyType.Other);
        SaveSystem.delete_key(SAVE_KEY_LATENCY_SCORE, SaveKeyType.Other);
    }

    #endregion

    #region PUBLIC FUNCTIONS

    public override void editor_validate()
    {
        // Refills every serialized array from this object's components via
        // GameHelper.get_sorted_component_list.
        m_products_standard_player_resource = GameHelper.get_sorted_component_list<ProductStandardPlayerResource>(this);
        m_products_iap_currency_premium = GameHelper.get_sorted_component_list<ProductIAPCurrencyPremium>(this);
        m_products_iap_subscription = GameHelper.get_sorted_component_list<ProductIAPSubscription>(this);
        m_products_advisor_gacha_spin = GameHelper.get_sorted_component_list<ProductAdvisorGachaSpin>(this);
        m_products_festival_crate = GameHelper.get_sorted_component_list<ProductFestivalCrate>(this);
        m_products_reward_crate = GameHelper.get_sorted_component_list<ProductRewardCrate>(this);
        m_products_shop = GameHelper.get_sorted_component_list<ProductShop>(this);

        Array.ForEach<ProductIAPCurrencyPremium>(m_products_iap_currency_premium, x =>
        {
        });

        Array.ForEach<ProductIAPSubscription>(m_products_iap_subscription, x =>
        {
        });

        Array.ForEach<ProductStandardPlayerResource>(m_products_standard_player_resource, x =>
        {
        });

        Array.ForEach<ProductAdvisorGachaSpin>(m_products_advisor_gacha_spin, x =>
        {
        });

        Array.ForEach<ProductFestivalCrate>(m_products_festival_crate, x =>
        {
        });

        Array.ForEach<ProductRewardCrate>(m_products_reward_crate, x =>
        {
        });

        Array.ForEach<ProductShop>(m_products_shop, x =>
        {
        });
    }

    #endregion

    #region PRIVATE STATIC FUNCTIONS

    /// <summary>
    /// Subscribes to premium sale start, coupon start and every product purchase.
    /// </summary>
    private static void add_listeners()
    {
        CurrencyPremiumSale.on_currency_premium_sale_start_event += ProductManager.on_currency_premium_sale_started_listener;
        ProductCoupon.on_product_coupon_start_event += ProductManager.on_product_coupon_start_listener;

        ProductBase.on_purchased_event += ProductManager.on_product_purchased_listener; //to make sure we get the callback first before everyone else
    }

    /// <summary>
    /// Rebuilds which premium products are offered. It applies latency decay first, clears every
    /// IsAvailable flag, then marks the vanilla list available and, when packs are allowed, one
    /// product per tier Zero to Six.
    /// </summary>
    private static void refresh_products_iap()
    {
        ProductManager.refresh_latency_timer();
        CurrencyPremiumSale.check_requirements();

        ProductIAPCurrencyPremium[] products_iap = ProductManager.Data.m_products_iap_currency_premium;

        for (int i = 0; i < products_iap.Length; i++)
        {
            // All flags are reset to the debug setting, so in debug mode every product stays on,
            // and otherwise only what is marked below is offered.
            products_iap[i].IsAvailable = ProductManager.IsDebugEnableAll;
        }

        if (ProductManager.IsDebugEnableAll)
        {
            return;
        }

        List<ProductIAPCurrencyPremium> vanilla = ProductManager.get_vanilla_iap_currency_premium();

        for (int i = 0; i < vanilla.Count; i++)
        {
            vanilla[i].IsAvailable = true;
        }

        // Runs before the pack-lock check, so the starter pack refreshes even while packs are
        // locked.
        StarterPack.refresh_product();

        if (!ProductManager.IsCurrencyPremiumPackAvailable)
        {
            return;
        }

        // When the cycle timer has run out it restarts, and every tier's rotation counter moves
        // forward by one so the next candidate is shown.
        if (SaveSystem.get_double(SAVE_KEY_IAP_TIMER, 0) - Main.CurrentTime < 0)
        {
            SaveSystem.set_double(SAVE_KEY_IAP_TIMER, Main.CurrentTime + ABVariables.SHOP_IAP_PACK_CYCLE_COOLDOWN.Value);

            for (int i = 0; i <= (int)ProductTier.Six; i++)
            {
                ProductTier product_tier = (ProductTier)i;
                SaveSystem.set_int(SAVE_KEY_IAP_INDEX[product_tier], SaveSystem.get_int(SAVE_KEY_IAP_INDEX[product_tier], 0) + 1);
            }
        }

        for (int i = 0; i <= (int)ProductTier.Six; i++)
        {
            ProductManager.set_product_as_available((ProductTier)i);
        }
    }

    /// <summary>
    /// Adds SHOP_LATENCY_DELTA to the score each time the timer runs out; at 1.0 or more the score
    /// returns to 0 and every pack tier moves one price step lower, limited by set_price_tier.
    /// </summary>
    private static void refresh_latency_timer()
    {
        if (SecondsRemainingLatnecy <= 0)
        {
            ProductManager.LatencyScore += ABVariables.SHOP_LATENCY_DELTA.Value;
        }

        if (ProductManager.LatencyScore >= 1.0)
        {
            ProductManager.LatencyScore = 0;

            for (int i = 0; i <= (int)ProductTier.Six; i++)
            {
                ProductTier product_tier = (ProductTier)i;
                PriceTier price_tier = ProductManager.get_price_tier(product_tier);
                // Lowering past One is allowed here because set_price_tier clamps the result to
                // PriceTier.One and to the fallback limit below the tier's maximum.
                ProductManager.set_price_tier(product_tier, --price_tier);
            }
        }
    }

    // NOTE: returns the product so listeners can get a ref of it
    private static ProductIAPCurrencyPremium set_product_as_available(ProductTier product_tier)
    {
        // Picks and marks the one product a pack tier shows. Candidates must match the tier's
        // current price tier, not be available already, pass the advisor gate and match the active
        // lineage; if none match, the search moves up one price tier at a time, wrapping from
        // Hundred to One, until it comes back to where it started.
        if (product_tier == ProductTier.Zero && StarterPack.IsAvailable && ABVariables.STARTER_PACK_SHOW_IN_SHOP.Value)
        {
            //dont show the first product tier while the starter pack is still available and shown in the shop
            return null;
        }

        LineageType al = KingdomManager.ActiveLineage;

        List<ProductIAPCurrencyPremium>     products = ProductManager.s_products_iap_per_tier[product_tier];
        List<ProductIAPCurrencyPremium>     items    = new List<ProductIAPCurrencyPremium>(10);

        PriceTier pt = ProductManager.get_price_tier(product_tier);
        int       count = products.Count;

        while (true)
        {
            for (int i = 0; i < count; i++)
            {
                ProductIAPCurrencyPremium p = products[i];

                if (p.PriceTier != pt ||
                    p.IsAvailable)
                {
                    continue;
                }

                if (p.Advisor != null &&
                    Statistics.get_num_advisors_unlocked(LineageType.Earth) == 0)
                {
                    continue;
                }

                LineageType lt = p.LineageType;

                // LineageType.Invalid marks a product that fits any lineage.
                if (lt == LineageType.Invalid ||
                    lt == al)
                {
                    items.Add(p);
                }
            }

            if (items.Count > 0)
            {
                break;
            }

            if (pt == PriceTier.Hundred)
            {
                pt = PriceTier.One;
            }
            else
            {
                pt = pt + 1;
            }

            if (pt == ProductManager.get_price_tier(product_tier))
            {
                break;
            }
        }

        int current_index = SaveSystem.get_int(SAVE_KEY_IAP_INDEX[product_tier],0);

        // The counter is reset to 0 rather than wrapped, e.g. a counter of 3 with two candidates
        // shows the first; the corrected value is saved so the rotation continues from there.
        if (current_index >= items.Count)
        {
            current_index = 0;
        }

        SaveSystem.set_int(SAVE_KEY_IAP_INDEX[product_tier], current_index);

        // With no candidates at any price tier the index is 0 on an empty list, so nothing is
        // shown and null is returned.
        if (!items.is_index_valid(current_index))
        {
            return null;
        }

        items[current_index].IsAvailable = true;
        items[current_index].SortWeight = ProductManager.SORT_WEIGHT[product_tier];

        return items[current_index];
    }

    /// <summary>
    /// Linear search of every registered product for the given SaveKeyBase, returning the first
    /// match or null; used to turn saved history keys back into products.
    /// </summary>
    private static ProductBase get_product(string save_key)
    {
        foreach (KeyValuePair<Type, ProductBase[]> pair in ProductManager.s_products)
        {
            foreach (ProductBase p in pair.Value)
            {
                if (p.SaveKeyBase == save_key)
                {
                    return p;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the pack lists for tiers Zero to Six and VanillaA and VanillaB from "|"-separated
    /// variant names in AB settings, marking each product as popular or not from the most-popular
    /// banner list. VanillaC is created empty, to be filled by build_vanilla_c.
    /// </summary>
    private static void build_product_dictionary()
    {
        List<ProductIAPCurrencyPremium.Variant> most_popular = new List<ProductIAPCurrencyPremium.Variant>(ProductIAPCurrencyPremium.NUM_VARIANTS);

        if (!string.IsNullOrEmpty(ABVariables.SHOP_MOST_POPULAR_BANNER_PLACEMENT.Value))
        {
            string[] mp = ABVariables.SHOP_MOST_POPULAR_BANNER_PLACEMENT.Value.Split('|');

            for (int i = 0; i < mp.Length; i++)
            {
                ProductIAPCurrencyPremium.Variant v = ProductIAPCurrencyPremium.get_product_vairant(mp[i]);

                if (v != ProductIAPCurrencyPremium.Variant.Invalid)
                {
                    // add_unique keeps repeated names in the banner setting from adding one
                    // variant twice.
                    most_popular.add_unique(v);
                }
            }
        }

        ProductManager.s_products_iap_per_tier = new Dictionary<ProductTier, List<ProductIAPCurrencyPremium>>(8);

        for (int i = 0; i <= (int)ProductTier.VanillaB; i++)
        {
            ProductTier pt = (ProductTier)i;
            ProductManager.s_products_iap_per_tier[pt] = new List<ProductIAPCurrencyPremium>(ProductIAPCurrencyPremium.NUM_VARIANTS);

            string[] iap_variant = null;

            switch (pt)
            {
                case ProductTier.Zero:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_ZERO_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.One:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_ONE_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.Two:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_TWO_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.Three:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_THREE_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.Four:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_FOUR_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.Five:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_FIVE_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.Six:
                    iap_variant = ABVariables.SHOP_IAP_PACK_TIER_SIX_LINEAGE_A.Value.Split('|');
                    break;

                case ProductTier.VanillaA:
                    iap_variant = ABVariables.SHOP_IAP_VANILLA_A.Value.Split('|');
                    break;

                case ProductTier.VanillaB:
                    iap_variant = ABVariables.SHOP_IAP_VANILLA_B.Value.Split('|');
                    break;
            }

            // Any enum value up to VanillaB without a case keeps an empty list rather than null,
            // so later lookups for it still work.
            if (iap_variant == null)
            {
                continue;
            }

            for (int j = 0; j < iap_variant.Length; j++)
            {
                ProductIAPCurrencyPremium.Variant v = ProductIAPCurrencyPremium.get_product_vairant(iap_variant[j]);

                if (v == ProductIAPCurrencyPremium.Variant.Invalid)
                {
                    continue;
                }

                ProductIAPCurrencyPremium p = ProductManager.get_product(v);

                if (p == null)
                {
                    continue;
                }

                // Starter packs the player already bought are left out of every tier list.
                if (ProductManager.is_starter_pack(v) && p.NumPurchases > 0)
                {
                    continue;
                }

                // IsPopular depends only on the variant, so a product listed in several tiers gets
                // the same value each time.
                p.IsPopular = most_popular.Contains(v);
                ProductManager.s_products_iap_per_tier[pt].Add(p);
            }
        }

        ProductManager.s_products_iap_per_tier[ProductTier.VanillaC] = new List<ProductIAPCurrencyPremium>(ProductIAPCurrencyPremium.NUM_VARIANTS);
    }

    /// <summary>
    /// Copies the current vanilla list (chosen by the same payer rule as
    /// get_vanilla_iap_currency_premium) into VanillaC, replacing the coupon's target variant with
    /// the coupon's discount product.
    /// </summary>
    private static void build_vanilla_c()
    {
        if (ProductCoupon.DiscountProduct == null)
        {
            return;
        }

        List<ProductIAPCurrencyPremium> a = ProductManager.s_products_iap_per_tier[ProductManager.HasPurchasedProductIAP || Main.SecondsSinceInstall < ABVariables.SHOP_LATENCY_SECONDS_PAYER.Value ?
            ProductTier.VanillaA :
            ProductTier.VanillaB];

        List<ProductIAPCurrencyPremium> c = ProductManager.s_products_iap_per_tier[ProductTier.VanillaC];
        c.Clear();

        for (int i = 0; i < a.Count; i++)
        {
            if (a[i].ProductVariant == ProductCoupon.Target)
            {
                c.Add(ProductCoupon.DiscountProduct);
            }
            else
            {
                c.Add(a[i]);
            }
        }
    }

    /// <summary>
    /// Local price divided by the premium amount granted; returns 0 for a null product, an empty
    /// display price, a zero amount, or a price amount that double.TryParse cannot read under the
    /// current culture. For example "4.99" for 500 units gives about 0.00998.
    /// </summary>
    private static double calculate_price_per_product_iap(ProductIAP product)
    {
        if (product == null || string.IsNullOrEmpty(product.DisplayPrice))
        {
            return 0.0;
        }

        double amount = product.get_amount(PlayerResourceType.CurrencyPremium, true, true);

        if (amount == 0.0)
        {
            return 0.0;
        }

        if (Application.isEditor)
        {
            // In the editor the store price is not used; the One tier's 0.99 is divided by the
            // amount instead.
            return ProductManager.USD_PRICE[PriceTier.One] / amount;
        }

        double price_amount = 0.0;

        if (!double.TryParse(product.DisplayPriceAmount, out price_amount))
        {
            return 0.0;
        }

        return price_amount / amount;
    }

    /// <summary>
    /// Rebuilds both history arrays from the saved "|"-separated strings, filling from slot 0 and
    /// advancing the static indices.
    /// </summary>
    private static void load_purchase_history()
    {
        s_purchase_history = new ProductBase[ABVariables.NOTIFICATIONS_SPENDING_HABITS_WINDOW.Value];
        s_purchase_history_receipts = new string[s_purchase_history.Length];

        { // receipts
            string   receipts_string = SaveSystem.get_string(SAVE_KEY_PURCHASE_HISTORY_RECEIPTS, string.Empty);
            string[] items = receipts_string.Split('|');

            foreach (string item in items)
            {
                // Empty pieces are skipped; these include the empty strings that null slots become
                // when the receipts are joined for saving.
                if (!string.IsNullOrEmpty(item))
                {
                    s_purchase_history_receipts[s_purchase_history_receipts_index++] = item;
                }
            }
        }

        {
            string purchase_history = SaveSystem.get_string(SAVE_KEY_PURCHASE_HISTORY, string.Empty);
            string[] s = purchase_history.Split('|');

            for (int i = 0; i < s.Length; i++)
            {
                // Saved keys that match no product are skipped; the saved string ends with "|", so
                // its last piece is always empty.
                ProductBase p = ProductManager.get_product(s[i]);

                if (p == null)
                {
                    continue;
                }

                s_purchase_history[ProductManager.s_purchase_history_index++] = p;
            }
        }
    }

    /// <summary>
    /// Appends a purchase to both histories, saves them, and recomputes ProductSpendingType from
    /// the premium-currency spending in the window.
    /// </summary>
    private static void update_purchase_history(ProductBase new_product)
    {
        int cap = ABVariables.NOTIFICATIONS_SPENDING_HABITS_WINDOW.Value;

        //clamp incase we're doing a comparison with the previous array size after we updated it via remote config
        ProductManager.s_purchase_history_receipts_index = Mathf.Clamp(ProductManager.s_purchase_history_receipts_index, 0, cap - 1);
        ProductManager.s_purchase_history_index = Mathf.Clamp(ProductManager.s_purchase_history_index, 0, cap - 1);

        string receipt =  build_receipt(new_product);

        // Once the index reaches the last slot it stays there: each new receipt is written into a
        // new array whose other slots are the old array moved left by one.
        if (ProductManager.s_purchase_history_receipts_index == cap - 1)
        {
            string[] receipts = new string[cap];
            Array.Copy(ProductManager.s_purchase_history_receipts, 1, receipts, 0, cap - 1);
            ProductManager.s_purchase_history_receipts = receipts;
            ProductManager.s_purchase_history_receipts[ProductManager.s_purchase_history_receipts_index] = receipt;
        }
        else
        {
            ProductManager.s_purchase_history_receipts[ProductManager.s_purchase_history_receipts_index++] = receipt;
        }

        // string.Join writes null slots as empty strings, which load_purchase_history skips.
        SaveSystem.set_string(SAVE_KEY_PURCHASE_HISTORY_RECEIPTS, string.Join("|", ProductManager.s_purchase_history_receipts));

        if (ProductManager.s_purchase_history_index == cap - 1)
        {
            //if we're at the top, shift everything to the left and cap it off by placing the new product at the end
            ProductBase[] products = new ProductBase[cap];
            Array.Copy(ProductManager.s_purchase_history, 1, products, 0, cap - 1);
            ProductManager.s_purchase_history = products;
            ProductManager.s_purchase_history[ProductManager.s_purchase_history_index] = new_product;
        }
        else
        {
            ProductManager.s_purchase_history[ProductManager.s_purchase_history_index++] = new_product;
        }

        // Only a starting capacity for the StringBuilder, based on this product's key length.
        StringBuilder sb_product_history = new StringBuilder(cap * new_product.SaveKeyBase.Length);

        //used to calculate highest spending category
        Dictionary<ProductSpendingType, double> products_spent = new Dictionary<ProductSpendingType, double>(EnumList.PRODUCT_SPENDING_TYPE.Length);
        ProductIAPCurrencyPremium iap_product = null;
        double total = 0;

        for (int i = 0; i < EnumList.PRODUCT_SPENDING_TYPE.Length; i++)
        {
            ProductSpendingType pst = EnumList.PRODUCT_SPENDING_TYPE[i];
            products_spent[pst] = 0.0;
        }

        // Walks slots 0 to s_purchase_history_index - 1, writing each product's key followed by
        // "|" and totalling what was paid in premium currency per spending type.
        for (int i = 0; i < ProductManager.s_purchase_history_index; i++)
        {
            if (ProductManager.s_purchase_history[i] == null)
            {
                continue;
            }

            sb_product_history.Append(ProductManager.s_purchase_history[i].SaveKeyBase);
            sb_product_history.Append('|');

            ProductBase p = ProductManager.s_purchase_history[i];

            if (p is ProductIAPCurrencyPremium)
            {
                // A premium IAP anywhere in the window makes its spending type win below; with
                // several IAPs, the one in the highest slot scanned wins.
                iap_product = p as ProductIAPCurrencyPremium;
            }
            else
            {
                ProductStandard ps = p as ProductStandard;

                // Only products priced in premium currency add to the totals; other currencies and
                // non-standard products add nothing.
                if (ps == null || ps.Price.PlayerResourceType != PlayerResourceType.CurrencyPremium)
                {
                    continue;
                }

                double amount = ps.Price.Amount;
                total += amount;
                products_spent[p.ProductSpendingType] += amount;
            }
        }

        SaveSystem.set_string(SAVE_KEY_PURCHASE_HISTORY, sb_product_history.ToString());

        if (iap_product != null)
        {
            ProductManager.ProductSpendingType = iap_product.ProductSpendingType;
        }
        else if (total == 0)
        {
            // With no IAP and no premium spending in the window, the type becomes Invalid.
            ProductSpendingType = ProductSpendingType.Invalid;
        }
        else
        {
            // The first type in EnumList order whose share reaches SPENDING_THRESHOLD wins, e.g.
            // 200 of 300 is 0.67; if no type reaches it, the saved type stays as it was.
            for (int i = 0; i < EnumList.PRODUCT_SPENDING_TYPE.Length; i++)
            {
                ProductSpendingType pst = EnumList.PRODUCT_SPENDING_TYPE[i];

                if (products_spent[pst] / total >= SPENDING_THRESHOLD)
                {
                    ProductSpendingType = pst;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Builds a one-line text receipt for the history. IAPs show name, variant, amount, display
    /// price and USD ("??" without an offer). The other known types show a type label, name, price
    /// and unit, with the variant in brackets only when it differs from the name; unknown types
    /// show the runtime type and name.
    /// </summary>
    private static string build_receipt(ProductBase product)
    {
        if (product == null)
        {
            return null;
        }

        string type       = null;
        string name       = null;
        string price      = null;
        string price_unit = null;
        string variant    = null;

        if (product is ProductIAPCurrencyPremium)
        {
            ProductIAPCurrencyPremium product_iap = product as ProductIAPCurrencyPremium;
            string usd = product_iap.Offer != null ? product_iap.Offer.USDPrice : "??"; 
            variant = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[product_iap.ProductVariant];

            return string.Format("IAP: {0} [{1}] Amount: {2} Price: {3} USD: {4}",
                product_iap.DisplayName,
                variant,
                product_iap.get_amount(PlayerResourceType.CurrencyPremium, true, true),
                product_iap.DisplayPrice,
                usd);
        }
        else if (product is ProductAdvisorGachaSpin)
        {
            ProductAdvisorGachaSpin product_gacha = product as ProductAdvisorGachaSpin;
            type           = ProductManager.RECEIPT_TYPE_GACHA;
            name           = product_gacha.DisplayName;
            price          = product_gacha.Price.Amount.ToString();
            price_unit     = EnumCache.PLAYER_RESOURCE_TYPE[product_gacha.Price.PlayerResourceType];
            variant        = EnumCache.TIER_TYPE[product_gacha.TierType];
        }
        else if (product is ProductStandardPlayerResource)
        {
            ProductStandardPlayerResource product_psr = product as ProductStandardPlayerResource;
            type           = ProductManager.RECEIPT_TYPE_PLAYER_RESOURCE;
            name           = product_psr.DisplayName;
            price          = product_psr.Price.Amount.ToString();
            price_unit     = EnumCache.PLAYER_RESOURCE_TYPE[product_psr.Price.PlayerResourceType];
            variant        = EnumCache.PRODUCT_STANDARD_PLAYER_RESOURCE[product_psr.ProductVariant];
        }
        else if (product is ProductFestivalCrate)
        {
            ProductFestivalCrate product_festival = product as ProductFestivalCrate;
            type           = ProductManager.RECEIPT_TYPE_FESTIVAL;
            name           = product_festival.DisplayName;
            price          = product_festival.Price.Amount.ToString();
            price_unit     = EnumCache.PLAYER_RESOURCE_TYPE[product_festival.Price.PlayerResourceType];
            variant        = EnumCache.TIER_TYPE[product_festival.TierType];
        }
        else if (product is ProductRewardCrate)
        {
            ProductRewardCrate product_crate = product as ProductRewardCrate;
            type           = ProductManager.RECEIPT_TYPE_REWARD_CRATE;
            name           = product_crate.DisplayName;
            price          = product_crate.Price.Amount.ToString();
            price_unit     = EnumCache.PLAYER_RESOURCE_TYPE[product_crate.Price.PlayerResourceType];
            variant        = EnumCache.TIER_TYPE[product_crate.TierType];
        }
        else if (product is ProductShop)
        {
            ProductShop product_shop = product as ProductShop;
            type                 = ProductManager.RECEIPT_TYPE_SHOP;
            name                 = product_shop.DisplayName;
            price                = product_shop.Price.Amount.ToString();
            price_unit           = EnumCache.PLAYER_RESOURCE_TYPE[product_shop.Price.PlayerResourceType];
            variant              = EnumCache.PRODUCT_SHOP_VARIANT[product_shop.ProductVariant];
        }

        if (string.IsNullOrEmpty(type))
        {
            return string.Format("{0}: {1}", product.GetType(), product.DisplayName);
        }

        if (variant == name)
        {
            return string.Format("{0}: {1} Price: {2} {3}", type, name, price, price_unit);
        }
        else
        {
            return string.Format("{0}: {1} [{2}] Price: {3} {4}", type, name, variant, price, price_unit);
        }
    }

    private static void validate_price_tiers()
    {
        // On the first run, when tier Zero has no saved price, each tier Zero to Six gets its
        // current and highest price tier from the matching SHOP_IAP_PACK_PRICE_TIER_START entry,
        // with unparsable entries giving One.
        if (!SaveSystem.has_key(ProductManager.SAVE_KEY_IAP_PRICE_TIER[ProductTier.Zero], SaveKeyType.Other))
        {
            for (int i = 0; i <= (int)ProductTier.Six; i++)
            {
                ProductTier pt = (ProductTier)i;
                PriceTier min_max_tier = ProductManager.get_price_tier(ABVariables.SHOP_IAP_PACK_PRICE_TIER_START[i].Value);
                SaveSystem.set_enum<PriceTier>(ProductManager.SAVE_KEY_IAP_PRICE_TIER[pt], min_max_tier);
                SaveSystem.set_enum<PriceTier>(ProductManager.SAVE_KEY_IAP_PRICE_TIER_MAX[pt], min_max_tier);
            }
            return;
        }

        //if we havent purchased an iap we dont need to validate anything
        if (!HasPurchasedProductIAP)
        {
            return;
        }

        // For payers, tier Zero should sit one step above the tier of the largest USD amount ever
        // paid; e.g. 9.99 gives Ten, so Zero should be the value after Ten.
        PriceTier current_max = ProductManager.get_price_tier(ProductManager.HighestIAPUSD);
        PriceTier current_first_tier = ProductManager.get_price_tier(ProductTier.Zero);
        PriceTier desired_first_tier = current_max + 1;

        // Only a tier Zero above that target triggers a reset; a lower one is left alone.
        if (current_first_tier > desired_first_tier)
        {
            //delete all tier adjustment save keys
            foreach (KeyValuePair<ProductTier, string> p in ProductManager.SAVE_KEY_IAP_PRICE_TIER)
            {
                SaveSystem.delete_key(p.Value, SaveKeyType.Other);
            }

            foreach (KeyValuePair<ProductTier, string> p in ProductManager.SAVE_KEY_IAP_PRICE_TIER_MAX)
            {
                SaveSystem.delete_key(p.Value, SaveKeyType.Other);
            }

            // After the keys are deleted, tiers One to Six read back as PriceTier.One, and Zero is
            // written fresh, which also sets its new maximum.
            set_price_tier(ProductTier.Zero, desired_first_tier);
        }
    }

    // NOTE: allows us to change the price tier at our discretion, 
    private static void set_price_tier(ProductTier product_tier, PriceTier price_tier)
    {
        PriceTier price_max = SaveSystem.get_enum<PriceTier>(ProductManager.SAVE_KEY_IAP_PRICE_TIER_MAX[product_tier], PriceTier.One);
        PriceTier temp = GameHelperTycoon.max<PriceTier>(price_tier, price_max - ABVariables.SHOP_IAP_PACK_TIER_FALLBACK_LIMIT.Value);
        temp = GameHelperTycoon.max<PriceTier>(PriceTier.One, temp);
        temp = GameHelperTycoon.min<PriceTier>(temp, PriceTier.Hundred);

        SaveSystem.set_enum<PriceTier>(SAVE_KEY_IAP_PRICE_TIER[product_tier], temp);

        if (temp > SaveSystem.get_enum<PriceTier>(SAVE_KEY_IAP_PRICE_TIER_MAX[product_tier], PriceTier.One))
        {
            SaveSystem.set_enum<PriceTier>(SAVE_KEY_IAP_PRICE_TIER_MAX[product_tier], temp);
        }
    }

    /// <summary>
    /// A new sale starts unused until a premium IAP is bought during it.
    /// </summary>
    private static void on_currency_premium_sale_started_listener()
    {
        ProductManager.UtilizedLastSale = false;
    }

    private static void on_currency_premium_sale_ended_listener()
    {
        if (!ProductManager.UtilizedLastSale)
        {
            NumSalesIgnored++;
        }
        else
        {
            NumSalesIgnored = 0;
        }
    }

    /// <summary>
    /// Emptying VanillaC makes the next get_vanilla_iap_currency_premium call rebuild it for the
    /// new coupon.
    /// </summary>
    private static void on_product_coupon_start_listener()
    {
        ProductManager.s_products_iap_per_tier[ProductTier.VanillaC].Clear();
    }

    /// <summary>
    /// Runs for every purchase, updating the history first; premium IAPs go on to update payer
    /// state, start the pack cooldown and move the price tiers up.
    /// </summary>
    private static void on_product_purchased_listener(ProductBase product, ProductSource source)
    {
        update_purchase_history(product);

        ProductIAPCurrencyPremium product_iap = product as ProductIAPCurrencyPremium;

        if (product_iap == null)
        {
            return;
        }

        ProductManager.HasPurchasedProductIAP = true;
        ProductManager.LastPurchaseSession = Main.Session;
        ProductManager.LastPurchaseTime = Main.CurrentTime;
        // Resetting the score also restarts the latency timer, so no price decay applies right
        // after a purchase.
        ProductManager.LatencyScore = 0;

        // Starts the pack cycle timer at the same cooldown that IsCurrencyPremiumPackAvailable
        // measures from LastPurchaseTime, so packs come back and reroll together.
        SaveSystem.set_double(SAVE_KEY_IAP_TIMER,  Main.CurrentTime + ABVariables.SHOP_IAP_PACK_DISABLE_COOLDOWN.Value);

        float usd = 0F;

        // The USD tallies change only when the offer's USDPrice parses as a float; the local
        // display price is not used here.
        if (float.TryParse(product_iap.Offer.USDPrice, out usd))
        {
            ProductManager.HighestIAPUSD = Mathf.Max(ProductManager.HighestIAPUSD, usd);
            ProductManager.TotalIAPUSD += usd;
        }

        if (IAPHelper.IsSaleActive)
        {
            ProductManager.NumSalesIgnored = 0;
            ProductManager.UtilizedLastSale = true;
        }

        //move ProductTier.Zero up by one price tier (thaught is if they bought this product some future product in a higher price tier should be more relevant)
        PriceTier current_max_tier = ProductManager.get_price_tier(ProductManager.HighestIAPUSD);
        PriceTier desired_max_tier = GameHelperTycoon.min<PriceTier>(current_max_tier + 1, PriceTier.Hundred);
        // The shift is how far Zero's target lies above Zero's old tier, taken before Zero is
        // rewritten; e.g. Zero at Two with a target of Ten gives the enum distance from Two to
        // Ten.
        int shift_by = (int)desired_max_tier - (int)ProductManager.get_price_tier(ProductTier.Zero);
        ProductManager.set_price_tier(ProductTier.Zero, desired_max_tier);

        if (shift_by <= 0)
        {
            return;  //if it's 0 its means our max price point IAP is the same as what we just purchased, it would be pointless to shift the other tiers over by -1
        }

        // we do not shift ProductTier.Zero because that would push the price point too early (players are suppose to wait one week), instead we offer more
        // meaningful products set at higher price points so things feel more relevant
        for (int i = 1; i <= (int)ProductTier.Six; i++)
        {
            ProductTier pt = (ProductTier)i;
            PriceTier pt_pt = ProductManager.get_price_tier(pt);
            // Each tier One to Six moves up by the same distance, with set_price_tier holding the
            // result at Hundred or below and raising each tier's maximum.
            ProductManager.set_price_tier(pt, pt_pt + shift_by);
        }
    }

    #endregion
}
