/// <summary>
/// One advisor of a ScreenAdvisorCollection row: a locked advisor shows its silhouette and, when
/// clicked, why it is unavailable; an unlocked one opens its info.
/// </summary>
public class WidgetScrollableAdvisorCollection : WidgetScrollableAdvisor
{
	#region Public Methods

	public override void populate(object data)
	{
		AdvisorBase advisor = data as AdvisorBase;
		NGUITools.SetActive(gameObject, advisor != null);
		populate(advisor, advisor == null || advisor.IsUnlocked ? PortraitVisibility.Visible : PortraitVisibility.Hidden);
	}

	#endregion

	#region Button Events

	public void on_click()
	{
		AdvisorBase advisor = Data as AdvisorBase;
		if (advisor == null) { return; }

		if (advisor.IsUnlocked)
		{
			PopupManager.show<PopupAdvisorInfo>(advisor);
			return;
		}

		ScreenAdvisorCollection screen = ScreenManager.get<ScreenAdvisorCollection>();
		if (screen != null)
		{
			screen.show_advisor_unavailable_info(this);
		}
	}

	#endregion
}
