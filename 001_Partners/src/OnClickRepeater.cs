/*
 * Repeats a message while the object is held down. On a press it waits Delay seconds, then sends
 * Message every ClickRate seconds until the press changes. When Message is OnPress, a flag makes
 * this component's own OnPress handler ignore the repeated sends, so they do not restart the loop.
 */
using System.Collections;
using UnityEngine;

public class OnClickRepeater : MonoBehaviour
{
	public const string ON_CLICK = "OnClick";
	public const string ON_PRESS = "OnPress";

	[SerializeField] private string m_message = ON_CLICK;
	[SerializeField] private float m_delay;
	[SerializeField] private float m_click_rate;

	/// <summary>
	/// Both waits are built on the first repeat and then reused, so later changes to Delay or
	/// ClickRate do not change the timing.
	/// </summary>
	private WaitForSeconds m_wait_for_delay;
	private WaitForSeconds m_wait_for_click;
	private bool m_sending_press;

	#region Properties
	public string Message
	{
		get { return m_message; }
		set { m_message = value; }
	}

	public float Delay
	{
		get { return m_delay; }
		set { m_delay = value; }
	}

	public float ClickRate
	{
		get { return m_click_rate; }
		set { m_click_rate = value; }
	}
	#endregion

	#region Events
	private void OnPress(bool is_pressed)
	{
		// The repeated OnPress sent by this component is not a press change.
		if (m_sending_press)
		{
			return;
		}

		// Every real press change, release included, cancels the running loop, and only a new
		// press starts another one. Unity will not start a coroutine on an inactive object, so
		// activity is checked first.
		this.StopAllCoroutines();

		if (is_pressed && this.gameObject.activeInHierarchy)
		{
			this.StartCoroutine(repeat_coroutine());
		}
	}
	#endregion

	private IEnumerator repeat_coroutine()
	{
		if (m_wait_for_click == null)
		{
			m_wait_for_click = new WaitForSeconds(m_click_rate);
		}
		if (m_wait_for_delay == null)
		{
			m_wait_for_delay = new WaitForSeconds(m_delay);
		}
		yield return m_wait_for_delay;

		while (true)
		{
			if (m_message == ON_PRESS)
			{
				m_sending_press = true;
				try
				{
					this.SendMessage(ON_PRESS, true);
				}
				finally
				{
					m_sending_press = false;
				}
			}
			else
			{
				this.SendMessage(m_message, SendMessageOptions.DontRequireReceiver);
			}

			yield return m_wait_for_click;
		}
	}
}
