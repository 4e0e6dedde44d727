using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for the social screens that list friends or requests and send app requests in chunks; a
/// chunk stays pending until the social service reports it sent.
/// </summary>
public abstract class ScreenFacebookScrollable : ScreenScrollable
{
	#region Fields

	[SerializeField] protected GameObject m_display_pending;
	[SerializeField] protected UIButton m_button_accept;

	// Chunks sent and not yet reported complete.
	protected int m_chunks_pending = 0;

	#endregion

	#region Protected Methods

	protected override void on_show_start()
	{
		base.on_show_start();

		m_chunks_pending = 0;
		NGUITools.SetActive(m_display_pending, false);
		m_scrollable_base.rebuild(fetch_data());
	}

	// Sends one request a frame for every non-empty chunk of friend ids.
	protected IEnumerator send_chunk_coroutine(List<List<string>> chunks, string message, string app_request_type)
	{
		for (int i = 0; i < chunks.Count; ++i)
		{
			if (chunks[i] == null || chunks[i].Count == 0) { continue; }

			++m_chunks_pending;
			GCFacebookManager.Instance.show_app_request(message, Localization.Get("TITLE_FACEBOOK_APP_REQUEST"), app_request_type, chunks[i]);

			yield return null;
		}
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		GCFacebookManager.on_app_request_completed_event += on_app_request_completed_listener;
	}

	protected override void remove_listeners()
	{
		base.remove_listeners();

		GCFacebookManager.on_app_request_completed_event -= on_app_request_completed_listener;
	}

	protected virtual void on_app_request_completed_listener(List<string> friend_ids, string app_request_type)
	{
		if (m_chunks_pending > 0)
		{
			--m_chunks_pending;
		}
	}

	#endregion
}
