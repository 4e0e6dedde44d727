/*
 * Pooled popup text that appears at an anchor's position, stays for the show tween plus
 * m_hide_delay, then plays a hide tween and deactivates. The optional callback runs when hiding
 * finishes, or at once if the anchor is null. return_to_pool clears the anchor and deactivates the
 * widget before handing it to ResourceManager.
 */
using UnityEngine;
using System;

public class WidgetPopupTextLocked : MonoBehaviour, IPoolResource
{
	[SerializeField] private float m_hide_delay;
	[SerializeField] private UILabel m_label;
	[SerializeField] private UITweener m_tween_show;
	[SerializeField] private UITweener m_tween_hide;

	private System.Action<WidgetPopupTextLocked> m_callback;
	private Transform m_transform;

	public Transform Anchor { get; private set; }
	public int PoolResourceInt { get; set; }

	public void return_to_pool()
	{
		Anchor = null;

		NGUITools.SetActive(this, false);

		ResourceManager.return_to_pool(this);
	}

	public void show(Transform anchor, string text, System.Action<WidgetPopupTextLocked> callback = null)
	{
		m_callback = callback;
		Anchor = anchor;

		if (Anchor == null)
		{
			NGUITools.SetActive(this, false);
			if (m_callback != null)
				m_callback.Invoke(this);
			return;
		}

		NGUITools.SetActive(this, true);

		m_transform.position = Anchor.position;

		UIHelper.set_value(m_label, text);

		UIHelper.reset(m_tween_hide);

		float show_duration = UIHelper.play(m_tween_show);

		float dur_hide_delay = m_hide_delay + show_duration;
		GameHelper.wait_to_call(this, hide, dur_hide_delay);
	}

	public void hide()
	{
		// Check for already hidden?
		if (m_tween_hide.enabled)
			return;

		StopAllCoroutines();
		m_tween_show.enabled = false;

		float hide_duration = UIHelper.play(m_tween_hide);
		GameHelper.wait_to_call(this, on_hide_complete, hide_duration);
	}

	private void on_hide_complete()
	{
		NGUITools.SetActive(this, false);

		if (m_callback != null)
			m_callback.Invoke(this);
	}

	private void Awake()
	{
		m_transform = transform;
	}
}
