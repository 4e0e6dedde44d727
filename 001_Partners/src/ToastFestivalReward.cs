using UnityEngine;

/// <summary>
/// Toast shown while festival prizes wait to be claimed; a tap opens the festival objectives.
/// </summary>
public class ToastFestivalReward : ToastBase
{
	#region Fields

	[SerializeField] private UILabel m_label_count;

	#endregion

	#region ToastBase

	public override void show()
	{
		base.show();

		UIHelper.set_value(m_label_count, FestivalManager.NumUnclaimedRewards);
	}

	public override bool is_relevant()
	{
		return FestivalManager.IsAvailable && FestivalManager.NumUnclaimedRewards > 0;
	}

	public override void on_click()
	{
		base.on_click();

		ScreenManager.show<ScreenFestivalObjectives>();
	}

	#endregion
}
