/*
 * Shows a popup that grants a pending premium currency refund. The static count is consumed when
 * the popup is shown, and the amount travels as the first show argument. Claiming plays flyoffs,
 * credits the player and dismisses the popup after the flyoff time.
 */
using System;
using UnityEngine;

public class PopupCurrencyPremiumRefund : PopupBase
{
	[SerializeField] private Transform m_flyoff_origin;
	[SerializeField] private UILabel m_label_refund;
	private PlayerResourceChangeData m_refund;

	public static event Action<double> on_claim_click_event;
	public static int Pending { get; set; }


	/// <summary>
	/// Clears the pending count after queuing the popup, so later calls return false until a new
	/// refund is set.
	/// </summary>
	public new static bool show_if_pending()
	{
		if (Pending <= 0)
		{
			return false;
		}
		PopupManager.show<PopupCurrencyPremiumRefund>(Pending);
		Pending = 0;
		return true;
	}

	/// <summary>
	/// Calls with no arguments are ignored; otherwise the refund is stored before the base show
	/// runs, so on_show_start can display it.
	/// </summary>
	public override void show(params object[] args) { if (args.Length > 0) { invoke_show(GameHelperTycoon.get_int(args, 0, -1), args); } }

	public void on_claim_click()
	{
		disable_input(this);
		// The flyoff duration returned here decides when the popup dismisses itself.
		float t = FlyoffManager.show_popup_resource_flyoffs(this, m_refund, 0.0f, m_flyoff_origin);
		PlayerResourceManager.add_amount(m_refund, PlayerResourceSource.PushNotificationRefund);
		GameHelper.wait_to_call(this, dismiss, t);
		if (on_claim_click_event != null)
		{
			on_claim_click_event(m_refund.Amount);
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		UIHelper.set_value(m_label_refund, m_refund.Amount);
	}

	private void invoke_show(int amount, params object[] args)
	{
		m_refund = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, amount);
		base.show(args);
	}
}
