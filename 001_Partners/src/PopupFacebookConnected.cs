/*
 * Timed popup that hands the Facebook login reward to PopupManager when it starts dismissing.
 */
using UnityEngine;

public class PopupFacebookConnected : PopupTimed
{
    // PopupTimed

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        PopupManager.handle_reward(FacebookRewardManager.LoginReward);
    }
}
