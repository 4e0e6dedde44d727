using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

// Provides means to make a show/dismiss API regardless of screen, popup or tutorial.
public abstract class UIBase : MonoBehaviour
{
	public static event Action<UIBase> on_offer_wall_clicked_event = null;

	[SerializeField] protected bool m_pull_currency_premium = false;
	[SerializeField] protected bool m_pull_currency_soft = false;

	// Reference to a generic section of the UI for that is based of some timer.
	// This section may or may not be a timer label.
	[SerializeField] protected UILabel m_label_timer = null;

	// Animation tweens to be executed after the root GameObject of the UI has been activated.
	[SerializeField] protected UITweener[] m_show_tweens = null;

	// List of game objects that request the buttons in this class to be disabled.
	protected List<GameObject> m_disable_input_requests = new List<GameObject>();

	// Particle systems attached to the UI GameObject.
	protected ParticleSystem[] m_particle_systems = null;

	// Transform of the UI section that is being treated as a generic timer. Can be null.
	protected Transform m_transform_timer = null;

	// The current number of seconds that the UI will keep once the root GameObject has been activated.
	protected double m_seconds = 0d;

	// Keeps a single instance of the tooltip component if show<>() was called where <control_type> is ControlType.Tooltip.
	protected WidgetPopupTextLocked m_widget_unavailable_info = null;

	/// <summary>
	/// Keyed by the concrete type and by the PopupBase, ScreenBase, TutorialBase and UIBase groups;
	/// a type not yet shown or dismissed reads as 0.
	/// </summary>
	private static Dictionary<Type, float> s_time_dismiss = new Dictionary<Type, float>();
	private static Dictionary<Type, float> s_time_show = new Dictionary<Type, float>();

	// Keeps track of the buttons in children to be revisited.
	private UIButton[] m_buttons = null;

	// Saves a local reference of GetType()
	private string m_class_name = null;

	// Marks a class as waiting for the ending of its transitioning.
	private bool m_dismiss_in_progress = false;

	// Marks the timer coroutine as running.
	private bool m_timer_coroutine_active = false;

	public UIShowSource ShowSource { get; private set; }
	public bool IsShowing { get; private set; }
	public bool IsTombstoned { get; private set; }

	// Returns a saved instance of the name returned from GetType().
	public string ClassName
	{
		get
		{
			if (m_class_name == null)
			{
				m_class_name = GetType().ToString();
			}

			return m_class_name;
		}
	}

	public bool PullCurrencyPremium { get { return m_pull_currency_premium; } }
	public bool PullCurrencySoft { get { return m_pull_currency_soft; } }

	public bool IsInputDisabled
	{
		get
		{
			validate_disable_input_requests();
			// A hidden UI counts as input-disabled even when no requests are pending.
			return m_disable_input_requests.Count > 0 || !IsShowing;
		}
	}

	public static float get_time_show<T>() where T : UIBase
	{
		float time_show = 0f;
		s_time_show.TryGetValue(typeof(T), out time_show);
		return time_show;
	}

	public static float get_time_dismiss<T>() where T : UIBase
	{
		float time_dismiss = 0f;
		s_time_dismiss.TryGetValue(typeof(T), out time_dismiss);
		return time_dismiss;
	}

	// Deactivates the UI on GameObject and tweens. The callback functions can be hooked up after calling show().
	public void dismiss()
	{
		// A call on a UI that is neither showing nor tombstoned only resets its state when no
		// dismiss is already running, and skips the timestamps and the dismiss callbacks.
		if (!IsShowing && !IsTombstoned)
		{
			if (!m_dismiss_in_progress)
			{
				// Cleanup might have been attempted by tombstoning.
				revert_states();
			}

			return;
		}

		IsShowing = false;
		ShowSource = UIShowSource.Untracked;

		// This might look to be an explicit check, but any more generalized solutions are too slow.
		if (this is PopupBase) { s_time_dismiss[typeof(PopupBase)] = Time.time; }
		else if (this is ScreenBase) { s_time_dismiss[typeof(ScreenBase)] = Time.time; }
		else if (this is TutorialBase) { s_time_dismiss[typeof(TutorialBase)] = Time.time; }

		// Save a few cycles by using a shorter assignment.
		s_time_dismiss[typeof(UIBase)] = Time.time;
		// The group keys are written first, then the concrete type, so TutorialManager's cooldown
		// and popup buffer see every dismiss in the group.
		s_time_dismiss[GetType()] = Time.time;

		if (m_widget_unavailable_info != null)
		{
			m_widget_unavailable_info.return_to_pool();
			m_widget_unavailable_info = null;
		}

		// Shows any animation for dismissing the UI. All additional cleanup will be done on callback.
		m_dismiss_in_progress = true;
		on_dismiss_start();
	}

