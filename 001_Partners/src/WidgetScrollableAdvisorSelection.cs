/// <summary>
/// An advisor row in ScreenAdvisorSelection; clicking it puts the advisor in the selected slot.
/// </summary>
public class WidgetScrollableAdvisorSelection : WidgetScrollableAdvisor
{
	#region Button Events

	public void on_click()
	{
		ScreenAdvisorSelection screen = ScreenManager.get<ScreenAdvisorSelection>();
		if (screen != null && Data != null)
		{
			screen.on_select_advisor_click(this);
		}
	}

	#endregion
}
