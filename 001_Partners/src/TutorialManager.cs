using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Manager in charge of keeping track and showing tutorials.
public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
{
	// Buffer to check for tutorials while a popup is being shown/dismissed.
	private const float POPUP_BUFFER = 0.5f;

	// Prefix for all tutorials in SaveSystem.
	private const string SAVE_KEY_TUTORIAL_PREFIX = "TutorialManager::";

	// Event delegate that gets called every second as long as there are tutorials being listened to.
	public static event System.Action on_tutorial_heartbeat_event = null;

	// Event delegate that gets called when a tutorial is skipped.
	public static event System.Action<System.Type> on_tutorial_skip_event = null;

	// Transform of the root GameObject that tutorials will be spawned in.
	[SerializeField] private Transform m_tutorials_root = null;

	// Stores which tutorial is currently active to prevent another tutorial from being triggered.
	private static TutorialBase m_current_tutorial = null;

	// Stores the current focus shown by the cursor, if any.
	private static WorldObjectBase m_current_focus_object = null;

	public static WorldObjectBase CurrentFocusObject { get { return m_current_focus_object; } }

	/// <summary>
	/// Must run once before any tutorial is shown; the dismiss listener it registers is what marks
	/// tutorials complete and clears the current one.
	/// </summary>
	public static void setup()
	{
		add_listeners();

		patch();

		// Saving stays off until TutorialFranchise03 has been completed; the dismiss listener
		// repeats this check after every tutorial.
		Main.IsSavingEnabled = has_completed<TutorialFranchise03>();

		// Add tutorials and purchase popups to UI prefab reference for later instantiation.
		UIPrefabReferences.register_tutorials();

		// Starts the 1 second heartbeat to process current tutorials.
		MonoBehaviourSingleton<TutorialManager>.start_coroutine(heartbeat_coroutine());
	}

	// Checks if any major UI is active/about to or finishing transition, which would prevent a new
	// tutorial to be seen until it cleared.
	public static bool is_ui_busy(bool include_multi_upgrade = true)
	{
		// Any class that overrides OnDestroy() should be added to this method in order to detect when
		// they are about to be destroyed otherwise, they will keep stealing the UI away.

		if (Main.IsWaitingForSave)
		{
			return true;
		}

		if (ScreenManager.IsInstantiating)
		{
			return true;
		}

		if (UIManager.IsWaitingForMap)
		{
			return true;
		}

		if (PlayerManager.IsPrestigeOccuring)
		{
			return true;
		}

		if (LuckyEventManager.SecondsRemaining > 0) // Lucky event is running.
		{
			return true;
		}

		// Check if any popup class is active or about to be transitioning.
		// This will potentially avoid many small checks on other popups and screens.
		// Reference: PopupBase.on_show_start().
		if (is_any_active() || PopupManager.is_any_active(true) || PopupOfflineIncome.Pending)
		{
			return true;
		}

		// Tutorial manager will check these only on ScreenMap.
		// Reference: On a popup, when all assets are pushed to suitcase, to when the screen is destroyed.
		if (ScreenManager.is_active<ScreenMap>())
		{
			ScreenMap map_screen = ScreenManager.get<ScreenMap>();
			if (map_screen != null && map_screen.IsScrollableDirty)
			{
				return true;
			}

			if (include_multi_upgrade && WidgetMapBuildingInfo.IsMultiUpgradeActive)
			{
				return true;
			}

			// Delay adding checks on certain popups from each class.
			// It will be too much effort to cover all 300+ of them separatedly.
			if (Time.time - UIBase.get_time_show<PopupBase>() < POPUP_BUFFER ||
				Time.time - UIBase.get_time_dismiss<PopupBase>() < POPUP_BUFFER)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null when the map is missing, shows another kingdom, has no building in the socket,
	/// or the purchase state differs from is_purchased.
	/// </summary>
	public static WidgetMapSocket focus_on_socket<T>(BuildingType building_type, KingdomType kingdom_type, bool is_purchased = true, bool require_visible_on_map = false) where T : TutorialBase
	{
		ScreenMap map = ScreenManager.get<ScreenMap>();
		if (map == null || map.VisibleKingdomType != kingdom_type)
		{
			return null;
		}

		WidgetMapSocket socket = map.get_socket(building_type, kingdom_type);
		if (socket == null || socket.Building == null)
		{
			return null;
		}

		if (socket.Building.IsPurchased != is_purchased || (require_visible_on_map && !socket.IsOnScreen))
		{
			return null;
		}

		// Requested to stop tutorial from stealing the controls after the first focus.
		if (!has_completed<T>())
		{
			System.Action on_complete = null;
			map.scroll_to_socket(socket.Building.KingdomType, on_complete);
		}

		// Only a purchased franchise gets its info panel opened, and only when it is not already
		// expanded, so a repeat call does not toggle it closed.
		if (socket.Building.IsPurchased &&
			socket.Building.BuildingType == BuildingType.Franchise &&
			!socket.IsInfoExpanded)
		{
			socket.on_click();
		}

		return socket;
	}

	// Checks if the cooldown time for tutorials has passed after the last tutorial was dismissed.
	public static bool is_on_cooldown()
	{
		return (Time.time - UIBase.get_time_dismiss<TutorialBase>()) < ABVariables.TUTORIAL_COOLDOWN.Value;
	}

	// Checks if a tutorial was already dismissed.
	public static bool has_completed(TutorialBase tutorial)
	{
		return SaveSystem.get_bool(SAVE_KEY_TUTORIAL_PREFIX + tutorial.ClassName, false);
	}

	public static void debug_toggle_all_tutorials(bool value)
	{
		// Find all classes that inherit from TutorialBase, and set their bool flag to desired value.

		List<System.Type> tutorial_types = Assembly.GetAssembly(typeof(TutorialBase))
												.GetTypes()
												.Where(t => t != typeof(TutorialBase) && typeof(TutorialBase).IsAssignableFrom(t))
												.ToList();
		foreach (System.Type type in tutorial_types)
		{
			// This key uses Type.ToString() while has_completed<T>() uses
			// UIPrefabReferences.get_name<T>(), so the flags match only where both give the same
			// name.
			SaveSystem.set_bool(SAVE_KEY_TUTORIAL_PREFIX + type.ToString(), value);
		}

		// Needs additional steps on the Map screen, if one is shown at this moment.
		if (ScreenManager.get<ScreenMap>() != null)
		{
			ScreenManager.get<ScreenMap>().toggle_widgets_on_sockets(true);
		}

		if (m_current_tutorial != null)
		{
			m_current_tutorial.dismiss();
		}
	}

	// Checks if T tutorial was already seen, but only if U is also true.
	public static bool has_completed<T, U>() where T : TutorialBase where U : TutorialBase
	{
		if (!has_completed<U>())
		{
			SaveSystem.set_bool(SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<T>(), false);
			return false;
		}

		return has_completed<T>();
	}

	// Checks if a tutorial was already dismissed.
	public static bool has_completed<T>() where T : TutorialBase
	{
		return SaveSystem.get_bool(SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<T>(), false);
	}

	public static void reset<T>() where T : TutorialBase
	{
		if (!has_completed<T>())
		{
			return;
		}

		SaveSystem.set_bool(SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<T>(), false);

		// Activates any special behaviours associated with tutorial chains.
		Type type = typeof(T);
		// Looks for a public method named "register" and calls it with no instance, so only a
		// public static register with no parameters works here.
		MethodInfo method_info = type.GetMethod("register");
		if (method_info != null)
		{
			method_info.Invoke(null, null);
		}
	}

	/// <summary>
	/// Does nothing if T is already complete, so the skip event fires at most once for each
	/// completion.
	/// </summary>
	public static void skip<T>() where T : TutorialBase
	{
		if (has_completed<T>())
		{
			return;
		}

		SaveSystem.set_bool(SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<T>(), true);
		if (on_tutorial_skip_event != null)
		{
			on_tutorial_skip_event(typeof(T));
		}
	}

	public static void show<T>() where T : TutorialBase
	{
		if (m_current_tutorial != null)
		{
			// Another tutorial is still processing, do not show the wanted tutorial.
			return;
		}

		if (has_completed<T>())
		{
			return;
		}

		// Checking for UIBase.get_time_dismiss<TutorialBase>() when calling show<T>() is NOT needed.
		// Child classes of TutorialBase should not know about the name / requirement / prerequisite of other Tutorials.
		// Calling this API is the core of the requirement/prerequisite system.

		m_current_tutorial = (TutorialBase)UIPrefabReferences.instantiate<T>();
		// When instantiation returns null the current tutorial stays null, so another tutorial can
		// be tried.
		if (m_current_tutorial == null)
		{
			return;
		}

		GameHelper.add_child_to_parent(m_current_tutorial.transform, MonoBehaviourSingleton<TutorialManager>.Data.m_tutorials_root);
		m_current_tutorial.show();
	}

	// Checks if any tutorial is active.
	public static bool is_any_active()
	{
		return m_current_tutorial != null;
	}

	public static TutorialBase debug_get_top_tutorial()
	{
		// This method is only used by debug console.
		if (DebugManager.IsReleaseBuild)
		{
			return null;
		}

		return m_current_tutorial;
	}

	public static void navigate_backwards()
	{
		if (m_current_tutorial != null)
		{
			m_current_tutorial.navigate_backwards();
		}
	}

	public override void editor_validate()
	{
	}

	// Subscribes to events that we're interested in knowing about.
	private static void add_listeners()
	{
		CloudSaveHandler.on_load_begin_event += on_cloud_save_load_begin_listener;
		TutorialBase.on_tutorial_show_event += on_tutorial_show_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	/// <summary>
	/// Copies the old GemBoost flags to the ProfitBoost keys, so players who finished the old
	/// tutorials do not see them again.
	/// </summary>
	private static void patch()
	{
		SaveSystem.patch_bool(
			SAVE_KEY_TUTORIAL_PREFIX + "TutorialGemBoost00",
			SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<TutorialProfitBoost00>(),
			SavePatchType.CopyOld);
		SaveSystem.patch_bool(
			SAVE_KEY_TUTORIAL_PREFIX + "TutorialGemBoost01",
			SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<TutorialProfitBoost01>(),
			SavePatchType.CopyOld);
		SaveSystem.patch_bool(
			SAVE_KEY_TUTORIAL_PREFIX + "TutorialGemBoost02",
			SAVE_KEY_TUTORIAL_PREFIX + UIPrefabReferences.get_name<TutorialProfitBoost02>(),
			SavePatchType.CopyOld);
	}

	private static IEnumerator heartbeat_coroutine()
	{
		// The loop ends when the heartbeat event has no subscribers, and only setup() starts it;
		// anything that subscribes after that gets no more beats.
		yield return GameHelperTycoon.WAIT_FOR_SECOND;

		while (on_tutorial_heartbeat_event != null)
		{
			on_tutorial_heartbeat_event();
			yield return GameHelperTycoon.WAIT_FOR_SECOND;
		}
	}

	private static void on_cloud_save_load_begin_listener()
	{
		// A tutorial still on screen is dismissed before cloud data replaces the save, and its
		// dismiss listener marks it complete.
		if (m_current_tutorial != null)
		{
			m_current_tutorial.dismiss();
		}
	}

	// Failsafe code - otherwise two tutorials may trigger at the same time.
	private static void on_tutorial_show_listener(TutorialBase tutorial)
	{
		if (tutorial == null)
		{
			return;
		}

		if (m_current_tutorial == null)
		{
			// This is not an issue, the tutorial might had already been skipped.
			return;
		}

		if (tutorial != m_current_tutorial)
		{
			// This should not happen, same reason as in TutorialManager.show<T>().
			return;
		}
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial == null)
		{
			return;
		}

		// Only the tutorial started by show<T>() is recorded, so a dismiss from any other instance
		// leaves the save flags and the current slot as they are.
		if (m_current_tutorial != tutorial)
		{
			return;
		}

		SaveSystem.set_bool(SAVE_KEY_TUTORIAL_PREFIX + tutorial.ClassName, true);

		Main.IsSavingEnabled = has_completed<TutorialFranchise03>();
		// Cleared after the save flag is set, so is_any_active() stays true until completion has
		// been stored.
		m_current_tutorial = null;

		// Force clean up.
		System.GC.Collect();
	}
}
