/*
 * Shows the pending lucky event from LuckyEventManager and lets the player collect it, double it
 * with premium currency, or watch a video to double it. on_show_start captures the pending event,
 * and refresh rebuilds every display group and label from it. Click handlers call into
 * LuckyEventManager, then refresh or dismiss. If a video result arrives while the popup is hidden,
 * the static Pending flag is set so show_if_pending can reopen it later. Accepting briefly
 * subscribes to resource changes so that gains tagged as coming from a lucky event produce
 * flyoffs.
 */
using System;
using UnityEngine;

public class PopupLuckyEvent : PopupBase
{
	#region Delegates
	/// <summary>
	/// Raised only after the popup has been dismissed and the video redirect started, so listeners
	/// run after both.
	/// </summary>
	public static event Action on_watch_click_event;
	#endregion

	#region Serialized Variables
	/// <summary>
	/// Only one of these two dismiss displays is active at a time. The hidden one follows an AB
	/// variable and the visible one is set to its inverse in refresh.
	/// </summary>
	[SerializeField] private GameObject m_display_dismiss_hidden;
	[SerializeField] private GameObject m_display_dismiss_visible;

	/// <summary>
	/// Each array is a group of objects toggled together by refresh. Of the currency premium,
	/// default, incent offer and success groups, exactly one is left on after each refresh.
	/// </summary>
	[SerializeField] private GameObject[] m_display_advisor;
	[SerializeField] private GameObject[] m_display_currency_premium;
	[SerializeField] private GameObject[] m_display_default;
	[SerializeField] private GameObject[] m_display_incent_offer;
	[SerializeField] private GameObject[] m_display_success;
	[SerializeField] private GameObject[] m_display_vip;

	[SerializeField] private UIButton[] m_button_accept = null;
	[SerializeField] private UILabel[] m_label_accept = null;
	[SerializeField] private UILabel[] m_label_doubling_price = null;
	[SerializeField] private UILabel[] m_label_duration = null;
	[SerializeField] private UILabel[] m_label_event_value = null;
	[SerializeField] private UILabel[] m_label_flavor = null;
	[SerializeField] private UILabel[] m_label_header = null;
	#endregion

	#region Variables
	/// <summary>
	/// Captured in on_show_start and read by refresh, so refresh cannot run before this is set.
	/// </summary>
	private LuckyEvent m_lucky_event;
	#endregion

	#region Properties
	/// <summary>
	/// Set when a video result arrives while the popup is not showing, and consumed by
	/// show_if_pending.
	/// </summary>
	public static bool Pending { get; set; }

	/// <summary>
	/// Returns the first accept button active in the hierarchy, i.e. the one in the visible display
	/// group, or null when none are active.
	/// </summary>
	public Transform ButtonAcceptTransform
	{
		get
		{
			for (int index = 0; index < m_button_accept.Length; ++index)
			{
				if (m_button_accept[index].gameObject.activeInHierarchy)
				{
					return m_button_accept[index].transform;
				}
			}
			return null;
		}
	}
	#endregion

	#region Static Methods
	/// <summary>
	/// The flag is cleared before the event type is checked. A pending flag whose event type is
	/// Invalid is therefore dropped, not retried. Returns true only when the popup was asked to
	/// show.
	/// </summary>
	public static bool show_if_pending()
	{
		if (Pending == false)
		{
			return false;
		}
		Pending = false;

		if (LuckyEventManager.PendingLuckyEventType == LuckyEventType.Invalid)
		{
			return false;
		}

		PopupManager.show<PopupLuckyEvent>();
		return true;
	}
	#endregion

	#region Methods
	public void on_accept_click()
	{
		// The listener is attached only around the accept call. Only resource changes raised
		// synchronously inside accept_lucky_event produce flyoffs.
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		LuckyEventManager.accept_lucky_event();
		PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
		SoundManager.play_sound(SoundType.EventLuckyCollect);
		dismiss();
	}

	public void on_currency_premium_click()
	{
		// If the player cannot pay, the not-enough-currency popup gets this method as its
		// callback, so any retry goes through the same check.
		if (PlayerResourceManager.has_amount(LuckyEventManager.DoublingPrice) == false)
		{
			PopupManager.show<PopupNotEnoughCurrency>(LuckyEventManager.DoublingPrice, UIShowSource.PopupLuckyEventButtonCurrencyPremium);
			PopupNotEnoughCurrency.Callback = on_currency_premium_click;
			return;
		}

		LuckyEventManager.double_lucky_event();
		refresh();
	}

	public void on_watch_click()
	{
		dismiss();
		PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.LuckyEvent);

