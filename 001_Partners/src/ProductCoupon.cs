/*
 * Runs a single timed coupon for premium-currency IAP products, either buy-one-get-one or a
 * discounted product, with its state persisted in the save system. setup registers three listeners
 * for gacha advisors, IAP purchases and reward crates. Each listener arms a random threshold above
 * its current count and calls select_coupon once the remaining count reaches zero. select_coupon
 * checks AB-variable gates, picks a type and price tier, and calls start, which stores the coupon
 * for 24 hours. A matching purchase consumes it, and consuming or expiry resets it and pushes the
 * cooldown out, which blocks arming new thresholds.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public static class ProductCoupon {
    const string SAVE_KEY_COUPON_SOURCE         = "ProductCoupon::CouponSource";
    const string SAVE_KEY_COUPON_TYPE           = "ProductCoupon::CouponType";
    const string SAVE_KEY_NUM_COUPONS_OFFERED   = "ProductCoupon::NumCouponsUsed";
    const string SAVE_KEY_NUM_COUPONS_USED      = "ProductCoupon::NumCouponsOffered";
    
    const string SAVE_KEY_NUM_ADVISOR           = "ProductCoupon::NumAdvisor";
    const string SAVE_KEY_NUM_IAP               = "ProductCoupon::NumIAP";
    const string SAVE_KEY_NUM_REWARD_CRATE      = "ProductCoupon::NumReward";
    const string SAVE_KEY_PRODUCT_VARIANT       = "ProductCoupon::ProductVariant";
    const string SAVE_KEY_TIME_COOLDOWN         = "ProductCoupon::TimeCooldown";
    const string SAVE_KEY_TIME_END              = "ProductCoupon::TimeEnd";

    public static event Action<ProductIAPCurrencyPremium> on_product_coupon_claimed_event = null;
    public static event Action                      on_product_coupon_start_event   = null;
    
    /// <summary>
    /// Weights are read live through CouponWeight.Weight, so a type disabled by its AB variable
    /// gets weight 0.
    /// </summary>
    static CouponWeight[] s_coupon_weights = new CouponWeight[] {
        new CouponWeight() { CouponType = CouponType.BOGO },
        new CouponWeight() { CouponType = CouponType.Discount }
    };
    
    
    /// <summary>
    /// Not persisted; setup and start look it up again from Target.
    /// </summary>
    public static ProductIAPCurrencyPremium DiscountProduct { get; private set; }
    public static CouponSource              CouponSource    { get { return SaveSystem.get_enum<CouponSource>(SAVE_KEY_COUPON_SOURCE, CouponSource.Invalid); }      private set { SaveSystem.set_enum(SAVE_KEY_COUPON_SOURCE, value);} }
    public static CouponType                CouponType      { get { return SaveSystem.get_enum<CouponType>(SAVE_KEY_COUPON_TYPE, CouponType.Invalid); }          private set { SaveSystem.set_enum(SAVE_KEY_COUPON_TYPE, value);} }
    public static ProductIAPCurrencyPremium.Variant Target  { get { return SaveSystem.get_enum<ProductIAPCurrencyPremium.Variant>(SAVE_KEY_PRODUCT_VARIANT, ProductIAPCurrencyPremium.Variant.Invalid); }  private set { SaveSystem.set_enum(SAVE_KEY_PRODUCT_VARIANT, value);} }
    public static int                       NumCouponsOffered            { get { return SaveSystem.get_int(SAVE_KEY_NUM_COUPONS_OFFERED, 0); }          private set { SaveSystem.set_int(SAVE_KEY_NUM_COUPONS_OFFERED, value);} }
    public static int                       NumCouponsUsed               { get { return SaveSystem.get_int(SAVE_KEY_NUM_COUPONS_USED, 0); }             private set { SaveSystem.set_int(SAVE_KEY_NUM_COUPONS_USED, value);} }
    public static int                       NumAdvisors                { get { return SaveSystem.get_int(SAVE_KEY_NUM_ADVISOR, int.MaxValue); }          private set { SaveSystem.set_int(SAVE_KEY_NUM_ADVISOR, value);} }
    /// <summary>
    /// The setter writes only while the key is absent, so an armed threshold holds until start
    /// deletes the key.
    /// </summary>
    public static int                       NumIAP                { get { return SaveSystem.get_int(SAVE_KEY_NUM_IAP, int.MaxValue); }              private set { if(SaveSystem.has_key(SAVE_KEY_NUM_IAP) == false ) SaveSystem.set_int(SAVE_KEY_NUM_IAP, value); } }
    public static int                       NumRewardCrates       { get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARD_CRATE, int.MaxValue); }          private set { if(SaveSystem.has_key(SAVE_KEY_NUM_REWARD_CRATE) == false ) SaveSystem.set_int(SAVE_KEY_NUM_REWARD_CRATE, value); } }

    /// <summary>
    /// Threshold minus current count: armed at 12 with 9 spins gives 3. With the feature flag off
    /// or no threshold armed it returns int.MaxValue, so no coupon triggers from this source.
    /// </summary>
    public static int                       RemainingAdvisors          { get {
            if(((ABVariable<bool>)ABVariables.COUPON_ADVISORS).Value == true && SaveSystem.has_key(SAVE_KEY_NUM_ADVISOR)) {
                return NumAdvisors - Statistics.get_num_gacha_spins();
            }
            return int.MaxValue;
    } }
    public static int                       RemainingIAP              { get {
            if(((ABVariable<bool>)ABVariables.COUPON_IAP).Value == true && SaveSystem.has_key(SAVE_KEY_NUM_IAP)) {
                return NumIAP - ProductManager.num_purchases<ProductIAPCurrencyPremium>();
            }
            return int.MaxValue;
        } }
    public static int                       RemainingRewardCrates     { get {
            if(((ABVariable<bool>)ABVariables.COUPON_REWARD_CRATES).Value == true && SaveSystem.has_key(SAVE_KEY_NUM_REWARD_CRATE)) {
                return NumRewardCrates - Statistics.NumRewardCrates;
            }
            return int.MaxValue;
        } }

    public static double                    EndTime                { get { return  SaveSystem.get_double(SAVE_KEY_TIME_END, 0d); }             private set { SaveSystem.set_double(SAVE_KEY_TIME_END, value);} }
    public static double                    Cooldown               { get { return  SaveSystem.get_double(SAVE_KEY_TIME_COOLDOWN, 0d); }        private set { SaveSystem.set_double(SAVE_KEY_TIME_COOLDOWN, value);} }
    /// <summary>
    /// Requires a set type, a target for BOGO, a looked-up product for Discount, and time left;
    /// reading SecondsRemaining can reset an expired coupon as a side effect.
    /// </summary>
    public static bool                      IsAvailable            { get { return (CouponType != CouponType.Invalid) && (CouponType != CouponType.BOGO || Target != ProductIAPCurrencyPremium.Variant.Invalid) && (CouponType != CouponType.Discount || DiscountProduct != null) && SecondsRemaining > 0; } }
    public static bool                      IsOnCooldown           { get { return Cooldown > Main.CurrentTime; } }
    /// <summary>
    /// Expiry is noticed lazily here: once EndTime has passed with a coupon still set, reset()
    /// clears it and moves the cooldown to at least EndTime plus COUPON_COOLDOWN_NEXT.
    /// </summary>
    public static double                    SecondsRemaining       { get { if(EndTime > Main.CurrentTime) { return EndTime - Main.CurrentTime; } if(CouponType != CouponType.Invalid) { reset(); } return 0d; } }


    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void debug_end_early(double seconds) {
        EndTime = (Main.CurrentTime + seconds);
    }
    public static void setup() {
        add_listeners();
        
        // A zero cooldown means none was ever saved, so the install cooldown is applied once.
        if(Cooldown == 0d) {
            Cooldown = (Main.CurrentTime + ABVariables.COUPON_COOLDOWN_INSTALL.Value);
        }
        
        if(SecondsRemaining <= 0) {
            return;
        }
        
        if(CouponType == CouponType.BOGO) {
            return;
        }
        
        // DiscountProduct isn't saved, so a running Discount coupon must find it again; if it
        // can't, the coupon is dropped without adding cooldown.
        DiscountProduct = ProductManager.get_discounted_product(Target);
        if(DiscountProduct == null) {
            reset(true);
        }
    }
    public static void start(ProductIAPCurrencyPremium.Variant product_variant, CouponType coupon_type, CouponSource coupon_source) {
        DiscountProduct = null;
        CouponSource    = coupon_source;
        CouponType      = coupon_type;
        Target          = product_variant;
        // The coupon lasts 86400 seconds from now.
        EndTime         = (Main.CurrentTime + TimeSpan.FromHours(24).TotalSeconds);

        var product = ProductManager.get_product(Target);
        // An unknown variant clears the coupon with clear_end_time, so no cooldown is charged for
        // it.
        if(product == null) {
            reset(true);
            return;
        }

        if(CouponType == CouponType.Discount) {
            DiscountProduct = ProductManager.get_discounted_product(Target);
            if(DiscountProduct == null) {
                reset(true);
                return;
            }
        }
        
        // Deleting the thresholds lets every source re-arm from fresh counts; NumIAP and
        // NumRewardCrates only accept a new value once their key is gone.
        SaveSystem.delete_key(SAVE_KEY_NUM_ADVISOR);
        SaveSystem.delete_key(SAVE_KEY_NUM_IAP);
        SaveSystem.delete_key(SAVE_KEY_NUM_REWARD_CRATE);
        
        NumCouponsOffered++;
        if(on_product_coupon_start_event != null) {
            on_product_coupon_start_event();
        }
    }

    /// <summary>
    /// With clear_end_time the coupon is cancelled and the cooldown is left alone; otherwise
    /// EndTime stays and Cooldown becomes at least EndTime plus COUPON_COOLDOWN_NEXT, e.g. EndTime
    /// 1000 and 600 give 1600 unless it is already later.
    /// </summary>
    static void reset(bool clear_end_time = false) {
        if(DiscountProduct != null) {
            // Hides the discounted product before the coupon's fields are cleared.
            DiscountProduct.IsAvailable = false;
        }
        CouponSource = CouponSource.Invalid;
        CouponType = CouponType.Invalid;
        Target = ProductIAPCurrencyPremium.Variant.Invalid;
        if(clear_end_time) {
            EndTime = 0d;
        } else {
            Cooldown = Math.Max(Cooldown, EndTime + ABVariables.COUPON_COOLDOWN_NEXT.Value);
        }
    }
    /// <summary>
    /// Gives no coupon when one is active, both types are disabled, the player level is too low, or
    /// a currency sale runs while coupons during sales are off.
    /// </summary>
    static void select_coupon(CouponSource coupon_source) {
        if(IsAvailable == true) {
            return;
        }

        if(!((ABVariable<bool>)ABVariables.COUPON_AVAILABILITY_BOGO).Value && !((ABVariable<bool>)ABVariables.COUPON_AVAILABILITY_DISCOUNT).Value) {
            return;
        }

        if(PlayerManager.Level < ABVariables.COUPON_REQUIRED_LEVEL.Value) {
            return;
        }

        if(CurrencyPremiumSale.IsAvailable && !((ABVariable<bool>)ABVariables.COUPON_DURING_SALE).Value) {
            return;
        }

        CouponType coupon_type = CouponType.Invalid;

        // The first coupon ever offered can be forced by name through COUPON_FIRST_TYPE, parsed
        // case-insensitively; a name that fails to parse falls back to the weighted pick.
        if( (NumCouponsOffered == 0) && !string.IsNullOrEmpty(ABVariables.COUPON_FIRST_TYPE.Value) ) {
            try {
                coupon_type = (CouponType) Enum.Parse(typeof(CouponType), ABVariables.COUPON_FIRST_TYPE.Value, true);
            } catch {
                coupon_type = CouponType.Invalid;
            }
        }
            
        if(coupon_type == CouponType.Invalid) {
            // A null pick from the weighted helper ends selection with no coupon.
            CouponWeight coupon_weight = WeightedObjectHelper.get_random_weighted_entry(s_coupon_weights);
            if(coupon_weight == null) {
                return;
            }

            coupon_type = coupon_weight.CouponType;
        }
        
        if(coupon_type == CouponType.Invalid) {
            return;
        }
        
        var iap_products = ProductManager.get_vanilla_iap_currency_premium();

        // The tier starts from the ProductTier.Zero price tier, Discount raises it to at least
        // Ten, then the per-type offset is added with the result capped at Hundred.
        var iap_product_price_tier = ProductManager.get_price_tier(ProductTier.Zero);
        if((coupon_type == CouponType.Discount) && (iap_product_price_tier < PriceTier.Ten)) {
            iap_product_price_tier = PriceTier.Ten;
        }

        var iap_product_tier_step = ((coupon_type == CouponType.BOGO) ? (ABVariables.COUPON_PRICE_TIER_OFFSET_BOGO.Value) : (ABVariables.COUPON_PRICE_TIER_OFFSET_DISCOUNT.Value));
        if((iap_product_price_tier + iap_product_tier_step) < PriceTier.Hundred) {
            iap_product_price_tier += iap_product_tier_step;
        } else {
            iap_product_price_tier = PriceTier.Hundred;
        }

        var iap_product = ProductIAPCurrencyPremium.get_product(iap_products, iap_product_price_tier);

        // No product at the chosen tier means no coupon is started.
        if(iap_product == null) {
            return;
        }
        
        start(iap_product.ProductVariant, coupon_type, coupon_source);
    }
    static void consume_coupon(ProductIAPCurrencyPremium product) {
        if(product == null) {
            return;
        }

        bool can_use_coupon = false;
        // BOGO grants the bought product's premium amount a second time when its variant is the
        // target; Discount counts only if the bought product is the discounted one, and any other
        // purchase leaves the coupon active.
        if(CouponType == CouponType.BOGO && product.ProductVariant == Target) {
            PlayerResourceManager.add_amount(PlayerResourceType.CurrencyPremium, product.get_amount(PlayerResourceType.CurrencyPremium), PlayerResourceSource.IAP);
            can_use_coupon = true;
        } else if(product == DiscountProduct) {
            can_use_coupon = true;
        }

        if(!can_use_coupon) {
            return;
        }

        if(on_product_coupon_claimed_event != null) {
            on_product_coupon_claimed_event(product);
        }
        
        NumCouponsUsed++;
        // Resets without clearing EndTime, so the cooldown runs to the end time plus
        // COUPON_COOLDOWN_NEXT.
        reset(false);
    }
    static void add_listeners() {
        AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
        ProductBase.on_purchased_event += on_product_purchase_listener;
        RewardBase.on_reward_claim_event += on_reward_claim_listener;
    }
    static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source) {
        // Only advisors from sources ordered from GachaBronze to GoldEmpire, both ends included,
        // count toward the threshold.
        if(source < AdvisorSource.GachaBronze || source > AdvisorSource.GoldEmpire) {
            return;
        }

        if(RemainingAdvisors <= 0) {
            select_coupon(CouponSource.Advisor);
        } else if(!SaveSystem.has_key(SAVE_KEY_NUM_ADVISOR) && !IsOnCooldown) {
            // Arms the threshold at the current spin count plus a random offset; integer
            // Random.Range excludes the max, so min 5 and max 10 give 5 to 9.
            NumAdvisors = Statistics.get_num_gacha_spins() + UnityEngine.Random.Range(ABVariables.COUPON_ADVISORS_MIN.Value, ABVariables.COUPON_ADVISORS_MAX.Value);
        }
    }
    static void on_product_purchase_listener(ProductBase product, ProductSource source) {
        // Only IAP products matter; while a coupon is active, a non-premium IAP casts to null and
        // consume_coupon ignores it.
        if(!(product is ProductIAP)) {
            return;
        }
        
        if(IsAvailable) {
            consume_coupon(product as ProductIAPCurrencyPremium);
        } else if(RemainingIAP <= 0 || (NumCouponsOffered == 0 && ((ABVariable<bool>)ABVariables.COUPON_IAP_FIRST_PURCHASE).Value == true)) {
            select_coupon(CouponSource.IAP);
        } else if(SaveSystem.has_key(SAVE_KEY_TIME_COOLDOWN) && !SaveSystem.has_key(SAVE_KEY_NUM_IAP) && !IsOnCooldown) {
            NumIAP = ProductManager.num_purchases<ProductIAPCurrencyPremium>() + UnityEngine.Random.Range(ABVariables.COUPON_IAP_MIN.Value, ABVariables.COUPON_IAP_MAX.Value);
        }
        // Every IAP purchase, whichever branch ran, pushes the cooldown to at least now plus
        // COUPON_IAP_COOLDOWN.
        Cooldown = Math.Max(Cooldown, Main.CurrentTime + ABVariables.COUPON_IAP_COOLDOWN.Value);
    }
    static void on_reward_claim_listener(RewardBase reward) {
        // Each claimed reward is treated like an advisor: trigger at the threshold, otherwise arm
        // one if none exists and the cooldown has passed.
        if(RemainingRewardCrates <= 0) {
            select_coupon(CouponSource.RewardCrate);
        } else if(!SaveSystem.has_key(SAVE_KEY_NUM_REWARD_CRATE) && !IsOnCooldown) {
            NumRewardCrates = Statistics.NumRewardCrates + UnityEngine.Random.Range(ABVariables.COUPON_REWARD_CRATES_MIN.Value, ABVariables.COUPON_REWARD_CRATES_MAX.Value);
        }
    }

    /// <summary>
    /// Adapts a coupon type to the weighted random picker; types with no case below weigh 0.
    /// </summary>
    class CouponWeight : IWeightedObject {
        public CouponType CouponType { get; set; }
        
        public int Weight { get {
                switch(CouponType) {
                    case CouponType.BOGO:       { return ((ABVariable<bool>)ABVariables.COUPON_AVAILABILITY_BOGO).Value ? ABVariables.COUPON_WEIGHT_BOGO.Value : 0; }
                    case CouponType.Discount:   { return ((ABVariable<bool>)ABVariables.COUPON_AVAILABILITY_DISCOUNT).Value ? ABVariables.COUPON_WEIGHT_DISCOUNT.Value : 0; }
                }
                return 0;
            }
        }
    }
}
