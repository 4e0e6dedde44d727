/*
 * Shows a toast whose timer labels count down while it stays relevant and then dismiss it.
 * Subclasses swap the relevance test, the seconds source and the show source, and reuse show and
 * the coroutine unchanged.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Toast counting down the premium currency sale; a tap opens the shop.
/// </summary>
public class ToastShopOffer : ToastBase
{
	#region Fields

	[SerializeField] private UILabel[] m_label_timer = new UILabel[0];

	#endregion

	#region ToastBase

	public override void show()
	{
		base.show();

		StartCoroutine(timer_coroutine());
	}

	public override bool is_relevant()
	{
		return CurrencyPremiumSale.IsAvailable;
	}

	public override void on_click()
	{
		base.on_click();

		ScreenManager.show<ScreenShop>(ShowSource);
	}

	#endregion

	#region Protected Properties

	protected virtual double SecondsRemaining { get { return CurrencyPremiumSale.SecondsRemaining; } }

	protected virtual UIShowSource ShowSource { get { return UIShowSource.ToastShopOffer; } }

	#endregion

	#region Private Methods

	private IEnumerator timer_coroutine()
	{
		// is_relevant is virtual, so a subclass's own test decides when the countdown ends and the
		// toast dismisses itself.
		while (is_relevant())
		{
			UIHelper.set_timer(m_label_timer, SecondsRemaining);
			yield return UIManager.WAIT_FOR_TIMER;
		}

		dismiss(true);
	}

	#endregion
}