		if (on_watch_click_event != null)
		{
			on_watch_click_event();
		}
	}

	public override bool on_web_redirect_complete(int points = 0)
	{
		// Any nonzero points count as a successful video and zero as a failure; the return value
		// mirrors this.
		LuckyEventManager.incent_video_successful(points != 0);
		// on_watch_click dismisses before redirecting, so usually the popup is hidden here and is
		// marked pending to reopen. If it is still showing, it refreshes in place to show the new
		// doubled state.
		if (IsShowing == false)
		{
			Pending = true;
		}
		else
		{
			refresh();
		}
		return (points != 0);
	}

	public override bool navigate_backwards()
	{
		// Back navigation is refused while any input-disable request remains after validation.
		// Otherwise back acts as accepting, so backing out never discards the event.
		validate_disable_input_requests();
		if (m_disable_input_requests.Count > 0)
		{
			return false;
		}

		on_accept_click();
		return true;
	}
	#endregion

	#region Callbacks
	protected override void on_show_start()
	{
		base.on_show_start();

		m_lucky_event = LuckyEventManager.PendingLuckyEvent;
		// With no pending event, the popup closes at once and refresh is never reached with a null
		// event.
		if (m_lucky_event == null)
		{
			dismiss();
			return;
		}

		refresh();
	}
	#endregion

	#region Private Methods
	private void refresh()
	{
		// The advisor display shows only when the potency perk total for the active lineage
		// exceeds 1.0. For example, 1.0 hides it and 1.25 shows it.
		bool for_advisor = (AdvisorManager.get_total_value(
				PerkType.LuckyEventPotency,
				KingdomManager.ActiveLineage) > 1.0);

		NGUITools.SetActive(m_display_dismiss_hidden,
				ABVariables.LUCKY_EVENTS_POPUP_HIDE_DISMISS.Value);
		NGUITools.SetActive(m_display_dismiss_visible,
				(m_display_dismiss_hidden.activeSelf == false));
		NGUITools.SetActive(m_display_advisor, for_advisor);
		NGUITools.SetActive(m_display_vip, VIPManager.SecondsLuckyEvent > 0.0);

		// All four outcome groups are cleared first, so the branch below leaves exactly one on.
		NGUITools.SetActive(m_display_currency_premium, false);
		NGUITools.SetActive(m_display_default, false);
		NGUITools.SetActive(m_display_incent_offer, false);
		NGUITools.SetActive(m_display_success, false);

		// The event is refreshed before IsDoubled and DoublingType are read.
		m_lucky_event.refresh();
		// A doubled event shows the success group whatever its doubling type.
		if (m_lucky_event.IsDoubled)
		{
			NGUITools.SetActive(m_display_success, true);
		}
		else
		{
			switch (m_lucky_event.DoublingType)
			{
				case LuckyEventDoubling.IncentVideo:
					NGUITools.SetActive(m_display_incent_offer, true);
					break;

				case LuckyEventDoubling.CurrencyPremium:
					NGUITools.SetActive(m_display_currency_premium, true);
					break;

				default:
					NGUITools.SetActive(m_display_default, true);
					break;
			}
		}

		UIHelper.set_value(m_label_doubling_price,
				LuckyEventManager.DoublingPrice.Amount, 2);

		UIHelper.set_value(m_label_flavor,
				(StringDefinitions.LUCKY_EVENT_FLAVOR_TEXT[m_lucky_event.LuckyEventType].get_random_entry()));
		UIHelper.set_loc(m_label_header, "TITLE_LUCKY_EVENT",
				Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value));

		// Currency events show an amount with its currency, and token events show only the token's
		// display name. Every other type shows Value as a multiplier with two decimals.
		switch (m_lucky_event.LuckyEventType)
		{
			case LuckyEventType.CurrencySoft:
				PlayerResourceType currency_soft = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
				UIHelper.set_value(m_label_event_value,
						currency_soft, m_lucky_event.Value, 0, 2);
				break;

			case LuckyEventType.CurrencyPremium:
				UIHelper.set_value(m_label_event_value,
						PlayerResourceType.CurrencyPremium, m_lucky_event.Value, 0, 2);
				break;

			case LuckyEventType.TokenPrestige:
				UIHelper.set_value(m_label_event_value,
						StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.TokenPrestige]);
				break;
			case LuckyEventType.TokenGachaBronze:
				UIHelper.set_value(m_label_event_value,
						StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.TokenGachaBronze]);
				break;
			case LuckyEventType.TokenGachaSilver:
				UIHelper.set_value(m_label_event_value,
						StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.TokenGachaSilver]);
				break;
			case LuckyEventType.TokenGachaGold:
				UIHelper.set_value(m_label_event_value,
						StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.TokenGachaGold]);
				break;
			case LuckyEventType.TokenProfitBoost:
				UIHelper.set_value(m_label_event_value,
						StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.TokenProfitBoost]);
				break;

			default:
				UIHelper.set_loc(m_label_event_value, "LABEL_MULTIPLIER",
						StringDefinitions.double_to_string(m_lucky_event.Value, 2));
				break;
		}

		// Only the income and tap types are timed. They get a start label and a duration line
		// filled from Duration. Others get a collect label and an empty duration.
		switch (m_lucky_event.LuckyEventType)
		{
			case LuckyEventType.MaturationIncome:
			case LuckyEventType.TapIncome:
			case LuckyEventType.TapCrit:
				UIHelper.set_value(m_label_accept, Localization.Get("LABEL_LUCKY_EVENT_START"));
				UIHelper.set_loc(m_label_duration,
						StringDefinitions.KEYS_DESCRIPTION_LUCKY_EVENT[m_lucky_event.LuckyEventType],
						StringDefinitions.double_to_string(m_lucky_event.Duration, 2));
				break;

			default:
				UIHelper.set_value(m_label_accept, Localization.Get("LABEL_COLLECT_REWARD"));
				UIHelper.set_value(m_label_duration, string.Empty);
				break;
		}
	}

	private void on_resource_changed_listener(PlayerResource player_resource,
			double delta, PlayerResourceSource source)
	{
		// Changes while hidden, and changes from any other source, are ignored.
		if ((IsShowing == false) || (source != PlayerResourceSource.LuckyEvent))
		{
			return;
		}

		// The flyoff text is built from the resource type and the delta just received.
		Choreography.Options custom_ui = new Choreography.Options()
		{
			Text = StringDefinitions.build_string(player_resource.PlayerResourceType, delta, 0, 2),
		};
		FlyoffManager.show_flyoff<FlyoffScreenTextUpLuckyEvent>(custom_ui);
		FlyoffManager.show_popup_resource_flyoffs(this, player_resource.PlayerResourceType,
				delta, 0.0f, null);
	}
	#endregion
}
