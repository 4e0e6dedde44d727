/*
 * Shows the milestone widget once, plays its show tweens and deactivates it again after the last
 * tween's duration; calls made while it is active are ignored.
 */
using UnityEngine;

public class WidgetMapBuildingMilestone : WidgetMapInfo
{
	[SerializeField] private UITweener[] m_tweens_show;

	public void show()
	{
		// Already shown?
		if (this.gameObject.activeSelf)
		{
			return;
		}
		
		NGUITools.SetActive(this, true);

		float duration = 0f;

		UITweener tween_last = UIHelper.play(m_tweens_show);
		duration += UIHelper.get_duration(tween_last);

		GameHelper.wait_to_call(this, () => NGUITools.SetActive(this, false), duration);
	}
}
