using System.Collections;
using UnityEngine;

/// <summary>
/// Toast counting down the premium packs on offer in the shop; a tap opens the shop.
/// </summary>
public class ToastShopPackStatus : ToastBase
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
		return ProductManager.IsCurrencyPremiumPackAvailable;
	}

	public override void on_click()
	{
		base.on_click();

		ScreenManager.show<ScreenShop>(UIShowSource.ToastShopPackStatus);
	}

	#endregion

	#region Private Methods

	private IEnumerator timer_coroutine()
	{
		while (is_relevant())
		{
			UIHelper.set_timer(m_label_timer, ProductManager.SecondsRemainingPacks);
			yield return UIManager.WAIT_FOR_TIMER;
		}

		dismiss(true);
	}

	#endregion
}
