/*
 * Shows a building's name label with its show tweens, then after the tweens plus m_hide_delay
 * plays the same tweens in reverse and deactivates.
 */
using UnityEngine;

public class WidgetMapBuildingName : WidgetMapInfo
{
	[SerializeField] private UILabel m_label_name;
	[SerializeField] private UITweener[] m_tweens_show;
	[SerializeField] private float m_hide_delay;

	public void show(string display_name)
	{
		// Already shown?
		if (this.gameObject.activeSelf)
		{
			return;
		}

		NGUITools.SetActive(this, true);
		UIHelper.set_value(m_label_name, display_name);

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
