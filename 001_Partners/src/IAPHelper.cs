/*
 * A static facade over the IAPManager singleton. The first read of IAPManagerInstance caches
 * IAPManager.Instance and subscribes the five listeners below. Those listeners pass each manager
 * event on through the helper's own static events and record initialization and sale state.
 * Because of this, the helper events fire only after some helper method has touched the manager.
 * Offer lookups go to the manager by name.
 */
using UnityEngine;

public static class IAPHelper {
  private static IAPManager m_iap_manager_instance = null;
  /// <summary>
  /// init runs only when the cache is null, so each listener is subscribed once per cached manager.
  /// </summary>
  private static IAPManager IAPManagerInstance { get { if (m_iap_manager_instance == null) { m_iap_manager_instance = IAPManager.Instance; init(m_iap_manager_instance); } return m_iap_manager_instance; } }

  public static event System.Action on_initialized_event;
  public static event System.Action<IAPOffer> on_purchase_successful_event;
  public static event System.Action<string> on_purchase_failed_event;
  public static event System.Action<string> on_purchase_initiated_event;
  public static event System.Action<IIAPSale, IIAPSale> on_active_sale_changed_event;

  /// <summary>
  /// Add and remove are empty, so handlers attached to either restore event are dropped and never
  /// called.
  /// </summary>
  public static event System.Action<string> OnRestoreTransactionsFailedEvent {
    add {}
    remove {}
  }
  public static event System.Action OnRestoreTransactionsFinishedEvent {
    add {}
    remove {}
  }

  /// <summary>
  /// Set only by on_initialized_listener and never reset to false.
  /// </summary>
  public static bool PluginInitialized { get; private set; }
  public static bool IsSaleActive { get; private set; }

  private static void init(IAPManager iap_manager) {
    iap_manager.on_initialized_event += on_initialized_listener;
    iap_manager.on_purchase_successful_event += on_purchase_successful_listener;
    iap_manager.on_purchase_failed_event += on_purchase_failed_listener;
    iap_manager.on_purchase_initiated_event += on_purchase_initiated_listener;
    iap_manager.on_active_sale_changed_event += on_active_sale_changed_listener;
  }

  public static void process_sales() {
    IAPManagerInstance.process_sales();
  }

  public static void restore_transactions() {
    IAPManagerInstance.restore_transactions();
  }

  /// <summary>
  /// A disabled offer is swapped for override_name's offer when one is given. For example, a
  /// disabled "pack" with override "pack_sale" returns the sale offer. That second lookup may
  /// return null without logging.
  /// </summary>
  public static IAPOffer get_offer(string offer_name, string override_name = null) {
    IAPOffer offer = IAPManagerInstance.get_offer_by_name(offer_name);
    if (offer == null) {
      Debug.LogError(string.Format("No offer for {0} in IAPManagerInstance", offer_name));
      return null;
    }

    if (!offer.OfferEnabled && !string.IsNullOrEmpty(override_name)) {
      offer = IAPManagerInstance.get_offer_by_name(override_name);
    }
    return offer;
  }

  public static bool is_on_sale(string offer_name, string sale_name) {
    IAPOffer test_offer = IAPManagerInstance.get_offer_by_name(offer_name);
    // A missing or still-enabled base offer means no sale.
    if (test_offer == null || test_offer.OfferEnabled) {
      return false;
    }
    test_offer = IAPManagerInstance.get_offer_by_name(sale_name);
    if (test_offer != null && test_offer.OfferEnabled) {
      return true;
    }
    return false;
  }

  static void on_initialized_listener() {
    PluginInitialized = true;
    if (on_initialized_event != null) {
      on_initialized_event();
    }
  }

  static void on_purchase_successful_listener(IAPOffer offer) {
    if (on_purchase_successful_event != null) {
      on_purchase_successful_event(offer);
    }
  }

  static void on_purchase_failed_listener(string reason) {
    if (on_purchase_failed_event != null) {
      on_purchase_failed_event(reason);
    }
  }

  static void on_purchase_initiated_listener(string sku) {
    if (on_purchase_initiated_event != null) {
      on_purchase_initiated_event(sku);
    }
  }

  static void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale) {
    // Reflects only the latest change: a null new_sale clears it.
    IsSaleActive = (new_sale != null); 
    if (on_active_sale_changed_event != null) {
      on_active_sale_changed_event(old_sale, new_sale);
    }
  }
}
