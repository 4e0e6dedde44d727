/*
 * Central UI singleton that owns the 2D and 3D cameras, the HUD root, the error and loading
 * overlays and the faded background behind popups, tutorials and the world view. setup subscribes
 * its static listeners, starts the other UI managers, fills the localization cache and settles the
 * number format, so it must run after the singleton's Data instance exists. HUD pieces are created
 * lazily under m_hud_root on first property access. Faded background requests are
 * reference-counted per background type, both by component instance and by singleton type, and a
 * tween only plays on the first request or the last release of a group. Map-load events, language
 * changes and Awake drive the loading overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviourSingleton<UIManager>
{
	#region constants
	public const int STARTING_RENDER_QUEUE = 3000;
	public const float TIME_OUT_INTERVAL = 5.0f;
	public const float TIMER_POLL_RATE = 0.5f;
	public const float UI_REFRESH_RATE = 0.1f;
	#endregion

	#region constants
	/// <summary>
	/// Keys under which SaveSystem stores the chosen language and number format; changing either
	/// string means values saved under the old key are no longer read.
	/// </summary>
	private const string SAVE_KEY_LANGUAGE = "UIManager::Language03";
	private const string SAVE_KEY_NUMBER_FORMAT = "UIManager::NumberFormat";
	#endregion

	#region variables
	/// <summary>
	/// Shared wait objects so coroutines such as scroll_to_beginning reuse one instance instead of
	/// allocating a new WaitForSeconds on every yield.
	/// </summary>
	public static readonly YieldInstruction WAIT_FOR_TIMER = new WaitForSeconds(TIMER_POLL_RATE);
	public static readonly YieldInstruction WAIT_FOR_UI_REFRESH = new WaitForSeconds(UI_REFRESH_RATE);

	[SerializeField]
	private Camera m_camera_2D = null;

	[SerializeField]
	private Camera m_camera_3D = null;

	[SerializeField]
	private Transform m_hud_root = null;

	[SerializeField]
	private GameObject m_error_display = null;

	[SerializeField]
	private UIButton m_error_button = null;

	[SerializeField]
	private UILabel m_error_label = null;

	[SerializeField]
	private GameObject m_loading_display = null;

	[SerializeField]
	private UILabel m_loading_label = null;

	[SerializeField]
	private UIPanel m_panel_fade_background_2D = null;

	[SerializeField]
	private TweenAlpha m_tween_fade_background_2D_show = null;

	[SerializeField]
	private TweenAlpha m_tween_fade_background_2D_dismiss = null;

	[SerializeField]
	private TweenAlpha m_tween_fade_background_3D_show = null;

	[SerializeField]
	private TweenAlpha m_tween_fade_background_3D_dismiss = null;

	/// <summary>
	/// Depth given to the 2D fade panel; get_faded_target_depth picks the highest-priority type
	/// that has requests. World has no entry because it drives the 3D tweens and never sets panel
	/// depth from this table.
	/// </summary>
	private static readonly Dictionary<FadedBackgroundType, int> FADED_PANEL_DEPTH = new Dictionary<FadedBackgroundType, int>()
	{
		{ FadedBackgroundType.Popup, 30 },
		{ FadedBackgroundType.Tutorial, 50 },
		{ FadedBackgroundType.Loading, 100 },
	};

	private static NumberFormat s_number_format = NumberFormat.Default;

	private static HUDBottom   s_hud_bottom   = null;
	private static HUDTop      s_hud_top      = null;
	private static Toaster     s_toaster      = null;
	private static WidgetDebug s_widget_debug = null;

	private static bool s_is_language_loaded = false;

	/// <summary>
	/// Instance requesters per background type; each list holds a requester at most once. Every
	/// non-None type needs a key here because the lookups index directly and would throw for a
	/// missing key.
	/// </summary>
	private static Dictionary<FadedBackgroundType, List<MonoBehaviour>> s_faded_requests = new Dictionary<FadedBackgroundType, List<MonoBehaviour>>()
	{
		{ FadedBackgroundType.Popup, new List<MonoBehaviour>() },
		{ FadedBackgroundType.World, new List<MonoBehaviour>() },
		{ FadedBackgroundType.Tutorial, new List<MonoBehaviour>() },
		{ FadedBackgroundType.Loading, new List<MonoBehaviour>() }
	};

	/// <summary>
	/// Type requesters from singletons, kept apart from the instance lists but summed with them in
	/// get_faded_request_count.
	/// </summary>
	private static Dictionary<FadedBackgroundType, List<Type>> s_faded_requests_t = new Dictionary<FadedBackgroundType, List<Type>>()
	{
		{ FadedBackgroundType.Popup, new List<Type>() },
		{ FadedBackgroundType.World, new List<Type>() },
		{ FadedBackgroundType.Tutorial, new List<Type>() },
		{ FadedBackgroundType.Loading, new List<Type>() }
	};
	#endregion

	#region properties
	/// <summary>
	/// Format taken from ABVariables in setup, or Default if that value can't be parsed; used only
	/// when no number format has been saved.
	/// </summary>
	public static NumberFormat NumberFormatLPV { get; private set; }
	/// <summary>
	/// Set by scroll_to_beginning and cleared by the scroll callback; the coroutine polls it, so it
	/// is shared by all running scrolls.
	/// </summary>
	public static bool         IsWaitingForMap { get; set; }

	public static Camera Camera2D
	{
		get { return MonoBehaviourSingleton<UIManager>.Data.m_camera_2D; }
	}

	public static Camera Camera3D
	{
		get { return MonoBehaviourSingleton<UIManager>.Data.m_camera_3D; }
	}

	/// <summary>
	/// Gets or sets the language.
	/// </summary>
	/// <value>The language.</value>
	public static string Language
	{
		// Returns the saved name, or an empty string if none was stored; load_language treats
		// empty as a first run.
		get
		{
			return SaveSystem.get_string(UIManager.SAVE_KEY_LANGUAGE, string.Empty);
		}
		// Names not in Localization.knownLanguages are ignored, leaving both Localization and the
		// saved value unchanged.
		set
		{
			bool is_valid_language = false;

			for (int i = 0; i < Localization.knownLanguages.Length; ++i)
			{
				if (Localization.knownLanguages[i] == value)
				{
					is_valid_language = true;
					break;
				}
			}

			if (!is_valid_language) { return; }

			// The value saved is read back from Localization.language after assignment rather than
			// taken from the argument.
			Localization.language = value;

			SaveSystem.set_string(UIManager.SAVE_KEY_LANGUAGE, Localization.language);
		}
	}

	public static HUDBottom HUDBottom
	{
		get
		{
			// Unity's null check is also true for a destroyed object, so the prefab is
			// instantiated and parented under the HUD root on first access and again after
			// destruction; otherwise the cached instance is returned.
			if (UIManager.s_hud_bottom == null)
			{
				UIManager.s_hud_bottom = UIPrefabReferences.instantiate<HUDBottom>();
				GameHelper.add_child_to_parent(UIManager.s_hud_bottom.transform, MonoBehaviourSingleton<UIManager>.Data.m_hud_root, true);
			}

			return UIManager.s_hud_bottom;
		}
	}

	/// <summary>
	/// Same lazy creation under the HUD root as HUDBottom.
	/// </summary>
	public static HUDTop HUDTop
	{
		get
		{
			if (UIManager.s_hud_top == null)
			{
				UIManager.s_hud_top = UIPrefabReferences.instantiate<HUDTop>();
				GameHelper.add_child_to_parent(UIManager.s_hud_top.transform, MonoBehaviourSingleton<UIManager>.Data.m_hud_root, true);
			}

			return UIManager.s_hud_top;
		}
	}

	/// <summary>
	/// Same lazy creation under the HUD root as HUDBottom.
	/// </summary>
	public static Toaster Toaster
	{
		get
		{
			if (UIManager.s_toaster == null)
			{
				UIManager.s_toaster = UIPrefabReferences.instantiate<Toaster>();
				GameHelper.add_child_to_parent(UIManager.s_toaster.transform, MonoBehaviourSingleton<UIManager>.Data.m_hud_root, true);
			}

			return UIManager.s_toaster;
		}
	}

	/// <summary>
	/// Same lazy creation under the HUD root as HUDBottom; debug_toggle_widget_debug checks the
	/// backing field to tell first use from later ones.
	/// </summary>
	public static WidgetDebug WidgetDebug
	{
		get
		{
			if (UIManager.s_widget_debug == null)
			{
				UIManager.s_widget_debug = UIPrefabReferences.instantiate<WidgetDebug>();
				GameHelper.add_child_to_parent(UIManager.s_widget_debug.transform, MonoBehaviourSingleton<UIManager>.Data.m_hud_root, true);
			}

			return UIManager.s_widget_debug;
		}
	}

	public static NumberFormat NumberFormat
	{
		get
		{
			return UIManager.s_number_format;
		}
		// Persists the format, pushes it to StringDefinitions, then sends on_number_format_change
		// to the UIManager GameObject and all its children; DontRequireReceiver avoids errors when
		// nothing handles it. setup always assigns this, so the message fires at startup too.
		set
		{
			UIManager.s_number_format = value;
			SaveSystem.set_enum<NumberFormat>(UIManager.SAVE_KEY_NUMBER_FORMAT, UIManager.s_number_format);
			StringDefinitions.set_number_format(UIManager.s_number_format);

			MonoBehaviourSingleton<UIManager>.Data.BroadcastMessage("on_number_format_change", SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	#region functions
	/// <summary>
	/// Listeners are attached first, then the dependent managers are set up, and only then is the
	/// localization cache filled from their current state.
	/// </summary>
	public static void setup()
	{
		add_listeners();

		UIPrefabReferences.setup();
		ScreenManager.setup();
		PopupManager.setup();
		IncentivizeManager.setup();
		TutorialManager.setup();
		FlyoffManager.setup();
		NoticeManager.setup();

		cache_localization();

		try
		{
			// Parsing ignores case; an unknown value throws and falls back to Default, and the
			// finally block runs either way so NumberFormat is always assigned.
			NumberFormatLPV = (NumberFormat)Enum.Parse(typeof(NumberFormat), ABVariables.NUMBER_FORMAT_TYPE.Value, true);
		}
		catch (Exception)
		{
			NumberFormatLPV = NumberFormat.Default;
		}
		finally
		{
			// A saved user choice wins over the ABVariables value.
			if (SaveSystem.has_key(UIManager.SAVE_KEY_NUMBER_FORMAT))
			{
				UIManager.NumberFormat = SaveSystem.get_enum<NumberFormat>(UIManager.SAVE_KEY_NUMBER_FORMAT, NumberFormat.Default);
			}
			else
			{
				UIManager.NumberFormat = UIManager.NumberFormatLPV;
			}
		}

		// The support tool turns on all tutorials; otherwise show_admin_tools is deferred by one
		// UI refresh interval.
		if (CloudPatchHandler.IsCustomerSupportTool)
		{
			TutorialManager.debug_toggle_all_tutorials(true);
		}
		else
		{
			MonoBehaviourSingleton<UIManager>.wait_to_call(UIManager.show_admin_tools, UIManager.UI_REFRESH_RATE);
		}
	}

	/// <summary>
	/// Only a type that previously enabled this background can release it; anything else returns
	/// without touching the tweens.
	/// </summary>
	public static void disable_faded_background<T>(FadedBackgroundType faded_background_type, bool is_instant = false) where T : MonoBehaviourSingleton<T>
	{
		if (faded_background_type == FadedBackgroundType.None) { return; }

		Type requester = typeof(T);
		if (!UIManager.s_faded_requests_t[faded_background_type].Contains(requester)) { return; }

		UIManager.s_faded_requests_t[faded_background_type].Remove(requester);
		UIManager.toggle_faded_background(false, faded_background_type, is_instant);
	}

	/// <summary>
	/// Instance counterpart of the generic overload; a null or unregistered requester is ignored.
	/// </summary>
	public static void disable_faded_background(MonoBehaviour requester, FadedBackgroundType faded_background_type, bool is_instant = false)
	{
		if (faded_background_type == FadedBackgroundType.None)             { return; }
		if (requester == null || !UIManager.s_faded_requests[faded_background_type].Contains(requester)) { return; }

		UIManager.s_faded_requests[faded_background_type].Remove(requester);
		UIManager.toggle_faded_background(false, faded_background_type, is_instant);
	}

	/// <summary>
	/// A type already registered is ignored, so one singleton counts as a single request however
	/// often it asks.
	/// </summary>
	public static void enable_faded_background<T>(FadedBackgroundType faded_background_type, bool is_instant = false) where T : MonoBehaviourSingleton<T>
	{
		if (faded_background_type == FadedBackgroundType.None) { return; }

		Type requester = typeof(T);
		if (UIManager.s_faded_requests_t[faded_background_type].Contains(requester)) { return; }

		UIManager.s_faded_requests_t[faded_background_type].Add(requester);
		UIManager.toggle_faded_background(true, faded_background_type, is_instant);
	}

	/// <summary>
	/// Requesters whose own GameObject is inactive (activeSelf false) are refused, as are
	/// duplicates and null.
	/// </summary>
	public static void enable_faded_background(MonoBehaviour requester, FadedBackgroundType faded_background_type, bool is_instant = false)
	{
		if (faded_background_type == FadedBackgroundType.None)                           { return; }
		if (requester == null || !requester.gameObject.activeSelf || UIManager.s_faded_requests[faded_background_type].Contains(requester)) { return; }

		UIManager.s_faded_requests[faded_background_type].Add(requester);
		UIManager.toggle_faded_background(true, faded_background_type, is_instant);
	}

	/// <summary>
	/// Searches only the direct children of root, defaulting to the HUD root. UIBase subclasses
	/// count as active when IsShowing is set, other components when their GameObject's activeSelf
	/// is true; the scan runs from the last child and stops at the first hit.
	/// </summary>
	public static bool is_active<T>(Transform root = null) where T : Component
	{
		if (root == null) { root = MonoBehaviourSingleton<UIManager>.Data.m_hud_root.transform; }
		if (root == null) { return false; }

		// IsSubclassOf is false for UIBase itself, so is_active<UIBase> takes the activeSelf
		// branch.
		if (typeof(T).IsSubclassOf(typeof(UIBase)))
		{
			UIBase[] colection = GameHelper.get_components_in_direct_children<T>(root, true) as UIBase[];
			for (int i = colection.Length - 1; i >= 0; --i)
			{
				if (colection[i].IsShowing) { return true; }
			}
		}
		else
		{
			T[] colection = GameHelper.get_components_in_direct_children<T>(root, false);
			for (int i = colection.Length - 1; i >= 0; --i)
			{
				if (colection[i].gameObject.activeSelf) { return true; }
			}
		}
		return false;
	}

	/// <summary>
	/// Runs once. With nothing saved, the device language is mapped to a display name and stored
	/// through the Language setter, with English for any language not listed; a saved name is
	/// applied to Localization directly. StringDefinitions is set up afterwards in both cases.
	/// </summary>
	public static void load_language()
	{
		if (UIManager.s_is_language_loaded) { return; }

		if (string.IsNullOrEmpty(UIManager.Language))
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.ChineseSimplified:  UIManager.Language = "Chinese (Simplified)";  break;
				case SystemLanguage.ChineseTraditional: UIManager.Language = "Chinese (Traditional)"; break;
				case SystemLanguage.Dutch:              UIManager.Language = "Dutch";                 break;
				case SystemLanguage.English:            UIManager.Language = "English";               break;
				case SystemLanguage.French:             UIManager.Language = "French";                break;
				case SystemLanguage.German:             UIManager.Language = "German";                break;
				case SystemLanguage.Italian:            UIManager.Language = "Italian";               break;
				case SystemLanguage.Japanese:           UIManager.Language = "Japanese";              break;
				case SystemLanguage.Korean:             UIManager.Language = "Korean";                break;
				case SystemLanguage.Norwegian:          UIManager.Language = "Norwegian";             break;
				case SystemLanguage.Portuguese:         UIManager.Language = "Portuguese";            break;
				case SystemLanguage.Russian:            UIManager.Language = "Russian";               break;
				case SystemLanguage.Spanish:            UIManager.Language = "Spanish";               break;

				default:                                UIManager.Language = "English";               break;
			}
		}
		else
		{
			// The saved name was validated when stored, so it is not rechecked here.
			Localization.language = UIManager.Language;
		}

		// The flag is set last so OnLocalize ignores language events fired during this first load.
		StringDefinitions.setup();
		UIManager.s_is_language_loaded = true;
	}

	/// <summary>
	/// Ignored while loading or while a screen is being created; otherwise the topmost layer
	/// handles it, in the order tutorial, popup, screen, bottom HUD.
	/// </summary>
	public static void navigate_backwards()
	{
		if (MonoBehaviourSingleton<UIManager>.Data.m_loading_display.activeSelf) { return; }
		if (ScreenManager.IsInstantiating)                                       { return; }

		if (TutorialManager.is_any_active())
		{
			TutorialManager.navigate_backwards();
		}
		else if (PopupManager.is_any_active())
		{
			PopupManager.navigate_backwards();
		}
		else if (ScreenManager.is_any_active())
		{
			ScreenManager.navigate_backwards();
		}
		else if (is_active<HUDBottom>())
		{
			HUDBottom.navigate_backwards();
		}
	}

	/// <summary>
	/// Empty URLs are dropped; when offline the no-internet popup is shown instead of opening the
	/// link.
	/// </summary>
	public static void open_url(string url)
	{
		if (string.IsNullOrEmpty(url)) { return; }

		if (NetworkStateManager.isConnected)
		{
			Application.OpenURL(url);
		}
		else
		{
			PopupManager.show<PopupNoInternet>();
		}
	}

	/// <summary>
	/// The support tool hides the loading overlay here itself; the normal path shows the map and
	/// leaves the overlay to the map-load listeners.
	/// </summary>
	public static void show()
	{
		if (CloudPatchHandler.IsCustomerSupportTool)
		{
			ScreenManager.show<ScreenCloudPatch>();
			UIManager.dismiss_loading_text();
		}
		else
		{
			ScreenManager.show<ScreenMap>();
		}
	}

	/// <summary>
	/// Removes only the two log handlers and deactivates the UI object; the other listeners from
	/// add_listeners stay attached. Removing a handler that was never added is a no-op.
	/// </summary>
	public static void shut_down()
	{
		DebugManager.OnLogEvent -= UIManager.on_debug_log_listener;
		Application.logMessageReceived -= UIManager.handle_log;
		NGUITools.SetActive(MonoBehaviourSingleton<UIManager>.Data.gameObject, false);
	}

	/// <summary>
	/// Thin wrapper so other code can schedule on the UIManager singleton without naming it.
	/// </summary>
	public static void ui_delayed_call(Action action, float delay = 0.0f)
	{
		MonoBehaviourSingleton<UIManager>.wait_to_call(action, delay);
	}

	/// <summary>
	/// Must run as a coroutine. It blocks input and hides the bottom HUD and toaster, scrolls the
	/// map to the first kingdom, polls every 0.1 s until the scroll callback clears
	/// IsWaitingForMap, waits one more refresh, then restores input and HUD after input_delay
	/// seconds.
	/// </summary>
	public static IEnumerator scroll_to_beginning(float input_delay = 0.0f)
	{
		ScreenMap screen = ScreenManager.get<ScreenMap>();
		UIManager.IsWaitingForMap = true;

		HUDTop.disable_input(screen);
		HUDBottom.dismiss();
		Toaster.dismiss();
		screen.disable_input(screen);

		screen.shrink_widgets_on_sockets();
		screen.scroll_to_socket(KingdomManager.ActiveLineageKingdomFirst, () => {
			UIManager.IsWaitingForMap = false;
		});

		while (UIManager.IsWaitingForMap)
		{
			yield return UIManager.WAIT_FOR_UI_REFRESH;
		}

		yield return UIManager.WAIT_FOR_UI_REFRESH;
		MonoBehaviourSingleton<UIManager>.wait_to_call(() => {
			HUDTop.enable_input(screen);
			HUDBottom.show();
			Toaster.show();

			screen.enable_input(screen);
		}, input_delay);
	}

	/// <summary>
	/// Calls are compiled out unless DEBUG or UNITY_EDITOR is defined. The first call creates and
	/// initializes the widget; later calls toggle its visibility.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_toggle_widget_debug()
	{
		if (UIManager.s_widget_debug == null)
		{
			UIManager.WidgetDebug.init();
		}
		else
		{
			UIManager.s_widget_debug.toggle_visibility();
		}
	}
	#endregion

	#region events
	/// <summary>
	/// Closes the current error and shows the next queued one, hiding the panel only once the queue
	/// is empty.
	/// </summary>
	public void on_debug_error_click()
	{
		ErrorManager.dismiss();

		if (ErrorManager.HasErrors)
		{
			UIManager.debug_display_error(ErrorManager.peek());
		}
		else
		{
			NGUITools.SetActive(MonoBehaviourSingleton<UIManager>.Data.m_error_display, false);
		}
	}
	#endregion

	#region functions
	/// <summary>
	/// Builds the header from the log type and prefixes. A whitelisted developer warning, for
	/// example, reads "WHITELISTED || DEVELOPER || WARNING:" plus two line breaks and the message.
	/// Whitelisted errors tint the button orange-pink, errors and exceptions red and everything
	/// else orange, all at 0.75 alpha.
	/// </summary>
	public static void debug_display_error(ErrorManager.Error error)
	{
		if (error == null) { return; }

		UIButton.current = null;
		NGUITools.SetActive(MonoBehaviourSingleton<UIManager>.Data.m_error_display, true);

		string error_message = error.LogType.ToString().ToUpper() + ":\n\n";

		if (error.IsDevLog)
		{
			error_message = "DEVELOPER || " + error_message;
		}

		Color color;
		if (error.IsWhitelisted)
		{
			error_message = "WHITELISTED || " + error_message;
			color = new Color(1, 0.5f, 0.3125f, 0.75f);
		}
		else if (error.LogType == LogType.Error || error.LogType == LogType.Exception)
		{
			color = new Color(1, 0, 0, 0.75f);
		}
		else
		{
			color = new Color(1, 0.3125f, 0, 0.75f);
		}

		MonoBehaviourSingleton<UIManager>.Data.m_error_button.defaultColor = color;

		UIHelper.set_value(MonoBehaviourSingleton<UIManager>.Data.m_error_label, error_message + error.Message);
	}

	public override void editor_validate()
	{
	}

	/// <summary>
	/// Fills UILocalize.s_cache with display names for the active festival, kingdom and tournament
	/// state, then raises the change event so localized widgets can refresh. It runs at setup, on
	/// tournament events and from localize_managers.
	/// </summary>
	private static void cache_localization()
	{
		UILocalize.s_cache [LocalizationCacheType.FESTIVAL_NAME]                = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE       [FestivalManager.ActiveCurrencyFestival];
		UILocalize.s_cache [LocalizationCacheType.FESTIVAL_NAME_PLURAL]         = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[FestivalManager.ActiveCurrencyFestival];
		UILocalize.s_cache [LocalizationCacheType.PRESTIGE_NAME]                = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE       [KingdomManager.ActiveCurrencyPrestige];
		UILocalize.s_cache [LocalizationCacheType.PRESTIGE_NAME_PLURAL]         = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige];
		UILocalize.s_cache [LocalizationCacheType.SOFT_CURRENCY_NAME]           = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE       [KingdomManager.ActiveCurrencySoft];
		UILocalize.s_cache [LocalizationCacheType.SOFT_CURRENCY_NAME_PLURAL]    = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencySoft];

		UILocalize.s_cache [LocalizationCacheType.FESTIVAL_TYPE]                = StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival];
		UILocalize.s_cache [LocalizationCacheType.INCOME_MULTIPLIER]            = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[KingdomManager.ActiveIncomeMultipler];
		UILocalize.s_cache [LocalizationCacheType.KINGDOM_TYPE]                 = StringDefinitions.DISPLAY_NAMES_LINEAGE[KingdomManager.ActiveLineage];
		UILocalize.s_cache [LocalizationCacheType.LINEAGE_TYPE]                 = StringDefinitions.DISPLAY_NAMES_LINEAGE[TournamentManager.ActiveLineage];
		UILocalize.s_cache [LocalizationCacheType.LEAGUE_NAME]                  = StringDefinitions.build_string(TournamentManager.CurrentLeague);

		UILocalize.invoke_localization_cache_changed_event();
	}

	/// <summary>
	/// Re-localizes manager strings before refreshing the cache, for festival, lineage and language
	/// changes.
	/// </summary>
	private static void localize_managers()
	{
		AchievementManager.localize_strings();
		ProductManager.localize_strings();
		QuestManager.localize_strings();
		UIManager.cache_localization();
	}

	/// <summary>
	/// Reverses show_loading_text; the bottom HUD is shown only when the map screen is active.
	/// </summary>
	private static void dismiss_loading_text()
	{
		NGUITools.SetActive(MonoBehaviourSingleton<UIManager>.Data.m_loading_display, false);
		UIManager.HUDTop.show();
		UIManager.Toaster.show();
		if (ScreenManager.is_active<ScreenMap>()) { UIManager.HUDBottom.show(); }
		FlyoffManager.toggle_all_depths(true);
	}

	/// <summary>
	/// 3D counts only World; 2D sums Popup, Tutorial and Loading. For example, one popup instance
	/// plus one tutorial type gives a 2D count of 2.
	/// </summary>
	private static int get_faded_request_count(bool is_3D)
	{
		if (is_3D) { return get_faded_request_count(FadedBackgroundType.World); }

		return get_faded_request_count(FadedBackgroundType.Popup)
			 + get_faded_request_count(FadedBackgroundType.Tutorial)
		     + get_faded_request_count(FadedBackgroundType.Loading);
	}

	/// <summary>
	/// Instance and type requests are added together, so both kinds keep the background up.
	/// </summary>
	private static int get_faded_request_count(FadedBackgroundType faded_background_type)
	{
		return UIManager.s_faded_requests[faded_background_type].Count + UIManager.s_faded_requests_t[faded_background_type].Count;
	}

	/// <summary>
	/// Priority is Loading (100), then Tutorial (50), then Popup (30); Popup's depth is also
	/// returned when nothing is requested.
	/// </summary>
	private static int get_faded_target_depth()
	{
		if (get_faded_request_count(FadedBackgroundType.Loading) > 0)
		{
			 return UIManager.FADED_PANEL_DEPTH[FadedBackgroundType.Loading];
		}
		else if (get_faded_request_count(FadedBackgroundType.Tutorial) > 0)
		{
			 return UIManager.FADED_PANEL_DEPTH[FadedBackgroundType.Tutorial];
		}

		 return UIManager.FADED_PANEL_DEPTH[FadedBackgroundType.Popup];
	}

	/// <summary>
	/// Depth is updated on every call, even when no tween plays. A show plays only when its group's
	/// count has just reached 1, and a hide only at 0. Example: a popup enables (2D count 1, fade
	/// in at depth 30); a tutorial enables (count 2, depth 50, no tween); the popup releases (count
	/// 1, nothing); the tutorial releases (count 0, fade out).
	/// </summary>
	private static void toggle_faded_background(bool visible, FadedBackgroundType faded_background_type, bool is_instant)
	{
		MonoBehaviourSingleton<UIManager>.Data.m_panel_fade_background_2D.depth = UIManager.get_faded_target_depth();
		bool is_3D_request = faded_background_type == FadedBackgroundType.World;

		if ( visible && UIManager.get_faded_request_count(is_3D_request) != 1) { return; }
		if (!visible && UIManager.get_faded_request_count(is_3D_request) != 0) { return; }

		// Lets prevent overlapping 2D and 3D alpha tweens. May produce undesired results otherwise.
		if (!is_3D_request && UIManager.get_faded_request_count(true) > 0)
		{
			// With world requests active, the 3D fade runs opposite to the 2D one: a 2D show
			// dismisses the 3D fade and a 2D hide shows it again.
			UIManager.play_faded_background_tweens(!visible, true, is_instant);
		}

		UIManager.play_faded_background_tweens(visible, is_3D_request, is_instant);
	}

	/// <summary>
	/// Both tweens of the chosen pair are stopped before one is played, so a show and a dismiss
	/// never run together.
	/// </summary>
	private static void play_faded_background_tweens(bool visible, bool is_3D, bool is_instant)
	{
		TweenAlpha dismiss_tween = null;
		TweenAlpha show_tween    = null;
		TweenAlpha play_tween    = null;
		bool       skip_delay    = true;

		if (is_3D)
		{
			dismiss_tween = MonoBehaviourSingleton<UIManager>.Data.m_tween_fade_background_3D_dismiss;
			show_tween    = MonoBehaviourSingleton<UIManager>.Data.m_tween_fade_background_3D_show;
		}
		else
		{
			dismiss_tween = MonoBehaviourSingleton<UIManager>.Data.m_tween_fade_background_2D_dismiss;
			show_tween    = MonoBehaviourSingleton<UIManager>.Data.m_tween_fade_background_2D_show;
		}

		// The start delay is skipped only when neither tween was already running, that is when not
		// interrupting another fade.
		skip_delay = !show_tween.enabled && !dismiss_tween.enabled;

		show_tween.enabled    = false;
		dismiss_tween.enabled = false;

		play_tween = visible ? show_tween : dismiss_tween;

		if (is_instant)
		{
			// An instant change jumps to the tween's end value without enabling the tween.
			play_tween.value = play_tween.to;
		}
		else
		{
			UIHelper.play(play_tween, true, skip_delay);
		}
	}

	private static void show_admin_tools()
	{
		if (DebugManager.IsDebugBuild)
		{
		}
	}

	/// <summary>
	/// Does nothing if the overlay is already up. The is_active checks also stop the HUD properties
	/// from creating HUD pieces that don't exist yet.
	/// </summary>
	private static void show_loading_text()
	{
		if (MonoBehaviourSingleton<UIManager>.Data.m_loading_display.activeSelf) return;

		PopupManager.dismiss_all();

		FlyoffManager.toggle_all_depths(false);

		NGUITools.SetActive(MonoBehaviourSingleton<UIManager>.Data.m_loading_display, true);
		UIHelper.set_value(MonoBehaviourSingleton<UIManager>.Data.m_loading_label, StringDefinitions.get_loading_screen_string());

		if (is_active<HUDBottom>())
		{
			HUDBottom.dismiss();
		}

		if (is_active<HUDTop>())
		{
			HUDTop.dismiss();
		}

		if (is_active<Toaster>())
		{
			Toaster.dismiss();
		}
	}

	/// <summary>
	/// Subscribes to static events; a second setup call would add every handler again.
	/// </summary>
	private static void add_listeners()
	{
		FestivalManager  .on_festival_state_changed_event      += UIManager.on_festival_state_changed_listener;
		InputHandler     .on_android_back_button_event         += UIManager.on_android_back_button_listener;
		InputHandler     .on_android_menu_button_event         += UIManager.on_android_menu_button_listener;
		KingdomManager   .on_lineage_changed_event             += UIManager.on_lineage_changed_listener;
		ScreenBase       .on_screen_show_event                 += UIManager.on_screen_show_listener;
		ScreenBase       .on_screen_dismiss_event              += UIManager.on_screen_dismiss_listener;
		ScreenMap        .on_load_map_start_event              += UIManager.on_load_map_start_listener;
		ScreenMap        .on_load_map_complete_event           += UIManager.on_load_map_complete_listener;
		TournamentManager.on_tournament_assign_league_event    += UIManager.on_tournament_assign_league_listener;
		TournamentManager.on_tournament_enroll_event           += UIManager.on_tournament_enroll_listener;
		TournamentManager.on_tournament_state_changed_event    += UIManager.on_tournament_state_changed_listener;
		UIButton         .on_unavailable_button_click          += UIManager.on_unavailable_button_listener;
		UICamera         .onPress                              += UIManager.on_touch_listener;

		// Log handlers that open the error panel are attached only on developer devices.
		if (DebugManager.IsDeveloperDevice)
		{
			DebugManager.OnLogEvent              += UIManager.on_debug_log_listener;
			Application .logMessageReceived      += UIManager.handle_log;
		}
	}

	/// <summary>
	/// The guards match navigate_backwards, so the dismiss sound plays only when navigation can
	/// proceed.
	/// </summary>
	private static void on_android_back_button_listener()
	{
		if (MonoBehaviourSingleton<UIManager>.Data.m_loading_display.activeSelf) return;
		if (ScreenManager.IsInstantiating) { return; }
		SoundManager.play_sound(SoundType.ButtonDismiss00);
		UIManager.navigate_backwards();
	}

	/// <summary>
	/// Opens settings only from the map screen, with no popup or tutorial active and top HUD input
	/// enabled.
	/// </summary>
	private static void on_android_menu_button_listener()
	{
		if (MonoBehaviourSingleton<UIManager>.Data.m_loading_display.activeSelf) { return; }
		if (ScreenManager.IsInstantiating)                                       { return; }
		if (HUDTop.IsInputDisabled)                                              { return; }
		if (PopupManager.is_any_active())                                        { return; }
		if (TutorialManager.is_any_active())                                     { return; }
		if (!ScreenManager.is_active<ScreenMap>())                               { return; }

		SoundManager.play_sound(SoundType.ButtonDismiss00);
		ScreenManager.show<ScreenSettings>();
	}

	private static void on_festival_state_changed_listener()
	{
		UIManager.localize_managers();
	}

	private static void on_lineage_changed_listener(LineageType previous_lineage_type, LineageType new_lineage_type)
	{
		UIManager.localize_managers();
	}

	private static void on_load_map_start_listener()
	{
		UIManager.show_loading_text();
	}

	private static void on_load_map_complete_listener()
	{
		UIManager.dismiss_loading_text();
	}

	/// <summary>
	/// Once the last screen closes, world-depth flyoffs are shown again.
	/// </summary>
	private static void on_screen_dismiss_listener(ScreenBase screen)
	{
		if (!ScreenManager.is_any_active())
		{
			FlyoffManager.toggle_depth(FlyoffDepth.World, true);
		}
	}

	/// <summary>
	/// Menu screens hide the bottom HUD; other screens show it only when the map is active. The top
	/// HUD is shown in both cases.
	/// </summary>
	private static void on_screen_show_listener(ScreenBase screen)
	{
		if (screen is ScreenMenu)
		{
			if (UIManager.is_active<HUDBottom>())
			{
				HUDBottom.dismiss();
			}

			HUDTop.show();
		}
		else
		{
			if (ScreenManager.is_active<ScreenMap>()) { HUDBottom.show(); }
			HUDTop.show();
		}
	}

	/// <summary>
	/// On release, the last event's screen position is converted through the 2D camera and a tap
	/// effect is spawned there.
	/// </summary>
	private static void on_touch_listener(GameObject game_object, bool is_pressed)
	{
		if (!is_pressed)
		{
			Vector3  input_world_position = UIManager.Camera2D.ScreenToWorldPoint(UICamera.lastEventPosition);
			VisualEffectsManager.spawn_visual_effect(VisualEffectType.TapInterface, input_world_position, 0.0f);
		}
	}

	/// <summary>
	/// Tournament events only change cached names, so manager strings are not re-localized.
	/// </summary>
	private static void on_tournament_assign_league_listener()
	{
		cache_localization();
	}

	private static void on_tournament_enroll_listener()
	{
		cache_localization();
	}

	private static void on_tournament_state_changed_listener()
	{
		cache_localization();
	}

	/// <summary>
	/// Lets the nearest UIBase above the button recheck its input-disable requests; the unavailable
	/// sound plays whether or not one is found.
	/// </summary>
	private static void on_unavailable_button_listener()
	{
		if (UIButton.current == null) { return; }

		UIBase base_ui = NGUITools.FindInParents<UIBase>(UIButton.current.transform);
		if (base_ui != null)
		{
			base_ui.validate_disable_input_requests();
		}

		SoundManager.play_sound(SoundType.ButtonUnavailable);
	}

	/// <summary>
	/// Shows whatever error is at the front of ErrorManager's queue, which may not be the message
	/// just logged.
	/// </summary>
	private static void on_debug_log_listener(LogLevel log_level, string message)
	{
		if (Application.isPlaying)
		{
			if (log_level == LogLevel.ERROR || log_level == LogLevel.EXCEPTION)
			{
				UIManager.debug_display_error(ErrorManager.peek());
			}
		}
	}

	/// <summary>
	/// Every log type except plain Log, including warnings and asserts, opens the error panel.
	/// </summary>
	private static void handle_log(string message, string stack_trace, LogType log_type)
	{
		if (Application.isPlaying)
		{
			if (log_type != LogType.Log)
			{
				UIManager.debug_display_error(ErrorManager.peek());
			}
		}
	}

	/// <summary>
	/// Ignored until load_language has finished. Afterwards it rebuilds string definitions behind
	/// the loading overlay, re-localizes managers and removes the overlay one second later.
	/// </summary>
	private void OnLocalize()
	{
		if (!s_is_language_loaded) return;

		StringDefinitions.setup();

		show_loading_text();
		localize_managers();

		MonoBehaviourSingleton<UIManager>.wait_to_call(UIManager.dismiss_loading_text, 1.0f);
	}

	/// <summary>
	/// base.Awake runs first, then the loading overlay is shown at once so it covers the UI until
	/// the map or support screen dismisses it.
	/// </summary>
	override protected void Awake()
	{
		base.Awake();

		NGUITools.SetActive(m_loading_display, true);
		UIHelper.set_value(m_loading_label, StringDefinitions.get_loading_screen_string());
	}
	#endregion
}
