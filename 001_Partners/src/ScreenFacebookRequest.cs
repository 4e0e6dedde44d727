/*
 * Lets the player pick Facebook friends who can receive a given player resource, then sends them
 * app requests. show reads the resource type from its arguments before the base screen shows, and
 * fetch_data lists the friends available for that type. on_request_click collects the selected
 * friends in batches of up to 25 IDs and narrows the list to just those friends. It then starts
 * request_coroutine along with a 15-second timeout. The coroutine waits until m_chunks_pending
 * reaches zero and then dismisses the screen. The timeout forces the count to zero so the screen
 * closes even without an answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenFacebookRequest : ScreenFacebookScrollable
{
	#region FIELDS

	private static float FACEBOOK_TIMEOUT = 15;

	private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;

	#endregion

	#region DALRATEC

	/// <summary>
	/// A call with no arguments does nothing, so the screen never shows without a resource type.
	/// </summary>
	public override void show(params object[] args) {
		if (args.Length > 0) {
			invoke_show(GameHelperTycoon.get_enum<PlayerResourceType>(args), args);
		}
	}

	public void on_request_click() {
		if (m_scrollable_base.Data == null || m_player_resource_type == PlayerResourceType.Invalid) {
			return;
		}

		disable_input(this);

		NGUITools.SetActive(m_display_pending, true);

		List<ISortable> request_data = new List<ISortable>(m_scrollable_base.Data.Length);
		// Example: 60 selected friends give chunks of 25, 25 and 10. The capacity is only a hint.
		// A new chunk starts only once the current one holds 25, so the last chunk is never empty
		// unless no friend is selected at all.
		List<List<string>> request_chunks = new List<List<string>>(m_scrollable_base.Data.Length / 25);
		request_chunks.Add(new List<string>(25));

		int current_list_index = 0;
		for (int i = 0; i < m_scrollable_base.Data.Length; ++i) {
			WidgetScrollableFacebook.WidgetData data = m_scrollable_base.Data[i] as WidgetScrollableFacebook.WidgetData;
			if (data == null || data.Friend == null) {
				continue;
			}
			if (!data.IsSelected) {
				continue;
			}

			// Keep track of the entries were displaying
			request_data.Add(data);

			// Craft multiple send requests if we have more that 25 friends to notify
			if (request_chunks[current_list_index].Count == 25) {
				request_chunks.Add(new List<string>(25));
				++current_list_index;
			}
			request_chunks[current_list_index].Add(data.Friend.Id);
		}

		// Overwrite the existing list to ensure 1:1 friends mapping.. need every friend object index to match the rendered widget index
		m_scrollable_base.rebuild(request_data.ToArray());

		// Send the requests
		StartCoroutine(request_coroutine(request_chunks));

		// Callback if facebook takes too long, ensure we exit the screen anyways
		GameHelper.wait_to_call(this, () => {
			// Zeroing the pending count ends the wait loop in request_coroutine, which then
			// dismisses. After that, late completions are no longer recorded by the listener
			// below.
			m_chunks_pending = 0;
		}, FACEBOOK_TIMEOUT, false);
	}

	protected override ISortable[] fetch_data() {
		// Returns an empty list when the screen is hidden or no type is set, so no friends are
		// queried before invoke_show has stored the type.
		if (!IsShowing || m_player_resource_type == PlayerResourceType.Invalid) {
			return new ISortable[0];
		}

		List<GCFacebookFriend> friends_available = FacebookRewardManager.get_available_friends(EnumCache.PLAYER_RESOURCE_TYPE[m_player_resource_type]);
		List<WidgetScrollableFacebook.WidgetData> friend_data = new List<WidgetScrollableFacebook.WidgetData>(friends_available.Count);
		for (int i = 0; i < friends_available.Count; ++i) {
			GCFacebookFriend friend = friends_available[i];
			if (friend != null) {
				friend_data.Add(new WidgetScrollableFacebook.WidgetData(friend, m_player_resource_type));
			}
		}
		return friend_data.ToArray();
	}

	private void invoke_show(PlayerResourceType player_resource_type, params object[] args) {
		m_player_resource_type = player_resource_type;
		base.show(args);
	}

	private IEnumerator request_coroutine(List<List<string>> friends) {
		yield return GameHelperTycoon.WAIT_FOR_SECOND;

		// The count is reset before any chunk is sent. The loop below then polls once per frame
		// until it returns to zero.
		m_chunks_pending = 0;

		string message = Localization.Format(StringDefinitions.KEYS_REQUEST_PLAYER_RESOURCE[m_player_resource_type], GCFacebookManager.Instance.CurrentUser.FullName);
		string app_request_type = EnumCache.PLAYER_RESOURCE_TYPE[m_player_resource_type];
		yield return StartCoroutine(send_chunk_coroutine(friends, message, app_request_type));

		GC.Collect();
		while (m_chunks_pending > 0) {
			yield return null;
		}

		dismiss();
	}

	protected override void on_app_request_completed_listener(List<string> friend_ids, string app_request_type) {
		// Handles each sent chunk, but callback / coroutine can not rely itself to be same iteration of chunk
		if (m_chunks_pending > 0) {
			FacebookRewardManager.update_sent_app_requests(friend_ids, app_request_type);
		}

		base.on_app_request_completed_listener(friend_ids, app_request_type);
	}

	#endregion
}