	// The class is still active but only visually.
	public void tombstone()
	{
		if (!IsShowing) { return; }

		IsShowing = false;
		IsTombstoned = true;
		revert_states();
		on_tombstone();
	}

	// Shows the UI on GameObject and tweens after the method finished.
	public virtual void show(params object[] args)
	{
		invoke_show(GameHelperTycoon.get_enum(args, UIShowSource.Untracked));
	}

	// Detects if the device provides its own back button and allows this UI to be dismissed.
	public virtual bool navigate_backwards()
	{
		validate_disable_input_requests();

		// All classes should dismiss on device back button if input is enabled.
		if (m_disable_input_requests.Count > 0) { return false; }

		dismiss();
		return true;
	}

	// Callback for when user pressed the game social button.
	public virtual void on_game_social_click()
	{
		if (!NetworkStateManager.isConnected)
		{
			PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_NO_INTERNET"));
			return;
		}

		if (GameSocialManager.IsLoggedIn)
		{
			PopupManager.show<PopupGameSocial>();
		}
		else
		{
			// If login throws, the failure listener removes the handlers and shows the error, and
			// the timed enable below still runs.
			try
			{
				disable_input(this);

				// Attempt to login.
				GameSocialManager.on_login_complete_event += on_game_social_login_complete_listener;
				GameSocialManager.on_login_failed_event += on_game_social_login_failed_listener;
				GameSocialManager.login(true);
			}
			catch (Exception)
			{
				on_game_social_login_failed_listener(false);
			}

			// The input lock is released after 20 seconds even if neither login event ever fires.
			GameHelper.wait_to_call(this, () => { enable_input(this); }, 20f);
		}
	}

	// Callback for when user pressed the add keys button on one of the sections for keys (original/froggy/snowy).
	public void on_add_keys_click(UIShowSource source)
	{
		dismiss();
		ScreenManager.show<ScreenShop>(ProductShop.Variant.CrateKeyOne, source);
	}

	// Callback for when user pressed the connect to Facebook button.
	public void on_facebook_connect_click()
	{
		if (!NetworkStateManager.isConnected)
		{
			PopupManager.show<PopupNoInternet>();
			return;
		}
		else if (!GCFacebookManager.Instance.IsInitialized)
		{
			return;
		}

		PopupManager.show<PopupFacebookConnecting>();
	}

	// Callback for when user pressed the inbox button.
	public void on_facebook_inbox_click()
	{
		if (!NetworkStateManager.isConnected)
		{
			PopupManager.show<PopupNoInternet>();
		}
		else if (GCFacebookManager.Instance.IsLoggedIn)
		{
			ScreenManager.show<ScreenFacebookInbox>();
		}
		else
		{
			PopupManager.show<PopupFacebookInfo>();
		}
	}

	// Called when an offer wall button is pressed.
	public virtual void on_offer_wall_click(WebRedirectSource web_redirect_source)
	{
		PopupManager.web_redirect(this, WebRedirectDestination.OfferWall, web_redirect_source);

		if (on_offer_wall_clicked_event != null)
		{
			on_offer_wall_clicked_event(this);
		}
	}

	// Shows facebook send request pop up if possible.
	public void show_facebook_request(PlayerResourceType player_resource_type)
	{
		if (!NetworkStateManager.isConnected)
		{
			PopupManager.show<PopupNoInternet>();
			return;
		}

		if (!GCFacebookManager.Instance.IsLoggedIn)
		{
			PopupManager.show<PopupFacebookInfo>();
			return;
		}

		if (FacebookRewardManager.can_send_requests(EnumCache.PLAYER_RESOURCE_TYPE[player_resource_type]))
		{
			ScreenManager.show<ScreenFacebookRequest>(player_resource_type);
		}
		else
		{
			PopupManager.show<PopupFacebookLimitReached>(false);
		}
	}

