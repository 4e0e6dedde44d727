/*
 * Row widget for one quest. populate draws the bar at the previously seen progress.
 * fill_progress_bar then animates it up to current progress and, on reaching the goal, refreshes,
 * plays a sound and notifies the quests screen. Completing now uses a quest token if one is held,
 * otherwise the premium price. refresh reads Quest unchecked, so populate with a non-null quest
 * must come first.
 */
using System.Collections;
using UnityEngine;

public class WidgetQuest : MonoBehaviour
{
	#region Variables
	[SerializeField]
	private GameObject m_display_complete;
	
	[SerializeField]
	private GameObject m_display_incomplete;
	
	[SerializeField]
	private GameObject m_display_currency_premium;
	
	[SerializeField]
	private GameObject m_display_token;
	
	[SerializeField]
	private WidgetIcon2D m_icon;
	
	[SerializeField]
	private UIButton m_button_complete_now;
	
	[SerializeField]
	private UILabel m_label_description;
	
	[SerializeField]
	private UILabel m_label_complete_price;
	
	[SerializeField]
	private UILabel m_label_progress;
	
	[SerializeField]
	private UISprite m_progress_bar;
	
	/// <summary>
	/// Fill fraction added per second while animating; at 0.1 an empty bar takes ten seconds to
	/// fill.
	/// </summary>
	[SerializeField]
	private float m_progress_fill_speed = 0.1f;
	#endregion
	
	#region Properties
	public bool IsComplete { get; private set; }
	public QuestBase Quest { get; private set; }
	#endregion
	
	#region Public Functions
	public void fill_progress_bar()
	{
		if (IsComplete)
		{
			return;
		}
		
		// Restarting ensures only one coroutine raises the bar at a time.
		StopAllCoroutines();
		StartCoroutine(fill_progress_bar_coroutine());
	}
	
	public void populate(QuestBase quest)
	{
		Quest = quest;
		
		//validation
		if (Quest == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		
		//cache
		double prev_progress = System.Math.Max(Quest.ProgressLastSeen, Quest.ProgressInitial);
		Quest.ProgressLastSeen = Quest.Progress;
		
		// Completion is judged on the earlier progress. A quest that reached its goal since it was
		// last seen stays incomplete here, so the fill animation can mark it complete.
		IsComplete = prev_progress >= Quest.Goal;
		
		//sprite
		m_icon.change_sprite(Quest.Sprite);
		
		//text
		UIHelper.set_value(m_label_description, Quest.Description);
		
		//gauge
		m_progress_bar.fillAmount = get_fill_amount(prev_progress);
		
		//price
		UIHelper.set_value(m_label_complete_price, Quest.CompleteNowPrice.Amount, sig_figs: 2, is_abbreviated: true);
		m_button_complete_now.IsAvailable = Quest.Progress < Quest.Goal;
		NGUITools.SetActive(m_button_complete_now, true);
	}
	
	public void refresh()
	{
		//complete
		NGUITools.SetActive(m_display_complete, IsComplete);
		NGUITools.SetActive(m_display_incomplete, !IsComplete);
		
		//price
		NGUITools.SetActive(m_display_token, PlayerResourceManager.has_amount(PlayerResourceType.TokenQuest, 1));
		NGUITools.SetActive(m_display_currency_premium, !m_display_token.activeSelf);
		
		//progress
		UIHelper.set_progress(m_label_progress, Quest.Progress, Quest.Goal);
	}

	public void on_complete_click()
	{
		if (PlayerResourceManager.has_amount(PlayerResourceType.TokenQuest, 1))
		{
			purchase();
		}
		else if (PlayerResourceManager.has_amount(Quest.CompleteNowPrice))
		{
			purchase();
		}
		else
		{
            PopupManager.show<PopupNotEnoughCurrency>(Quest.CompleteNowPrice, UIShowSource.ScreenQuestsButtonCompleteNow);
		}
	}
	#endregion
	
	#region Private Functions
	private float get_fill_amount(double progress)
	{
		// Maps progress to a fraction measured from the initial progress; for example, initial 10,
		// goal 50 and progress 30 give 20 / 40 = 0.5.
		return (float)((progress - Quest.ProgressInitial) / (Quest.Goal - Quest.ProgressInitial));
	}
	
	private void purchase()
	{
		//visual
		NGUITools.SetActive(m_button_complete_now, false);
		m_button_complete_now.IsAvailable = false;
		
		//purchase
		Quest.complete_now();
		
		//update visual
		Quest.ProgressLastSeen = Quest.Progress;
		refresh();
		fill_progress_bar();
	}
	
	private IEnumerator fill_progress_bar_coroutine()
	{
		//fill bar
		float target_fill = Mathf.Min(1f, get_fill_amount(Quest.Progress));
		while (m_progress_bar.fillAmount < target_fill)
		{
			yield return null;
			m_progress_bar.fillAmount += m_progress_fill_speed * Time.deltaTime;
		}
		
		// Completion is re-evaluated from current progress once the bar stops; only a quest that
		// is now complete refreshes, plays the sound and reports to the screen.
		IsComplete = Quest.Progress >= Quest.Goal;
		
		if (!IsComplete)
		{
			yield break;
		}

		//refresh
		refresh();
		
		//sound
		SoundManager.play_sound(SoundType.UICheckBoxSlam);
		
		//event
		ScreenQuests screen = ScreenManager.get<ScreenQuests>();
		if (screen != null)
		{
			screen.on_quest_complete(this);
		}
	}

	/// <summary>
	/// Any quest's completion can change the token count, so the token and premium price displays
	/// are re-toggled.
	/// </summary>
	private void on_quest_complete_listener(QuestBase quest)
	{
		NGUITools.SetActive(m_display_token, PlayerResourceManager.has_amount(PlayerResourceType.TokenQuest, 1));
		NGUITools.SetActive(m_display_currency_premium, !m_display_token.activeSelf);
	}
	#endregion
	
	#region MonoBehavior Functions
	private void Awake()
	{
		QuestBase.on_quest_complete_event += on_quest_complete_listener;
	}
	
	private void OnDestroy()
	{
		QuestBase.on_quest_complete_event -= on_quest_complete_listener;
	}
	#endregion
}
