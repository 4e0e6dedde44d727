/*
 * Contract for an in-app purchase platform: callers init, restore transactions or buy offers, and
 * outcomes are reported through events, including receipt validation results paired with their
 * offer.
 */
using System;
using System.Collections.Generic;

public interface IIAPPlatform
{
  event Action on_initialized_event;

  event Action on_restore_transactions_successful_event;

  event Action<string> on_restore_transactions_failed_event;

  event Action<IAPOffer> on_purchase_complete_event;

  event Action<string> on_purchase_failed_event;

  event Action<string> on_purchase_initiated_event;

  event Action<IAPReceipt, IAPOffer> on_receipt_validated_event;

  event Action<IAPReceipt> on_receipt_invalidated_event;

  bool ReadyForPurchases { get; }

  bool Initialized { get; }

  ITransactionInfo OngoingTransaction { get; }

  void init();

  void restore_transactions();

  /// <summary>
  /// Extra metrics travel with the purchase as string key-value pairs.
  /// </summary>
  ITransactionInfo make_purchase(
    IAPOffer offer,
    Dictionary<string, string> extra_metrics);

  /// <summary>
  /// Debug hooks consume either one offer or every purchased entitlement.
  /// </summary>
  void debug_consume_product(IAPOffer offer);

  void debug_consume_all_purchased_entitlements();
}