	// Shows the position and text of a tooltip that will point to its anchor.
	public void show_widget_unavailable_info(Transform anchor, string text, Transform parent = null)
	{
		if (m_widget_unavailable_info != null)
		{
			// Showing again for the same anchor leaves the current tooltip in place; a different
			// anchor hides the old one first.
			if (m_widget_unavailable_info.Anchor == anchor)
			{
				return;
			}

			m_widget_unavailable_info.hide();
		}

		if (parent == null)
		{
			parent = anchor;
		}

		m_widget_unavailable_info = ResourceManager.create<WidgetPopupTextLocked>(UIPrefabReferences.get_resrouce_id<WidgetPopupTextLocked>(), parent);
		m_widget_unavailable_info.show(anchor, text, on_widget_unavailable_info_hide_complete);
	}

	// Callback once the web redirect is closed.
	public virtual bool on_web_redirect_complete(int points = 0) { return false; }

	// Make sure that the disable input list has no problematic GameObjects.
	public void validate_disable_input_requests()
	{
		if (m_disable_input_requests.Count == 0) { return; }

		// Discard any request that might been destroyed and it was never added to enable popup.
		m_disable_input_requests.RemoveAll((x) => x == null);

		// Discard any request that might been inactive.
		m_disable_input_requests.RemoveAll((x) => !x.activeInHierarchy);

		// Bring back buttons in their original deig if all the requests went through.
		if (m_disable_input_requests.Count == 0)
		{
			toggle_all_buttons_available(true);
			toggle_additional_input(true);
		}
	}

	public void disable_input(MonoBehaviour requester)
	{
		if (requester != null)
		{
			disable_input(requester.gameObject);
		}
	}

	// Disables a popup for interaction, regardless of source.
	// Popups requesting the disabling may not know about the others, but this action is presumed to be more important
	// than any previous request.
	public void disable_input(GameObject requester)
	{
		// We only want input to be disabled if it is active (which is true when a drop down is expanded)
		// We also don't want input disabled if the view is not active.
		if (requester == null || !gameObject.activeSelf || m_disable_input_requests.Contains(requester))
		{
			return;
		}

		m_disable_input_requests.Add(requester);

		// The buttons' state is saved only on the first request; a second save would record the
		// already-disabled state.
		if (m_disable_input_requests.Count == 1)
		{
			// Check if this is the first request.
			toggle_all_buttons_available(false);
			toggle_additional_input(false);
		}
	}

	// Enables a popup for interaction when all requesters cleared their way.
	// Popups requesting the disabling may not know about the others, but this action is presumed to be more important
	// than any previous request.
	public void enable_input(MonoBehaviour requester)
	{
		if (requester != null)
		{
			enable_input(requester.gameObject);
		}
		else
		{
			validate_disable_input_requests();
		}
	}

	public void enable_input(GameObject requester)
	{
		// For an unknown or null requester, or while this UI is inactive, the list is only pruned,
		// so a requester that was never added cannot unlock the buttons.
		if (requester == null || !gameObject.activeSelf || !m_disable_input_requests.Contains(requester))
		{
			validate_disable_input_requests();
			return;
		}

		m_disable_input_requests.Remove(requester);

		if (m_disable_input_requests.Count == 0)
		{
			// Check if this was the last requester.
			toggle_all_buttons_available(true);
			toggle_additional_input(true);
		}
	}

	public void enable_input(MonoBehaviour requester, float delay)
	{
		if (requester != null)
		{
			enable_input(requester.gameObject, delay);
		}
		else
		{
			validate_disable_input_requests();
		}
	}

	public void enable_input(GameObject requester, float delay)
	{
		// The requester is captured by the closure; if it is destroyed before the call runs, the
		// GameObject overload treats it as null and only prunes the list.
		UIManager.ui_delayed_call(() => { enable_input(requester); }, delay);
	}

	// Allows subclasses to specify additional widgets to toggle
	protected virtual void toggle_additional_input(bool available) {}

