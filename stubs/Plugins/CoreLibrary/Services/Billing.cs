// Stand-in for the billing service (the store plug-in behind IAPManager): the offers come from the
// data (Assets/Resources/IAPManager.json), prices are the ones listed there, and every purchase
// answers unpaid (the failed event). Only a test's own call to LocalIAPPlatform.test_pay_next_purchase
// makes the next purchase pay. Restore finds nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// IAPManager.Instance loads the IAPManager resource, or makes a bare manager if none is found.
/// initialize passes LocalIAPPlatform's events on through the manager's own events and then applies
/// whichever sale is running now. purchase fails at once unless the platform has finished
/// initializing (one frame after init) and has no purchase in flight. Otherwise the platform
/// answers on the next frame, and only a paid purchase runs each offer action's
/// unlock_from_purchase before on_purchase_successful_event. An offer builds its actions on first
/// read of Actions or consumable_info, matching IAPOfferActionName attributes found by reflection
/// in one assembly. Unknown names, and actions whose initialize returns false, are dropped.
/// process_sales toggles OfferEnabled only when the first sale running now, start inclusive and end
/// exclusive, differs from the active one. Transaction IDs run "local-1", "local-2" and so on.
/// </summary>
public interface IIAPSale
{
	string Name { get; }
}

public interface ITransactionInfo
{
	IAPOffer Offer { get; }
	string TransactionID { get; }
}

public class IAPReceipt
{
	public string OfferID;
	public string TransactionID;
	public DateTime Date;
}

