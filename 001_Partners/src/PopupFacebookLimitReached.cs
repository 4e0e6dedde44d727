/*
 * Tells the player that an invite or request limit has been reached. A boolean argument picks the
 * invite or request display, and a countdown runs on seconds from FacebookRewardManager for the
 * CrateKey resource.
 */
using UnityEngine;

public class PopupFacebookLimitReached : PopupBase
{
    [SerializeField]
    private GameObject m_display_max_invite;

    [SerializeField]
    private GameObject m_display_max_request;

    private bool m_is_app_invite;

    // PopupBase (abstract) Interface

    public override void show(params object[] args)
    {
        if (args.Length > 0)
        {
            // The first argument decides between the app-invite display and the request display.
            invoke_show(GameHelperTycoon.get_bool(args, 0), args);
        }
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        NGUITools.SetActive(m_display_max_invite, m_is_app_invite);
        NGUITools.SetActive(m_display_max_request, !m_is_app_invite);

        // The countdown value comes from the fetch_seconds override below, which fills m_seconds.
        StartCoroutine(timer_coroutine());
    }

    protected override void fetch_seconds()
    {
        m_seconds = FacebookRewardManager.get_seconds_remaining(EnumCache.PLAYER_RESOURCE_TYPE[PlayerResourceType.CrateKey]);
    }

    // Member Functions

    private void invoke_show(bool is_app_invite, params object[] args)
    {
        // Stored before base.show so that on_show_start sees the flag for this showing.
        m_is_app_invite = is_app_invite;
        base.show();
    }
}