	// Plays the show tweens and schedules the show callbacks.
	protected virtual void on_show_start()
	{
		UITweener duration_tween = UIHelper.play(m_show_tweens, true, true);

		// Some UI may prefer to work with the CallTweens component in comparison with SetActive(m_root, true) and make all animation dependent of the tweens.
		GameHelper.wait_to_call(this, on_show_tweens_complete, UIHelper.get_duration(duration_tween, true) + 0.01f);

		// Fix for tutorials to work with screens or popups.
		GameHelper.wait_to_call(this, on_show_complete, 0f);
	}

	protected virtual void on_dismiss_start()
	{
		if (IsTombstoned)
		{
			// A tombstoned UI is finished through UIManager rather than
			// GameHelper.wait_to_call(this, ...).
			UIManager.ui_delayed_call(on_dismiss_complete, 0f);
		}
		else
		{
			GameHelper.wait_to_call(this, on_dismiss_complete, 0f);
		}
	}

	protected virtual void on_show_complete() {}

	protected virtual void on_show_tweens_complete()
	{
		// Refreshes any instances of IMarkAsChanged component to avoid leftover numbers/logos/icons to be seen for a frame at the beginning of the animation.
		for (int i = 0, size = m_show_tweens.Length; i < size; ++i)
		{
			UITweener tween = m_show_tweens[i];
			if (tween == null) { continue; }

			Transform tween_transform = tween.transform;
			GameHelper.reset_locals(tween_transform);
			tween_transform.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Finalize transition by deactivating the dismiss animations.
	protected virtual void on_dismiss_complete()
	{
		IsShowing = false;
		IsTombstoned = false;
		revert_states();
	}

	protected virtual void add_listeners()
	{
		AdSystem.OnInterstitialDismissedEvent += on_interstitial_dismissed_listener;
		AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
		Main.on_game_unpause_event += on_game_unpause_listener;
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
	}

	protected virtual void remove_listeners()
	{
		AdSystem.OnInterstitialDismissedEvent -= on_interstitial_dismissed_listener;
		AdSystem.OnInterstitialDisplayedEvent -= on_interstitial_displayed_listener;
		Main.on_game_unpause_event -= on_game_unpause_listener;
		SaveSystem.on_load_game_state_finished_event -= on_load_game_state_finished_listener;
	}

	//Used to refreshes any animating UI elements
	protected virtual void on_timer_changed() {}

	protected virtual void on_tombstone() {}

	// Fetch and recalculate the seconds elapsed since the UI was last seen for production codes.
	protected virtual void fetch_seconds() {}

	protected virtual void on_timer_complete()
	{
		m_timer_coroutine_active = false;
		m_seconds = 0d;
	}

	// Coroutine to support calculating the time elapsed for building timers from a root date.
	protected IEnumerator timer_coroutine()
	{
		fetch_seconds();

		// fetch_seconds() runs before the guard, so a second start still refreshes m_seconds while
		// the running loop keeps counting it down.
		if (m_timer_coroutine_active || m_label_timer == null) { yield break; }

		m_timer_coroutine_active = true;

		NGUITools.SetActive(m_label_timer, true);
		m_transform_timer = m_label_timer.transform;

		while (m_seconds > 0d)
		{
			// Always wait before updating to make sure the UI is not being
			// destroyed (dismiss() preceded by show()). This addresses any
			// animations and transitions that may occur.
			m_seconds -= 0.5d;

			UIHelper.set_timer(m_label_timer, m_seconds);

			on_timer_changed();

			yield return UIManager.WAIT_FOR_TIMER;

			// Update seconds.
			if (m_seconds <= 0) { fetch_seconds(); }
		}

		NGUITools.SetActive(m_label_timer, false);

		yield return UIManager.WAIT_FOR_TIMER;

		on_timer_complete();
	}

	// Callback for game widget unavailable info component to return to pool.
	protected void on_widget_unavailable_info_hide_complete(WidgetPopupTextLocked widget)
	{
		if (widget == m_widget_unavailable_info)
		{
			m_widget_unavailable_info = null;
		}

		widget.return_to_pool();
	}

	// Callback for when an ad has been presented to the user.
	protected void on_interstitial_displayed_listener(string provider, string placement_alias)
	{
		// Interstitial might had been shown automatically by the game. Ideally, it should be showninitiated by a user.
		if(provider.Contains("InternalInterstitial")) { return; }

		disable_input(this);
	}

	// Callback for when an ad has been closed.
	protected void on_interstitial_dismissed_listener(string provider, string placement_alias)
	{
		enable_input(this);
	}

	// Callback for when we get a response from the user signing into their Google Play Account.
	protected virtual void on_game_social_login_complete_listener(bool silent)
	{
		enable_input(this);
		GameSocialManager.on_login_complete_event -= on_game_social_login_complete_listener;
		GameSocialManager.on_login_failed_event -= on_game_social_login_failed_listener;

		PopupManager.show<PopupGameSocial>();
	}

	// Callback for when we get a negative response from the user signing into their Google Play Account.
	protected virtual void on_game_social_login_failed_listener(bool silent)
	{
		enable_input(this);
		GameSocialManager.on_login_complete_event -= on_game_social_login_complete_listener;
		GameSocialManager.on_login_failed_event -= on_game_social_login_failed_listener;

		PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_GOOGLE_PLAY_CANNOT_LOGIN"));
	}

	// Callback for the game unpausing.
	private void on_game_unpause_listener()
	{
		// Fetch potential updated duration for UI timers.
		if (IsShowing) { fetch_seconds(); }
	}

	// Callback for when the saved game has finished loaded.
	protected virtual void on_load_game_state_finished_listener(bool success) {}

	// Shows the UI on GameObject and tweens after the method finished.
	private void invoke_show(UIShowSource source)
	{
		// This code is checked before the NGUITools.SetActive(m_root, true) is called in case one fingerdown input that was not processed by NGUI,
		// so it may have captured a NGUI button from an already shown UI, causing it to become inactive at the end of the frame.
		if (IsShowing || m_dismiss_in_progress) { return; }

		NGUITools.SetActive(gameObject, true);

		// A reshow from tombstone with no tracked source keeps the earlier ShowSource.
		if (source != UIShowSource.Untracked || !IsTombstoned)
		{
			// Reprocess will lose the state saved in IsTombstoned, so it has to be cleared at the end.
			ShowSource = source;
		}

		IsShowing = true;
		IsTombstoned = false;

		// This might look to be an explicit check, but any more generalized solutions are too slow.
		if (this is PopupBase) { s_time_show[typeof(PopupBase)] = Time.time; }
		else if (this is ScreenBase) { s_time_show[typeof(ScreenBase)] = Time.time; }
		else if (this is TutorialBase) { s_time_show[typeof(TutorialBase)] = Time.time; }

		// Save a few cycles by using a shorter assignment.
		s_time_show[typeof(UIBase)] = Time.time;
		s_time_show[GetType()] = Time.time;

		on_show_start();
	}

	// Reset any temporary variables in case the class gets re-used multiple times.
	private void revert_states()
	{
		m_seconds = 0;
		m_timer_coroutine_active = false;
		m_dismiss_in_progress = false;
		m_disable_input_requests.Clear();
		toggle_all_buttons_available(true);
		toggle_additional_input(true);

		// This should be the final state when changing the visibility on the UI.
		NGUITools.SetActive(gameObject, false);
	}

	// Allows/denies all NGUI buttons in the tree to be clicked on.
	private void toggle_all_buttons_available(bool available)
	{
		if (m_buttons == null)
		{
			m_buttons = GetComponentsInChildren<UIButton>(true);
		}

		for (int i = 0, size = m_buttons.Length; i < size; i++)
		{
			UIButton button = m_buttons[i];
			if (available)
			{
				// Restores each button's availability from before the lock, so buttons that were
				// already unavailable stay that way.
				button.IsAvailable = (button.WasAvailable != null) ? button.WasAvailable.Value : available;
				button.WasAvailable = null;
				button.DisableRequests = null;
			}
			else
			{
				button.DisableRequests = m_disable_input_requests;
				button.WasAvailable = button.IsAvailable;
				button.IsAvailable = false;
			}
		}
	}

	protected virtual void OnDestroy()
	{
		remove_listeners();
	}

	protected virtual void Awake()
	{
		// Initialize variables before show() is communicated from the ScreenManager or PopupManager.
		ShowSource = UIShowSource.Untracked;

		// Inactive children are included, so the particle systems and the buttons found later are
		// all cached at their first lookup, even when hidden.
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);

		// Add events and delegates.
		add_listeners();
	}
}
