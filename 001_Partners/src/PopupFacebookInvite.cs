/*
 * Shows progress toward the Facebook friend-invite reward. Either a claim button or an invite
 * button is shown, along with a progress bar and counts toward the current reward's required
 * friends. Invite clicks check connectivity, login state and the invite limit in that order, and
 * send to an explanatory popup before an app invite is sent. refresh also writes
 * FacebookRewardManager.NumFriendsViewed.
 */
using Data.SmartValues;
using UnityEngine;

public class PopupFacebookInvite : PopupBase
{
    [SerializeField]
    private UIButton m_button_claim;

    [SerializeField]
    private UIButton m_button_invite;

    [SerializeField]
    private UILabel m_label_description;

    [SerializeField]
    private UILabel m_label_progress;

    [SerializeField]
    private UISprite m_sprite_progress;

    [SerializeField]
    private WidgetPlayerResourceChangeData m_widget_player_resource;

    // Event Handlers

    public void on_claim_click()
    {
        // Hands the current reward to PopupManager with a source tag. This popup does not call
        // refresh itself after claiming.
        PopupManager.handle_reward(FacebookRewardManager.CurrentFriendReward, false, UIShowSource.PopupFacebookInviteButtonCollect);
    }

    public void on_facebook_invite_click()
    {
        if (!NetworkStateManager.isConnected)
        {
            PopupManager.show<PopupNoInternet>();
        }
        else if (!GCFacebookManager.Instance.IsLoggedIn)
        {
            PopupManager.show<PopupFacebookInfo>();
        }
        else if (!FacebookRewardManager.can_send_invites())
        {
            PopupManager.show<PopupFacebookLimitReached>(true);
        }
        else
        {
            GCFacebookManager.Instance.show_app_invite_request(Localization.Get("DESCRIPTION_FACEBOOK_APP_INVITE"), Localization.Get("TITLE_FACEBOOK_APP_INVITE"), "AppInvite", null);
        }
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();
        refresh();
    }

    // Member Functions

    private void refresh()
    {
        NGUITools.SetActive(m_button_claim, FacebookRewardManager.can_claim_friend_reward());
        // Reads the claim button's state set on the previous line, so exactly one of claim or
        // invite is active.
        NGUITools.SetActive(m_button_invite, !m_button_claim.gameObject.activeSelf);

        // Only friends not yet used for a claimed reward count toward the current reward.
        int num_friends = FacebookRewardManager.NumFriends - FacebookRewardManager.NumFriendsClaimed;
        PlayerResourceChangeData reward = FacebookRewardManager.CurrentFriendReward.PlayerResourceChangeData;

        // With no reward, both labels are blanked and the bar is shown full.
        if (reward == null)
        {
            UIHelper.set_value(m_label_progress, string.Empty);
            UIHelper.set_value(m_label_description, string.Empty);
            m_sprite_progress.fillAmount = 1f;
        }
        else
        {
            int num_friends_req = FacebookRewardManager.NumFriendsRequired;
            // Clamped to the requirement. With 7 unclaimed and 5 required, it shows 5/5 with fill
            // 1 and the earned text. With 3 of 5, it shows 3/5 with fill 0.6 and asks for 2 more.
            int num_displayed = Mathf.Min(num_friends, num_friends_req);

            UIHelper.set_value(m_label_progress, string.Format("{0}/{1}", num_displayed, num_friends_req));
            // The zero check avoids dividing by zero. With a requirement of 0, num_displayed is 0
            // for any non-negative count, so the earned text is chosen below.
            m_sprite_progress.fillAmount = num_friends_req > 0 ? ((float)num_displayed) / ((float)num_friends_req) : 0f;

            if (num_displayed == num_friends_req)
            {
                UIHelper.set_loc(m_label_description, "DESCRIPTION_EARNED_PLURAL", StringDefinitions.build_string(reward));
            }
            else
            {
                UIHelper.set_loc(m_label_description, "DESCRIPTION_FACEBOOK_INVITE_TO_EARN",
                                 StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[reward.PlayerResourceType],
                                 num_friends_req - num_displayed);
            }

            // Records the claimed friends plus the friends now displayed.
            FacebookRewardManager.NumFriendsViewed = FacebookRewardManager.NumFriendsClaimed + num_displayed;
        }

        // Runs in both branches, so the widget is also populated when the reward is null.
        m_widget_player_resource.populate(reward);
    }
}
