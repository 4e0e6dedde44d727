/*
 * Displays a kingdom's name and icon over the map. It appears with tweens and hides itself after
 * m_hide_delay plus the last tween's duration by reversing them.
 */
using UnityEngine;

public class WidgetMapKingdomInfo : WidgetMapInfo
{
	[SerializeField] private UILabel m_label_name;
	[SerializeField] private WidgetIcon2D m_icon;
	[SerializeField] private UITweener[] m_tweens_show;
	[SerializeField] private float m_hide_delay;

	public void populate(WidgetScrollableMap map, Transform anchor)
	{
		// Setup
		base.populate(anchor);
		NGUITools.SetActive(this, false);

		// Must have valid data
		KingdomDefinition kingdom = map.Data as KingdomDefinition;
		// For invalid or transition kingdoms the label and icon stay unset, and the widget stays
		// inactive from the line above.
		if (kingdom == null || kingdom.KingdomType == KingdomType.Invalid || KingdomManager.is_transition(kingdom.KingdomType))
		{
			return;
		}

		UIHelper.set_value(m_label_name, kingdom.DisplayName);
		m_icon.change_sprite(kingdom.SpriteName);
	}

	public void show()
	{
		// Already shown?
		if (this.gameObject.activeSelf)
		{
			return;
		}

		NGUITools.SetActive(this, true);

		// For example, a hide delay of 2 and a last show tween of 0.5 seconds schedules hide 2.5
		// seconds after show.
		float duration = m_hide_delay;

		UITweener tween_last = UIHelper.play(m_tweens_show);
		duration += UIHelper.get_duration(tween_last);

		GameHelper.wait_to_call(this, hide, duration);
	}

	public void hide()
	{
		// Not shown?
		if (!this.gameObject.activeSelf || UIHelper.is_any_playing(m_tweens_show))
		{
			return;
		}
		
		float duration = 0f;
		
		UITweener tween_last = UIHelper.play(m_tweens_show, false, false);
		duration += UIHelper.get_duration(tween_last);
		
		GameHelper.wait_to_call(this, () => NGUITools.SetActive(this, false), duration);
	}
}
