/*
 * Lists incoming Facebook app requests whose type names a player resource, and accepts the ones
 * the player selected. on_accept_click splits the selected requests into two groups. Requests
 * whose type contains "Agreement" add up into one reward per resource type. For all other
 * requests, the sender ids are gathered per resource type in chunks of at most 25.
 * accept_coroutine then grants the rewards with flyoffs, sends an agreement back for each chunk
 * group, deletes all accepted requests and dismisses the screen. One of two crate key widgets is
 * shown, chosen by product availability.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ScreenFacebookInbox : ScreenFacebookScrollable
{
    #region Members

    [SerializeField] private WidgetPlayerResource m_widget_crate_key_a;
    [SerializeField] private WidgetPlayerResource m_widget_crate_key_b;

    #endregion

    #region Delegates

    public static System.Action<Int32> on_facebook_requests_accepted_event = null;

    #endregion

    #region Properties

    public WidgetPlayerResource WidgetCrateKey
    {
        // on_show_start makes widget B's state the opposite of widget A's, so this returns
        // whichever one is visible.
        get { return m_widget_crate_key_a.gameObject.activeSelf ? m_widget_crate_key_a : m_widget_crate_key_b; }
    }

    #endregion

    #region Button Events

    public void on_add_keys_click()
    {
        on_add_keys_click(UIShowSource.ScreenFacebookInboxButtonCrateKey);
    }

    public void on_accept_click()
    {
        // With no data there is nothing to accept, and input stays enabled.
        if (m_scrollable_base.Data == null) { return; }

        // Input stays disabled and the pending display stays shown; accept_coroutine ends by
        // dismissing the screen.
        disable_input(this);
        NGUITools.SetActive(m_display_pending, true);

        List<ISortable> accepted_widgets = new List<ISortable>(m_scrollable_base.Data.Length);
        Dictionary<PlayerResourceType, List<List<String>>> chunks =new Dictionary<PlayerResourceType, List<List<String>>>(3);
        Dictionary<PlayerResourceType, Int32> chunk_count = new Dictionary<PlayerResourceType, Int32>(3);
        Dictionary<PlayerResourceType, PlayerResourceChangeData> rewards = new Dictionary<PlayerResourceType, PlayerResourceChangeData>(m_scrollable_base.Data.Length);
        List<GCFacebookRequest> requests = new List<GCFacebookRequest>(m_scrollable_base.Data.Length);

        for (Int32 i = 0; i < m_scrollable_base.Data.Length; ++i)
        {
            WidgetScrollableFacebook.WidgetData data = m_scrollable_base.Data[i] as WidgetScrollableFacebook.WidgetData;

            // Entries with a missing friend, missing request or empty request type are skipped, as
            // are unselected entries and entries whose resource is Invalid.
            if (data == null ||
                data.Friend == null ||
                data.Request == null ||
                String.IsNullOrEmpty(data.Request.RequestType)) { continue; }

            if (!data.IsSelected) { continue; }

            PlayerResourceChangeData reward = data.PlayerResource;
            PlayerResourceType type = reward.PlayerResourceType;

            if (type == PlayerResourceType.Invalid) { continue; }

            accepted_widgets.Add(data);
            requests.Add(data.Request);

            // Agreement requests add their reward into one sum per resource type. Every other
            // request adds its sender's id, so an agreement can be sent back to them.
            if (data.Request.RequestType.Contains("Agreement"))
            {
                if (rewards.ContainsKey(type)) { rewards[type] += reward; }
                else { rewards[type] = reward; }
            }
            else
            {
                List<List<String>> c = null;

                if (!chunks.TryGetValue(type, out c))
                {
                    // The first chunk for a type is created lazily, and its index starts at 0 in
                    // chunk_count.
                    c = new List<List<String>>(m_scrollable_base.Data.Length / 25);
                    c.Add(new List<String>(25));
                    chunks[type] = c;
                    chunk_count[type] = 0;
                }

                // chunk_count holds the index of the chunk being filled for each type. For
                // example, 60 ids of one type fill chunks of 25, 25 and 10; adding the 26th id
                // opens index 1.
                Int32 current_chunk = 0;
                chunk_count.TryGetValue(type, out current_chunk);

                if (c[current_chunk].Count == 25)
                {
                    c.Add(new List<String>(25));
                    chunk_count[type] = ++current_chunk;
                }

                c[current_chunk].Add(data.Friend.Id);
            }
        }

        // The list is rebuilt to show only the accepted entries while the coroutine runs.
        m_scrollable_base.rebuild(accepted_widgets.ToArray());

        StartCoroutine(accept_coroutine(rewards, chunks, requests));

        // The event fires right away with the number of accepted requests, before the coroutine
        // grants anything.
        if (on_facebook_requests_accepted_event != null) { on_facebook_requests_accepted_event(requests.Count); }
    }

    #endregion

    #region Utils

    protected override void on_show_start()
    {
        base.on_show_start();

        NGUITools.SetActive(m_widget_crate_key_a, ABVariables.SOCIAL_CRATE_KEY_PRODUCT_AVAILABLE);
        NGUITools.SetActive(m_widget_crate_key_b, !m_widget_crate_key_a.gameObject.activeSelf);
    }

    protected override ISortable[] fetch_data()
    {
        List<GCFacebookRequest> requests = GCFacebookManager.Instance.Requests;

        // An empty array is returned while the screen is hidden or there are no requests.
        if (!IsShowing ||
            requests == null ||
            requests.Count == 0) { return new ISortable[0]; }

        List<WidgetScrollableFacebook.WidgetData> widget_data = new List<WidgetScrollableFacebook.WidgetData>(requests.Count);

        for (Int32 i = 0; i < requests.Count; ++i)
        {
            GCFacebookRequest request = requests[i];

            if (request == null ||
                String.IsNullOrEmpty(request.RequestType)) { continue; }

            // "Agreement" is removed from the type so both kinds of request map to the same
            // resource; requests that map to no resource are dropped.
            PlayerResourceType type =
                PlayerResourceManager.get_player_resource_type(request.RequestType.Replace("Agreement", String.Empty));

            if (type != PlayerResourceType.Invalid)
            {
                widget_data.Add(new WidgetScrollableFacebook.WidgetData(request));
            }
        }

        return widget_data.ToArray();
    }

    private IEnumerator accept_coroutine(Dictionary<PlayerResourceType, PlayerResourceChangeData> player_resources, Dictionary<PlayerResourceType, List<List<String>>> agreements, List<GCFacebookRequest> requests)
    {
        // Waits one second after the click before granting anything.
        yield return GameHelperTycoon.WAIT_FOR_SECOND;

        m_chunks_pending = 0;
        Single delay = 0;

        foreach (KeyValuePair<PlayerResourceType, PlayerResourceChangeData> entry in player_resources)
        {
            PlayerResourceChangeData player_resource = entry.Value;

            PlayerResourceManager.add_amount(player_resource, PlayerResourceSource.Facebook);
            // Each grant shows its flyoffs, but only the last delay is kept, and the wait after
            // the loop uses it.
            delay = FlyoffManager.show_popup_resource_flyoffs(this, player_resource, 0, m_button_accept.transform);

            yield return UIManager.WAIT_FOR_UI_REFRESH;
        }

        yield return new WaitForSeconds(delay);

        foreach (KeyValuePair<PlayerResourceType, List<List<String>>> entry in agreements)
        {
            PlayerResourceType player_resource_type = entry.Key;
            // The agreement message names the current user.
            String message = Localization.Format(StringDefinitions.KEYS_AGREEMENT_PLAYER_RESOURCE[player_resource_type], GCFacebookManager.Instance.CurrentUser.FullName);
            String app_request_type = "Agreement" + EnumCache.PLAYER_RESOURCE_TYPE[player_resource_type];

            // Chunk groups are sent one resource type after another, each waiting for
            // send_chunk_coroutine to finish.
            yield return StartCoroutine(send_chunk_coroutine(entry.Value, message, app_request_type));
        }

        yield return null;

        // Every accepted request is deleted, Agreement ones and others alike, and then the screen
        // dismisses itself.
        GCFacebookManager.Instance.delete_app_request(requests, false);
        GC.Collect();
        dismiss();
    }

    #endregion
}
