/*
 * Map info widget bound to a socket: clicks forward to it, a null socket hides the widget, and a
 * null anchor falls back to the socket's transform.
 */
using UnityEngine;

public abstract class WidgetMapSocketInfo : WidgetMapInfo
{
	protected WidgetMapSocket m_socket;

	public void on_click()
	{
		m_socket.on_click();
	}

	public virtual void populate(WidgetMapSocket socket, Transform anchor)
	{
		m_socket = socket;
		if (m_socket == null)
		{
			NGUITools.SetActive(this, false);
			return;
		}

		if (anchor == null)
			anchor = m_socket.transform;

		base.populate(anchor);
	}
}