[AttributeUsage(AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : Attribute
{
	public string Name { get; private set; }
	public IAPOfferActionNameAttribute(string name) { Name = name; }
}

/// <summary>
/// What an offer grants; the concrete type is the one whose IAPOfferActionName matches the action
/// entry of the offer.
/// </summary>
public abstract class IAPOfferAction : ScriptableObject
{
	public abstract bool initialize(string val);
	public abstract void unlock_from_purchase();
}

public abstract class IAPOfferActionConsumable : IAPOfferAction
{
	public abstract int get_num_consumables();
}

[Serializable]
public class IAPOfferActionEntry
{
	public string m_name;
	public string m_value;
}

[Serializable]
public class IAPOffer
{
	[SerializeField] private string m_name;
	[SerializeField] private string m_offer_id;
	[SerializeField] private string m_usd_price;
	[SerializeField] private string m_price;
	[SerializeField] private bool m_enabled = true;
	[SerializeField] private List<IAPOfferActionEntry> m_actions = new List<IAPOfferActionEntry>();

	private List<IAPOfferAction> m_offer_actions = null;
	private Dictionary<string, int> m_consumable_info = null;

	public string Name { get { return m_name; } }
	public string OfferID { get { return string.IsNullOrEmpty(m_offer_id) ? m_name : m_offer_id; } }
	public string USDPrice { get { return m_usd_price; } }
	/// <summary>
	/// The store's localized price; with no store here it is the data's, else the USD price.
	/// </summary>
	public string Price { get { return string.IsNullOrEmpty(m_price) ? "$" + m_usd_price : m_price; } }
	public bool OfferEnabled { get { return m_enabled; } set { m_enabled = value; } }
	public List<IAPOfferAction> Actions { get { build_actions(); return m_offer_actions; } }
	public Dictionary<string, int> consumable_info { get { build_actions(); return m_consumable_info; } }

	public void purchase(Dictionary<string, string> extra_metrics)
	{
		IAPManager.Instance.purchase(this, extra_metrics);
	}

	private void build_actions()
	{
		if (m_offer_actions != null)
		{
			return;
		}
		m_offer_actions = new List<IAPOfferAction>();
		m_consumable_info = new Dictionary<string, int>();
		for (int i = 0; m_actions != null && i < m_actions.Count; ++i)
		{
			Type type = IAPManager.find_action_type(m_actions[i].m_name);
			if (type == null)
			{
				Debug.LogWarning("IAPOffer " + m_name + ": no action named " + m_actions[i].m_name);
				continue;
			}
			IAPOfferAction action = (IAPOfferAction)Activator.CreateInstance(type);
			action.name = m_actions[i].m_name;
			if (!action.initialize(m_actions[i].m_value))
			{
				continue;
			}
			m_offer_actions.Add(action);
			IAPOfferActionConsumable consumable = action as IAPOfferActionConsumable;
			if (consumable != null)
			{
				m_consumable_info[m_actions[i].m_name] = consumable.get_num_consumables();
			}
		}
	}
}

/// <summary>
/// A timed sale: while it runs its sale offers are enabled and the regular offers they replace are
/// disabled. Times are Unix seconds (UTC).
/// </summary>
[Serializable]
public class IAPSale : IIAPSale
{
	[SerializeField] private string m_name;
	[SerializeField] private long m_start_time;
	[SerializeField] private long m_end_time;
	[SerializeField] private List<string> m_sale_offers = new List<string>();
	[SerializeField] private List<string> m_regular_offers = new List<string>();

	public string Name { get { return m_name; } }

	public bool is_running(long now) { return now >= m_start_time && now < m_end_time; }

	public void apply(IAPManager manager, bool running)
	{
		m_sale_offers.ForEach(name => { IAPOffer offer = manager.get_offer_by_name(name); if (offer != null) offer.OfferEnabled = running; });
		m_regular_offers.ForEach(name => { IAPOffer offer = manager.get_offer_by_name(name); if (offer != null) offer.OfferEnabled = !running; });
	}
}

public class IAPManager : ScriptableObject
{
	[SerializeField] private List<IAPOffer> m_offers = new List<IAPOffer>();
	[SerializeField] private List<IAPSale> m_sales = new List<IAPSale>();

	private static IAPManager s_instance = null;
	private static Dictionary<string, Type> s_action_types = null;
	private IIAPSale m_active_sale = null;

	public event Action on_initialized_event;
	public event Action<IAPOffer> on_purchase_successful_event;
	public event Action<string> on_purchase_failed_event;
	public event Action<string> on_purchase_initiated_event;
	public event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;

	public static IAPManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (Resources.Load("IAPManager") as IAPManager) ?? new IAPManager();
			}
			return s_instance;
		}
	}

	public IIAPPlatform Platform { get; private set; }
	public List<IAPOffer> Offers { get { return m_offers; } }

	public void initialize()
	{
		if (Platform != null)
		{
			return;
		}
		Platform = new LocalIAPPlatform();
		Platform.on_initialized_event += () => { if (on_initialized_event != null) on_initialized_event(); };
		Platform.on_purchase_initiated_event += sku => { if (on_purchase_initiated_event != null) on_purchase_initiated_event(sku); };
		Platform.on_purchase_failed_event += reason => { if (on_purchase_failed_event != null) on_purchase_failed_event(reason); };
		Platform.on_purchase_complete_event += on_purchase_complete;
		Platform.init();
		process_sales();
	}

	public IAPOffer get_offer_by_name(string offer_name)
	{
		return m_offers.Find(offer => offer.Name == offer_name);
	}

	public void purchase(IAPOffer offer, Dictionary<string, string> extra_metrics)
	{
		if (Platform == null || !Platform.ReadyForPurchases)
		{
			if (on_purchase_failed_event != null) on_purchase_failed_event(offer.OfferID);
			return;
		}
		Platform.make_purchase(offer, extra_metrics);
	}

	public void restore_transactions()
	{
		if (Platform != null)
		{
			Platform.restore_transactions();
		}
	}

	public void process_sales()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		IAPSale running = m_sales.Find(sale => sale.is_running(now));
		if (running == m_active_sale)
		{
			return;
		}
		IIAPSale old_sale = m_active_sale;
		if (old_sale != null) ((IAPSale)old_sale).apply(this, false);
		if (running != null) running.apply(this, true);
		m_active_sale = running;
		if (on_active_sale_changed_event != null) on_active_sale_changed_event(old_sale, running);
	}

	public static Type find_action_type(string action_name)
	{
		if (s_action_types == null)
		{
			s_action_types = new Dictionary<string, Type>();
			foreach (Type type in typeof(IAPOfferAction).Assembly.GetTypes())
			{
				IAPOfferActionNameAttribute attribute = type.GetCustomAttribute<IAPOfferActionNameAttribute>();
				if (attribute != null && !type.IsAbstract && typeof(IAPOfferAction).IsAssignableFrom(type))
				{
					s_action_types[attribute.Name] = type;
				}
			}
		}
		Type found = null;
		s_action_types.TryGetValue(action_name ?? string.Empty, out found);
		return found;
	}

	private void on_purchase_complete(IAPOffer offer)
	{
		offer.Actions.ForEach(action => action.unlock_from_purchase());
		if (on_purchase_successful_event != null) on_purchase_successful_event(offer);
	}
}

