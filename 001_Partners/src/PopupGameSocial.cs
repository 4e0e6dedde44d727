/*
 * Social popup for Game Center on iOS and Google Play elsewhere. The achievement and leaderboard
 * buttons open the platform UI and raise a static event. They also schedule a zero-delay sign-in
 * check that dismisses the popup if the player is no longer signed in. On iOS the sign-out row is
 * hidden and the frame shrinks by one grid cell.
 */
using System;
using UnityEngine;

public class PopupGameSocial : PopupBase
{
    #region static
    public static event Action on_achievements_click_event = null;
    public static event Action on_leaderboards_click_event = null;
    #endregion

    #region consts
	private const string TITLE_GAME_CENTER = "Game Center";
	private const string TITLE_GOOGLE_PLAY = "Google Play";
    #endregion
	
	[SerializeField] private GameObject m_display_sign_out = null;
	[SerializeField] private UIGrid m_grid = null;
    [SerializeField] private UILabel m_label_title = null;
    [SerializeField] private UISprite m_frame = null;

	/// <summary>
	/// Recorded in Awake before any iOS shrink, so each show computes from the full height instead
	/// of shrinking again.
	/// </summary>
	private int m_frame_height_max;

	public void on_achievements_click()
	{
		UnityEngine.Social.ShowAchievementsUI();
		GameHelper.wait_to_call(this, check_for_logout, 0.0f, false);

        if (on_achievements_click_event != null) {
            on_achievements_click_event();
        }
	}

	public void on_leaderboards_click()
	{
        string adapter_name = Platforms.IsiOS ? "GameCenterLeaderboardsAdapter" : "GooglePlayGamesLeaderboardsAdapter";
        LeaderboardsManager.show_leaderboards(adapter_name);
		GameHelper.wait_to_call(this, check_for_logout, 0.0f, false);

        if (on_leaderboards_click_event != null) {
            on_leaderboards_click_event();
        }
	}

	public void on_sign_out_click()
	{
		// iOS doesn't sign, you just log out
		// Amazon Doesn't have signin
		if (Platforms.IsiOS || Platforms.IsAmazon) {
			return;
		}

		dismiss();
		PopupManager.show<PopupGooglePlaySignOut>();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		UIHelper.set_value(m_label_title, Platforms.IsiOS ? TITLE_GAME_CENTER : TITLE_GOOGLE_PLAY);

		NGUITools.SetActive(m_display_sign_out, !Platforms.IsiOS);

		m_grid.Reposition();

		if (Platforms.IsiOS) {
			m_frame.height = m_frame_height_max - Mathf.FloorToInt(m_grid.cellHeight);
		}
    }

	private void check_for_logout()
	{
		bool is_signed_in = Platforms.IsiOS ?
			GCGameCenterManager.IsLoggedIn :
			GCGooglePlayGamesManager.Instance.IsLoggedIn;

		if (!is_signed_in) {
			dismiss();
		}
	}

    protected override void Awake()
    {
        base.Awake();
		m_frame_height_max = m_frame.height;
    }
}
