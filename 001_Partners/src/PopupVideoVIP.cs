using System;

using UnityEngine;



public class PopupVideoVIP : PopupBase
{
    /* MEMBERS */

    [SerializeField] private GameObject m_display_incent_offer = null;
    [SerializeField] private GameObject m_display_incent_success = null;
    [SerializeField] private GameObject m_display_vip_points = null;
    [SerializeField] private GameObject m_display_vip_time = null;

    [SerializeField] private UILabel m_label_vip_points = null;
    [SerializeField] private UILabel[] m_label_description = new UILabel[0];

    RewardPlayerResource m_incent_reward = null;
    bool m_incent_successful = false;



    /* METHODS: PUBLIC */

    // Fired when the player clicks on the decline button.
    public static event Action on_decline_click_event = null;

    // Fired when the player clicks on the watch video button.
    public static event Action on_watch_click_event = null;



    #region Properties

    // Static property: Should the popup be shown?
    public static RewardPlayerResource Pending { get; set; }
    
    #endregion



    #region Methods: Public: Static

    /// <summary>
    /// Present popup if it is pending.
    /// </summary>
    /// <returns>True if the popup was shown, otherwise false.</returns>
    public static bool show_if_pending()
    {
        if (Pending == null) return false;

        PopupManager.show<PopupVideoVIP>(Pending);
        Pending = null;
        return true;
    }

    #endregion



    #region Methods: Public - Button (Click)

    /// <summary>
    /// Template for 'claim' button callback.
    /// </summary>
    public void on_claim_click()
    {
        m_incent_reward.claim();

        // Animate
        disable_input(this);
        // The amount is cast to int for the flyoffs, so any fraction is dropped there but not in
        // the claim.
        float result = FlyoffManager.show_popup_resource_flyoffs(this, m_incent_reward.PlayerResourceType, (int)m_incent_reward.PlayerResourceChangeData.Amount, 0f, null);
        // Input stays blocked until the flyoffs end, then the popup closes and opens the VIP
        // screen.
        GameHelper.wait_to_call(this, on_flyoffs_complete, result, false);
    }

    /// <summary>
    /// Template for 'decline' button callback.
    /// </summary>
    public void on_decline_click()
    {
        dismiss();

        if (on_decline_click_event != null)
            on_decline_click_event();
    }

    /// <summary>
    /// Template for 'watch video' button callback.
    /// </summary>
    public void on_watch_click()
    {
        dismiss();

        PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.VIP);

        if (on_watch_click_event != null)
            on_watch_click_event();
    }

    #endregion



    #region Methods: Public - Web Redirect (Callback)

    /// <summary>
    /// Handler for when a web redirect popup finishes.
    /// </summary>
    /// <param name="points">The number of VIP points rewarded from watching this video.</param>
    /// <returns>True to destroy this popup, otherwise false.</returns>
    public override bool on_web_redirect_complete(int points = 0)
    {
        // Only a positive point count counts as success. Returning true lets this popup be
        // destroyed, and re-queueing the same reward shows it again as claimable.
        bool success = points > 0;
        if (success)
        {
            m_incent_successful = true;
            Pending = m_incent_reward;
        }

        return success;
    }

    #endregion




	#region Methods: Protected

	public override void show(params object[] args)
    {
        RewardPlayerResource incent_reward = args.get<RewardPlayerResource>();

        if(incent_reward != null)
        {
            invoke_show(incent_reward, args);
        }
        else
        {
            // With no reward in the args the popup still shows, then dismisses itself in
            // on_show_start.
            base.show(args);
        }
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        if (m_incent_reward == null)
        {
            dismiss();
            return;
        }

        // Update Display
        UIHelper.set_value(m_label_vip_points, m_incent_reward.PlayerResourceChangeData.Amount, 2, true);
        
        NGUITools.SetActive(m_display_vip_points, m_incent_reward.PlayerResourceType == PlayerResourceType.VIP);
        // The time display is the opposite of the points display, so non-VIP rewards are shown as
        // time.
        NGUITools.SetActive(m_display_vip_time, !m_display_vip_points.gameObject.activeSelf );
        

        NGUITools.SetActive(m_display_incent_success, m_incent_successful);
        // Offer and success displays are mutually exclusive.
        NGUITools.SetActive(m_display_incent_offer, !m_display_incent_success.gameObject.activeSelf);

        if (m_incent_successful)
        {
            UIHelper.set_value(m_label_description, m_incent_reward.PlayerResourceChangeData, 0, 2, true);
        }
        else
        {
            UIHelper.set_value(m_label_description, Localization.Get(m_incent_reward.PlayerResourceType == PlayerResourceType.VIP ? "DESCRIPTION_VIP_WATCH_VIDEO_POINTS" : "DESCRIPTION_VIP_WATCH_VIDEO_TIME"));
            
        }
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Reset on every dismiss, including the one from the watch button.
        // on_web_redirect_complete sets it again after the dismiss.
        m_incent_successful = false;
    }

    public override bool navigate_backwards()
    {
        validate_disable_input_requests();
        // Back navigation is blocked while flyoffs hold input.
        if (m_disable_input_requests.Count > 0) return false;

        // Back acts as claim after a successful video and as decline otherwise, so a claimable
        // reward is never lost by backing out.
        if(m_incent_successful)
        {
            on_claim_click();
        }
        else
        {
            on_decline_click();
        }
        
        return true;
    }

    #endregion



    #region Methods: Private

    void invoke_show(RewardPlayerResource incent_reward, params object[] args)
    {
        m_incent_reward = incent_reward;
        base.show(args);
    }

    #endregion



    #region Methods: Private: Callback

    void on_flyoffs_complete()
    { 
        enable_input(this);

        dismiss();

        // Navigate to VIP Screen
        ScreenManager.show<ScreenVIP>();
    }
    #endregion
}