/// <summary>
/// The platform store here: no store account can pay, so every purchase ends in the failed event on
/// the next frame, unless a test has called test_pay_next_purchase first.
/// </summary>
public class LocalIAPPlatform : IIAPPlatform
{
	private class TransactionInfo : ITransactionInfo
	{
		public IAPOffer Offer { get; set; }
		public string TransactionID { get; set; }
	}

	public const string UNPAID = "Payment was not made";

	private bool m_pay_next = false;
	private int m_transaction_count = 0;

	public event Action on_initialized_event;
	public event Action on_restore_transactions_successful_event;
	public event Action<string> on_restore_transactions_failed_event;
	public event Action<IAPOffer> on_purchase_complete_event;
	public event Action<string> on_purchase_failed_event;
	public event Action<string> on_purchase_initiated_event;
	public event Action<IAPReceipt, IAPOffer> on_receipt_validated_event;
	public event Action<IAPReceipt> on_receipt_invalidated_event;

	public bool ReadyForPurchases { get { return Initialized && OngoingTransaction == null; } }
	public bool Initialized { get; private set; }
	public ITransactionInfo OngoingTransaction { get; private set; }
	public List<IAPReceipt> Receipts { get; private set; } = new List<IAPReceipt>();

	/// <summary>
	/// Test-only: the next purchase pays (completes with a validated receipt) instead of failing.
	/// </summary>
	public void test_pay_next_purchase()
	{
		m_pay_next = true;
	}

	public void init()
	{
		ServiceRunner.next_frame(() =>
		{
			Initialized = true;
			if (on_initialized_event != null) on_initialized_event();
		});
	}

	public void restore_transactions()
	{
		// No store account here, so there is nothing to restore.
		ServiceRunner.next_frame(() => { if (on_restore_transactions_successful_event != null) on_restore_transactions_successful_event(); });
	}

	public ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics)
	{
		TransactionInfo transaction = new TransactionInfo { Offer = offer, TransactionID = "local-" + (++m_transaction_count) };
		bool pay = m_pay_next;
		m_pay_next = false;
		OngoingTransaction = transaction;
		if (on_purchase_initiated_event != null) on_purchase_initiated_event(offer.OfferID);
		ServiceRunner.next_frame(() =>
		{
			OngoingTransaction = null;
			if (!pay)
			{
				Debug.Log("IAP: purchase of " + offer.OfferID + " failed: " + UNPAID);
				if (on_purchase_failed_event != null) on_purchase_failed_event(offer.OfferID);
				return;
			}
			IAPReceipt receipt = new IAPReceipt { OfferID = offer.OfferID, TransactionID = transaction.TransactionID, Date = DateTime.UtcNow };
			Receipts.Add(receipt);
			if (on_purchase_complete_event != null) on_purchase_complete_event(offer);
			if (on_receipt_validated_event != null) on_receipt_validated_event(receipt, offer);
		});
		return transaction;
	}

	public void debug_consume_product(IAPOffer offer)
	{
		// Offers are consumables and no entitlement is ever kept here: nothing to consume.
	}

	public void debug_consume_all_purchased_entitlements()
	{
	}
}
