/*
 * Leaderboard row for one tournament contestant. populate shows the name, highlights the signed-in
 * user's row with rank-change arrows, and picks a friend portrait or the default one. refresh
 * rewrites the income and percentile labels. When a friend's picture is not loaded yet, loading is
 * requested and a coroutine polls each frame until it can swap the picture in.
 */
using System.Collections;
using UnityEngine;

public class WidgetScrollableTournamentContestant : WidgetScrollable
{
	#region Variables
	[SerializeField]
	private UILabel m_label_display_name;
	
	[SerializeField]
	private UILabel m_label_income_per_second;
	
	[SerializeField]
	private UILabel m_label_percentile;

	[SerializeField]
	private UISprite m_sprite_delta_down;

	[SerializeField]
	private UISprite m_sprite_delta_up;

	[SerializeField]
	private UISprite m_sprite_highlight;
	
	[SerializeField]
	private UITexture m_texture_portrait_default;
	
	[SerializeField]
	private UITexture m_texture_portrait_friend;
	
	private TournamentContestant m_contestant;
	#endregion
	
	#region Properties
	public override ISortable Data
	{
		get
		{
			return m_contestant;
		}
	}
	#endregion
	
	#region Public Functions
	public override void populate(object data)
	{
		m_contestant = data as TournamentContestant;
		
		//validation
		if (m_contestant == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		NGUITools.SetActive(gameObject, true);

		//deltas
		NGUITools.SetActive(m_sprite_delta_down, false);
		NGUITools.SetActive(m_sprite_delta_up, false);
		NGUITools.SetActive(m_sprite_highlight, false);

		GCFacebookFriend current_user = GCFacebookManager.Instance.CurrentUser;
		// Only the signed-in user's own row gets the highlight and the delta arrows.
		if (current_user != null && current_user == m_contestant.Friend)
		{
			NGUITools.SetActive(m_sprite_highlight, true);

			//abort delta for providing clean data
			if (m_contestant.IncomePerSecond > 0)
			{
				NGUITools.SetActive(m_sprite_delta_down, TournamentManager.CurrentFriendIndex > TournamentManager.PreviousFriendIndex || TournamentManager.CurrentPercentile > TournamentManager.PreviousPercentile);
				NGUITools.SetActive(m_sprite_delta_up, TournamentManager.CurrentFriendIndex < TournamentManager.PreviousFriendIndex || TournamentManager.CurrentPercentile < TournamentManager.PreviousPercentile);
			}
		}
			
		//labels
		UIHelper.set_value(m_label_display_name, m_contestant.DisplayName);
		
		//friend portraits
		if (m_contestant.Friend != null)
		{
			set_facebook_texture();
		}
		else
		{
			set_portrait_texture();
		}
		
		//refresh
		refresh();
	}

    public override void refresh()
    {
        if (m_contestant == null)
        {
            return;
        }
        
        UIHelper.set_loc(m_label_income_per_second, "LABEL_INCOME_PER_SECOND", StringDefinitions.build_string(KingdomManager.ActiveCurrencySoft, m_contestant.IncomePerSecond));
        // Percentile indexes the display-name key table, so it must fall within that table's
        // range.
        UIHelper.set_loc(m_label_percentile, StringDefinitions.KEYS_DISPLAY_NAME_PERCENTILE[m_contestant.Percentile]);
    }
	#endregion
	
	#region Private Functions
	private void set_facebook_texture()
	{
		if (m_texture_portrait_default == null || m_texture_portrait_friend == null)
		{
			return;
		}
		
		//default texture
		if (m_contestant == null || set_portrait_texture())
		{
			return;
		}
		
		//load friend texture
		GCFacebookManager.Instance.load_friend_picture(m_contestant.Friend);
		// Coroutines only start on an active object; when inactive, the default portrait stays
		// until the next populate.
		if (gameObject.activeInHierarchy)
		{
			StopAllCoroutines();
			StartCoroutine(picture_coroutine());
		}
	}
	
	private bool set_portrait_texture()
	{
		if (m_texture_portrait_default == null || m_texture_portrait_friend == null)
		{
			return false;
		}
		
		// Both portraits are hidden first, so each path below ends with just one of them shown.
		NGUITools.SetActive(m_texture_portrait_friend, false);
		NGUITools.SetActive(m_texture_portrait_default, false);
		
		// set default if the user is null or has the null image
		if (m_contestant == null || m_contestant.Friend == null || !m_contestant.Friend.PictureLoaded)
		{
			NGUITools.SetActive(m_texture_portrait_default, true);
			return false;
		}
		
		// attempt to set image
		try
		{
			m_texture_portrait_friend.mainTexture = m_contestant.Friend.Picture;
			NGUITools.SetActive(m_texture_portrait_friend, true);
		}
		catch (System.Exception)
		{
			NGUITools.SetActive(m_texture_portrait_default, true);
			return false;
		}
		
		return true;
	}
	
	private IEnumerator picture_coroutine()
	{
		//wait until the picture has been loaded
		while (m_contestant != null && m_contestant.Friend != null && m_contestant.Friend.PictureLoaded == false)
		{
			yield return null;
		}
		
		set_portrait_texture();
	}
	#endregion
}
