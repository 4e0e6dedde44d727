/*
 * Base for purchasable products: holds inspector settings such as display name, sort weight and
 * deal badges, and keeps each product's purchase history in the save system. setup must run before
 * any purchase count or date is read or written, because it builds those save keys from the
 * save-key base and then calls localize_strings. finalize_purchase activates the gift components
 * on the same object and, for real purchases, bumps the sale or non-sale counter and date before
 * raising on_purchased_event. Subclasses can override IsOnSale, LineageType, DisplayName, refresh,
 * localize_strings and the purchase step itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class ProductBase : MonoBehaviour, ISortable {
    [SerializeField] protected ProductSpendingType m_spending_type = ProductSpendingType.Misc;
    [SerializeField] ResourceID                    m_widget_id;
    [SerializeField] string                        m_display_name;
    [SerializeField] protected string              m_save_key_base;
    [SerializeField] int                           m_sort_weight;
    [SerializeField] bool               m_best_deal = false;
    [SerializeField] bool               m_most_popular = false;
    /// <summary>
    /// Filled by subclasses in localize_strings; while null or empty, DisplayName falls back to
    /// m_display_name.
    /// </summary>
    protected string                    m_display_name_localized;

    List<GiftWithPurchase>              m_gifts;
    string                              m_save_key_num_purchases_no_sale;
    string                              m_save_key_num_purchases_sale;
    string                              m_save_key_last_purchase_date_no_sale;
    string                              m_save_key_last_purchase_date_sale;
    
    
    /// <summary>
    /// Raised after each non-gift purchase with the product and where it was bought; ProductCoupon
    /// subscribes here.
    /// </summary>
    public static System.Action<ProductBase, ProductSource> on_purchased_event = null;
    public ProductSpendingType ProductSpendingType { get { return m_spending_type; } }
    public virtual LineageType LineageType { get { return LineageType.Invalid; } }
    public ResourceID          WidgetID                           { get { return m_widget_id; } }
    public virtual string      DisplayName                        { get {
        if(string.IsNullOrEmpty(m_display_name_localized)) {
            return m_display_name;
        }
        return m_display_name_localized;
    } }
    public bool IsBestDeal                                        { get { return m_best_deal; } set {m_best_deal = value; } } 
    public bool IsPopular                                        { get { return m_most_popular; } set {m_most_popular = value; } } 
    public int                 SortWeight                         { get { return m_sort_weight; } set { m_sort_weight = value; } }
    public string              SaveKeyBase                        { get { return m_save_key_base; } }
    /// <summary>
    /// The save-key base doubles as the unique ID, so two products with the same base would also
    /// share purchase history.
    /// </summary>
    public string              UniqueID                           { get { return SaveKeyBase; } }
    public int                 NumPurchasesNoSale                 { get { return SaveSystem.get_int(m_save_key_num_purchases_no_sale, 0); }     private set { SaveSystem.set_int(m_save_key_num_purchases_no_sale, value); } }
    public int                 NumPurchasesSale                   { get { return SaveSystem.get_int(m_save_key_num_purchases_sale, 0); }        private set { SaveSystem.set_int(m_save_key_num_purchases_sale, value); } }
    public DateTime            LastPurchaseDateNoSale             { get { return SaveSystem.get_date(m_save_key_last_purchase_date_no_sale); }  private set { SaveSystem.set_date(m_save_key_last_purchase_date_no_sale, value); } }
    public DateTime            LastPurchaseDateSale               { get { return SaveSystem.get_date(m_save_key_last_purchase_date_sale); }     private set { SaveSystem.set_date(m_save_key_last_purchase_date_sale, value); } }
    /// <summary>
    /// Sale and non-sale purchases are counted separately and summed; 2 regular buys and 1 sale buy
    /// give 3.
    /// </summary>
    public int NumPurchases                                       { get { return NumPurchasesNoSale + NumPurchasesSale; } }
    /// <summary>
    /// Picks the later of the two dates; when they are equal the sale date is returned.
    /// </summary>
    public DateTime LastPurchaseDate                              { get { return LastPurchaseDateNoSale > LastPurchaseDateSale ? LastPurchaseDateNoSale : LastPurchaseDateSale; } }
    public List<GiftWithPurchase> Gifts { get {
            if(m_gifts == null) {
                // Built lazily on first access from the GiftWithPurchase components on this
                // GameObject and cached, so components added later aren't picked up.
                m_gifts = new List<GiftWithPurchase>(GetComponents<GiftWithPurchase>());
            }
            return m_gifts;
        }
    }
    public virtual bool                 IsOnSale { get { return  false; } }


    /// <summary>
    /// Maps where a product was bought to the matching resource source; any source not listed gives
    /// Invalid.
    /// </summary>
    public static PlayerResourceSource transpose_source(ProductSource product_source) {
        switch(product_source) {
            case ProductSource.IAP:             { return PlayerResourceSource.IAP; }
            case ProductSource.Gacha:           { return PlayerResourceSource.ProductGacha; }
            case ProductSource.Interstitial:    { return PlayerResourceSource.ProductInterstitial; }
            case ProductSource.CrateKey:        { return PlayerResourceSource.CrateKey; }
            case ProductSource.Shop:            { return PlayerResourceSource.ProductShop; }
            case ProductSource.Pack:            { return PlayerResourceSource.Pack; }
            case ProductSource.GoldEmpire:      { return PlayerResourceSource.ProductGoldEmpire; }
        }
        return PlayerResourceSource.Invalid;
    }
    /// <summary>
    /// Calls are compiled only in editor or DEBUG builds and are removed from others.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_reset_purchase_history() {
        NumPurchasesNoSale = 0;
        NumPurchasesSale = 0;
        LastPurchaseDateNoSale = GameHelperTycoon.DEFAULT_DATE;
        LastPurchaseDateSale = GameHelperTycoon.DEFAULT_DATE;
    }
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public virtual void editor_validate() {}
    public virtual void finalize_purchase(ProductSource source, bool is_gift = false) {
        // Gifts activate even for gifted purchases, and null entries are skipped; the early return
        // below skips only history and the event.
        for(int i =0; i < Gifts.Count; i++) {
            if(Gifts[i] != null) {
                Gifts[i].activate(source);
            }
        }
        
        if(is_gift) {
            return;
        }
        
        // IsOnSale is read at purchase time, so the counter that grows depends on the sale state
        // at that moment.
        if(IsOnSale) {
            NumPurchasesSale++;
            LastPurchaseDateSale = Main.Date;
        } else {
            NumPurchasesNoSale++;
            LastPurchaseDateNoSale = Main.Date;
        }
        
        if(on_purchased_event != null) {
            on_purchased_event(this, source);
        }
    }
    public virtual void setup() {
        // Keys are suffixes on SaveKeyBase; a base of ItemA gives ItemANumPurchases,
        // ItemANumPurchasesSale and the two date keys.
        m_save_key_num_purchases_no_sale = SaveKeyBase + "NumPurchases";
        m_save_key_num_purchases_sale = SaveKeyBase + "NumPurchasesSale";
        m_save_key_last_purchase_date_no_sale = SaveKeyBase + "LastPurchaseDateNoSale";
        m_save_key_last_purchase_date_sale = SaveKeyBase + "LastPurchaseDateSale";
        
        localize_strings();
    }
    public virtual void refresh() {}
    public virtual void localize_strings() {}
}
