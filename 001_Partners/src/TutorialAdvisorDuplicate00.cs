/// <summary>
/// Highlights the advisor portrait when a gacha advisor is revealed whose CurrentCount is above 1,
/// that is, a duplicate. Two triggers feed the same check: the spin screen's reveal event, and any
/// PopupAdvisorReveal showing an advisor flagged IsGacha. The widget lookup prefers the spin
/// screen's portrait, falls back to the reveal popup's, and returns null when neither is open.
/// </summary>
public class TutorialAdvisorDuplicate00 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialAdvisorDuplicate00, TutorialAdvisorDuplicate02>() == true)
		{
			return;
		}

		ScreenAdvisorGachaSpin.on_advisor_reveal_event += on_advisor_reveal_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenAdvisorGachaSpin screen = ScreenManager.get<ScreenAdvisorGachaSpin>();
		if (screen != null)
		{
			return screen.TransformAdvisorPortrait;
		}

		PopupAdvisorReveal popup = PopupManager.get<PopupAdvisorReveal>();
		if (popup != null)
		{
			return popup.TransformAdvisorPortrait;
		}

		return null;
	}


	private static
	void
	on_advisor_reveal_listener(ScreenAdvisorGachaSpin.GachaState gacha_state)
	{

		// CurrentCount above 1 marks a duplicate; a first copy, count 1, leaves the listener
		// waiting.
		if (gacha_state.Winner.CurrentCount > 1)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	on_popup_show_listener(PopupBase popup)
	{

		PopupAdvisorReveal popup_advisor_reveal = popup as PopupAdvisorReveal;
		if (popup_advisor_reveal == null)
		{
			return;
		}

		AdvisorBase advisor = popup_advisor_reveal.Advisor;
		// A null advisor, or one whose IsGacha is false, is ignored, so only gacha advisors shown
		// in the popup count.
		if (advisor == null || advisor.IsGacha == false)
		{
			return;
		}

		if (advisor.CurrentCount > 1)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		ScreenAdvisorGachaSpin.on_advisor_reveal_event -= on_advisor_reveal_listener;

		TutorialManager.show<TutorialAdvisorDuplicate00>();
	}
}
