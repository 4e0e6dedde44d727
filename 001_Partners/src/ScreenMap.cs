using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenMap : ScreenScrollable
{

#region Constant Properties
	public const float Y_MIN_2D = -1f;
	public const float Y_MAX_2D = 1f;

	public const float Y_MIN_3D = -1f;
	public const float Y_MAX_3D = 0.5f;

	/// <summary>
	/// Awake fills the {0} slot once per lineage, which gives every lineage its own saved key so
	/// that each one remembers its own selected kingdom.
	/// </summary>
	private const string SAVE_KEY_SELECTED_KINGDOM = "ScreenMap::SelectedKingdom{0}";
	private const string TEXTURE_FAST_TRAVEL_IN_LINEAGE = "Textures/SpriteTLogo";

	/// <summary>
	/// Sets how many slots fetch_data shows past the highest unlocked kingdom index before the
	/// final kingdom of the lineage is unlocked.
	/// </summary>
	private const int DEFAULT_KINGOMS_VISIBLE = 3;
#endregion

#region Properties
	public List<MapSaveData> SaveData
	{
		get { return m_save_data; }
	}

	public KingdomType VisibleKingdomType
	{
		get
		{
			// Returns Invalid while the scrollable data is dirty or nothing sits closest to the
			// centre, so callers never read a kingdom from stale data.
			return (IsScrollableDirty || m_scrollable_base.ClosestData == null ? KingdomType.Invalid :
					(m_scrollable_base.ClosestData as KingdomDefinition).KingdomType);
		}
	}

	/// <summary>
	/// Invalid marks the value as not yet loaded. The first read pulls the saved value for the
	/// active lineage, falling back to the first kingdom of that lineage, and switch_lineage resets
	/// it to Invalid so the next read loads the new lineage's save.
	/// </summary>
	private KingdomType SelectedKingdom
	{
		get
		{
			if (m_selected_kingdom == KingdomType.Invalid)
			{
				m_selected_kingdom = (KingdomType)SaveSystem.get_enum<KingdomType>(
						                 m_save_key_selected_kingdom[KingdomManager.ActiveLineage],
						                 KingdomManager.ActiveLineageKingdomFirst);
			}
			return m_selected_kingdom;
		}

		// Each assignment writes through to the save right away, under the key of the lineage that
		// is active at that moment.
		set
		{
			m_selected_kingdom = value;
			SaveSystem.set_enum<KingdomType>(m_save_key_selected_kingdom[KingdomManager.ActiveLineage], m_selected_kingdom);
		}
	}
#endregion

#region Methods
	/// <summary>
	/// Input-disable requests that survive validation mean a snap, load or lineage switch is still
	/// running. In that case back is refused by returning false, and the quit popup is not shown.
	/// </summary>
	public override bool navigate_backwards()
	{
		validate_disable_input_requests();
		if (m_disable_input_requests.Count > 0)
		{
			return false;
		}

		PopupManager.show<PopupQuitGame>();
		return true;
	}

	/// <summary>
	/// A transition kingdom is found through its house socket and any other kingdom through its
	/// first franchise. ComingSoon has no building to look up, so it returns null early.
	/// </summary>
	public WidgetMapSocket get_socket(KingdomType kingdom_type)
	{
		if (kingdom_type == KingdomType.ComingSoon)
		{
			return null;
		}

		if (KingdomManager.is_transition(kingdom_type))
		{
			return get_socket(BuildingType.House, kingdom_type);
		}
		else
		{
			return get_socket(BuildingType.Franchise, kingdom_type);
		}
	}

	/// <summary>
	/// Building types other than House and Franchise leave building null, so this overload returns
	/// null for them.
	/// </summary>
	public WidgetMapSocket get_socket(BuildingType building_type, KingdomType kingdom_type)
	{
		BuildingBase building = null;

		if (building_type == BuildingType.House)
		{
			building = BuildingManager.get_house(kingdom_type);
		}
		else if (building_type == BuildingType.Franchise)
		{
			List<BuildingFranchise> franchises = BuildingManager.get_franchises(kingdom_type);
			// Only the first franchise of the kingdom is used. An empty list gives null instead of
			// an index error.
			building = (franchises.Count > 0 ? franchises[0] : null);
		}

		return get_socket(building);
	}

	/// <summary>
	/// Asks each map widget in turn and returns the first non-null socket. A null result means no
	/// widget currently holds the building, which is why scroll_to_socket_coroutine keeps scrolling
	/// and asking again.
	/// </summary>
	public WidgetMapSocket get_socket(BuildingBase building)
	{
		if (building == null)
		{
			return null;
		}

		int widgets_count = m_widgets_map_scrollable.Length;
		for (int i = 0; i < widgets_count; i++)
		{
			WidgetMapSocket socket = m_widgets_map_scrollable[i].get_socket(building);

			if (socket != null)
			{
				return socket;
			}
		}

		return null;
	}

	/// <summary>
	/// Only the widget whose kingdom matches the one closest to the centre is asked. Null comes
	/// back when no kingdom is centred or no widget matches.
	/// </summary>
	public WidgetMapSocket get_milestone_socket(bool has_info_expanded, bool is_mega = false)
	{
		KingdomDefinition kingdom_definition = m_scrollable_base.ClosestData as KingdomDefinition;

		if (kingdom_definition == null)
		{
			return null;
		}

		int widgets_count = m_widgets_map_scrollable.Length;

		for (int i = 0; i < widgets_count; ++i)
		{
			if (m_widgets_map_scrollable[i].KingdomType == kingdom_definition.KingdomType)
			{
				return m_widgets_map_scrollable[i].get_milestone_socket(has_info_expanded, is_mega);
			}
		}

		return null;
	}

	public WidgetMapSocket get_upgradable_socket(int upgrade_count)
	{
		KingdomDefinition kingdom_definition = m_scrollable_base.ClosestData as KingdomDefinition;
		if (kingdom_definition == null)
		{
			return null;
		}
		int widgets_count = m_widgets_map_scrollable.Length;
		for (int i = 0; i < widgets_count; ++i)
		{
			if (m_widgets_map_scrollable[i].KingdomType == kingdom_definition.KingdomType)
			{
				return m_widgets_map_scrollable[i].get_upgradable_socket(upgrade_count);
			}
		}
		return null;
	}

	/// <summary>
	/// The animated snap only runs for a real kingdom that differs from the visible one. The
	/// callback is handed to the coroutine and then cleared so it fires once, at the end of the
	/// snap. Otherwise it fires at once. On a hidden screen the callback is dropped.
	/// </summary>
	public void snap_to_kingdom(KingdomType kingdom, Action callback = null)
	{
		if (!IsShowing)
		{
			return;
		}

		if (kingdom != KingdomType.Invalid &&
		    kingdom != KingdomType.ComingSoon &&
		    kingdom != VisibleKingdomType)
		{
			StartCoroutine(snap_to_kingdom_coroutine(kingdom, true, callback));
			callback = null;
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Chooses the building the same way get_socket(KingdomType) does, but has no ComingSoon case.
	/// A kingdom with no franchise passes a null building on.
	/// </summary>
	public void scroll_to_socket(KingdomType kingdom_type, Action callback = null)
	{
		BuildingBase building = null;

		if (KingdomManager.is_transition(kingdom_type))
		{
			building = BuildingManager.get_house(kingdom_type);
		}
		else
		{
			List<BuildingFranchise> franchises = BuildingManager.get_franchises(kingdom_type);
			building = (franchises.Count > 0 ? franchises[0] : null);
		}

		scroll_to_socket(building, callback);
	}

	/// <summary>
	/// While the screen is hidden, the request and its callback are dropped.
	/// </summary>
	public void scroll_to_socket(BuildingBase building, Action callback = null)
	{
		if (!IsShowing)
		{
			return;
		}

		StartCoroutine(scroll_to_socket_coroutine(building, callback));
	}

	/// <summary>
	/// With a socket, the callback goes to center_on_transform and is cleared. Without one, the
	/// callback still runs immediately.
	/// </summary>
	public void scroll_to_socket(WidgetMapSocket socket, Action callback = null)
	{
		if (!IsShowing)
		{
			return;
		}

		if (socket != null)
		{
			m_scrollable_base.center_on_transform(socket.transform, true, callback);
			callback = null;
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// The dirty flag and the cleared selection are set before the IsShowing check, so a hidden
	/// screen still reloads for the new lineage on its next show.
	/// </summary>
	public void switch_lineage(LineageType lineage_type)
	{
		m_is_data_dirty = true;
		m_selected_kingdom = KingdomType.Invalid;

		if (!IsShowing)
		{
			return;
		}

		// Cancels any running load, scroll or snap so it cannot finish on the old lineage's data.
		StopAllCoroutines();
		// A stopped snap leaves its input requests on the HUDs and the toaster.
		UIManager.HUDTop.enable_input(this);
		UIManager.HUDBottom.enable_input(this);
		UIManager.Toaster.enable_input(this);
		StartCoroutine(switch_lineage_coroutine(lineage_type));
	}

	public void toggle_widgets_on_sockets(bool is_visible)
	{
		int widgets_count = m_widgets_map_scrollable.Length;
		for (int i = 0; i < widgets_count; i++)
		{
			m_widgets_map_scrollable[i].toggle_widgets_on_sockets(is_visible);
		}
	}

	public void shrink_widgets_on_sockets()
	{
		int widgets_count = m_widgets_map_scrollable.Length;
		for (int i = 0; i < widgets_count; i++)
		{
			m_widgets_map_scrollable[i].shrink_widgets();
		}
	}
#endregion

#region Base Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		start_coroutines();
	}

	/// <summary>
	/// Clears the dirty flag, so later shows only re-centre until switch_lineage or Awake marks the
	/// data dirty again. Once the final kingdom is unlocked, every definition of the lineage is
	/// returned and there is no ComingSoon slot.
	/// </summary>
	protected override ISortable[] fetch_data()
	{
		m_is_data_dirty = false;

		LineageType lineage_type = KingdomManager.ActiveLineage;
		if (KingdomManager.has_final_kingdom_been_unlocked(lineage_type))
		{
			return KingdomManager.KingdomDefinitionsLineage[lineage_type].ToArray();
		}

		// Example: max unlocked index 2 with 8 definitions gives min(2 + 3, 8) = 5 slots. Indices
		// 0 to 3 hold real kingdoms and slot 4 holds ComingSoon. With only 4 definitions the
		// result is min(5, 4) = 4, so three real kingdoms plus ComingSoon.
		int kingdoms_visible = Mathf.Min(KingdomManager.get_max_kingdom_unlocked_index(lineage_type) +
		                                 DEFAULT_KINGOMS_VISIBLE,
		                                 KingdomManager.KingdomDefinitionsLineage[lineage_type].Count);
		KingdomDefinition[] kingdoms = new KingdomDefinition[kingdoms_visible];

		// Stops one short of the end because the last slot is always overwritten with the
		// ComingSoon definition.
		for (int i = 0; i < kingdoms_visible - 1; i++)
		{
			kingdoms[i] = KingdomManager.KingdomDefinitionsLineage[lineage_type][i];
		}

		kingdoms[kingdoms.Length - 1] = KingdomManager.get_kingdom_definition(KingdomType.ComingSoon);

		return kingdoms;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		KingdomManager.on_kingdom_progression_event += on_kingdom_progression_listener;
		ToastBase.on_toast_click_event += on_toast_click_listener;
	}
#endregion

#region Activity Coroutines
	/// <summary>
	/// A dirty map gets a full reload. Otherwise the map re-centres on the socket of the kingdom
	/// already closest to the centre, which assumes an earlier load left a KingdomDefinition there.
	/// </summary>
	private void start_coroutines()
	{
		if (m_is_data_dirty)
		{
			StartCoroutine(load_map_coroutine());
		}
		else
		{
			KingdomDefinition definition = m_scrollable_base.ClosestData as KingdomDefinition;
			scroll_to_socket(definition.KingdomType);
		}
	}

	/// <summary>
	/// The start event fires before IsLoading and input blocking. The panel is disabled and a frame
	/// passes before the refresh, and the saved selection is snapped without the aperture.
	/// IsLoading is cleared one frame before the complete event fires.
	/// </summary>
	private IEnumerator load_map_coroutine()
	{
		if (on_load_map_start_event != null)
		{
			on_load_map_start_event();
		}

		IsLoading = true;
		disable_input(this);
		m_scrollable_base.StopAllCoroutines();
		m_scrollable_base.Panel.enabled = false;

		yield return null;

		refresh_scrollable_base(m_is_data_dirty);
		yield return StartCoroutine(snap_to_kingdom_coroutine(SelectedKingdom, false));

		SoundType music = KingdomManager.get_lineage_music(KingdomManager.ActiveLineage);
		SoundManager.play_music(music);

		m_scrollable_base.Panel.enabled = true;
		enable_input(this);

		IsLoading = false;

		yield return null;

		if (on_load_map_complete_event != null)
		{
			on_load_map_complete_event();
		}
	}

	/// <summary>
	/// Stops the scrollable's own motion first so its centring does not fight the manual scroll
	/// below.
	/// </summary>
	private IEnumerator scroll_to_socket_coroutine(BuildingBase building, Action callback = null)
	{
		m_scrollable_base.StopAllCoroutines();
		WidgetMapSocket socket = get_socket(building);

		if (socket == null && building != null)
		{
			// Compares KingdomType values, so enum order decides the direction. A building in a
			// lower kingdom than the visible one scrolls with +1 and any other with -1.
			float direction = (building.KingdomType < VisibleKingdomType ? 1f : -1f);

			while (socket == null)
			{
				// The step is frame-rate independent. For example, speed 2000 at a deltaTime of
				// 0.016 moves 32 units this frame, and the socket is looked up again after every
				// step.
				float dy = direction * m_scroll_speed * Time.deltaTime;

				// The loop ends as soon as the move call returns false, even if the socket never
				// appeared.
				if (!m_scrollable_base.move_scroll_view_transform(dy, false, true))
				{
					break;
				}

				socket = get_socket(building);

				yield return null;
			}
		}

		if (socket != null)
		{
			yield return m_scrollable_base.center_on_transform(socket.transform, true);
		}

		// The callback runs whether or not a socket was reached.
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Input on the screen, both HUDs and the toaster is blocked under this screen as the
	/// requester, and each block is matched by an enable at the end. A stopped coroutine skips
	/// those enables, which is why switch_lineage re-enables them itself.
	/// </summary>
	private IEnumerator snap_to_kingdom_coroutine(KingdomType kingdom_type, bool show_aperature, Action callback = null)
	{
		disable_input(this);
		UIManager.HUDTop.disable_input(this);
		UIManager.HUDBottom.disable_input(this);
		UIManager.Toaster.disable_input(this);
		m_scrollable_base.StopAllCoroutines();

		// With the aperture, the close clip plays and the coroutine waits its full length, then
		// starts the activity indicator, so the jump happens out of sight.
		if (show_aperature)
		{
			SoundManager.play_sound(SoundType.UIFastTravelLocalClose);
			m_icon_lineage_from.change_texture(TEXTURE_FAST_TRAVEL_IN_LINEAGE);

			NGUITools.SetActive(m_animation_aperture.gameObject, true);
			m_animation_aperture.Play(m_clip_aperture_close.name);
			AnimationState animation_state = m_animation_aperture[m_clip_aperture_close.name];

			yield return new WaitForSeconds(animation_state.length);

			yield return StartCoroutine(GameHelperTycoon.start_activity_indicator_coroutine());
		}

		KingdomDefinition kingdom_definition = KingdomManager.get_kingdom_definition(kingdom_type);

		// snap_to_data brings the kingdom's page into place first. Its socket is then centred
		// without animation so the move lands in one step.
		yield return m_scrollable_base.snap_to_data(kingdom_definition);

		WidgetMapSocket socket = get_socket(kingdom_type);

		if (socket != null)
		{
			yield return m_scrollable_base.center_on_transform(socket.transform, false);
		}

		if (show_aperature)
		{
			// Stops the indicator started in the aperture branch before the open clip plays.
			Handheld.StopActivityIndicator();

			SoundManager.play_sound(SoundType.UIFastTravelLocalOpen);
			m_animation_aperture.Play(m_clip_aperture_open.name);
			AnimationState animation_state = m_animation_aperture[m_clip_aperture_open.name];

			yield return new WaitForSeconds(animation_state.length);

			NGUITools.SetActive(m_animation_aperture.gameObject, false);
		}

		enable_input(this);
		UIManager.HUDTop.enable_input(this);
		UIManager.HUDBottom.enable_input(this);
		UIManager.Toaster.enable_input(this);

		if (callback != null)
		{
			callback();
		}
	}

	private IEnumerator switch_lineage_coroutine(LineageType new_lineage_type)
	{
		UIManager.HUDTop.dismiss();
		UIManager.HUDBottom.dismiss();
		UIManager.Toaster.dismiss();

		disable_input(this);

		IsLoading = true;
		LineageType previous_lineage = KingdomManager.ActiveLineage;

		// The transition animation only plays when a transition kingdom is visible and the target
		// lineage has no unlocked kingdom yet. The delay the socket returns sets the wait.
		if (KingdomManager.is_transition(VisibleKingdomType) &&
		    KingdomManager.get_max_kingdom_unlocked(new_lineage_type) == KingdomType.Invalid)
		{
			KingdomDefinition kingdom = KingdomManager.get_kingdom_definition(VisibleKingdomType);
			WidgetMapSocket socket = get_socket(kingdom.KingdomType);
			float delay = socket.play_lineage_transition_animation();

			yield return new WaitForSeconds(delay);

			yield return StartCoroutine(GameHelperTycoon.start_activity_indicator_coroutine());
		}

		// Both icons are set before the close clip so the aperture shows the lineage being left
		// and the one being entered.
		m_icon_lineage_from.change_texture(KingdomManager.get_lineage_texture_name(previous_lineage));
		m_icon_lineage_to.change_texture(KingdomManager.get_lineage_texture_name(new_lineage_type));

		SoundManager.play_sound(SoundType.UIFastTravelLineageClose);
		NGUITools.SetActive(m_animation_aperture.gameObject, true);
		m_animation_aperture.Play(m_clip_lineage_aperture_close.name);
		AnimationState animation_state = m_animation_aperture[m_clip_lineage_aperture_close.name];

		yield return new WaitForSeconds(animation_state.length);

		// The lineage changes only after the aperture is fully closed, so load_map_coroutine
		// fetches data and music for the new lineage behind it.
		KingdomManager.set_active_lineage(new_lineage_type);

		yield return StartCoroutine(load_map_coroutine());

		Handheld.StopActivityIndicator();

		SoundManager.play_sound(SoundType.UIFastTravelLineageOpen);
		m_animation_aperture.Play(m_clip_lineage_aperture_open.name);
		animation_state = m_animation_aperture[m_clip_lineage_aperture_open.name];

		yield return new WaitForSeconds(animation_state.length);

		NGUITools.SetActive(m_animation_aperture.gameObject, false);

		// Balances the disable_input above. load_map_coroutine pairs its own disable and enable
		// inside.
		enable_input(this);
		UIManager.HUDTop.show();
		UIManager.HUDBottom.show();
		UIManager.Toaster.show();
	}
#endregion

#region UI
	/// <summary>
	/// Looks up the house socket only. The effect is skipped when the socket or its building info
	/// is missing.
	/// </summary>
	private void show_for_sale_effect(KingdomType kingdom_type)
	{
		WidgetMapSocket socket = get_socket(BuildingType.House, kingdom_type);

		if (socket == null)
		{
			return;
		}

		if (socket.WidgetMapBuildingInfo != null)
		{
			socket.WidgetMapBuildingInfo.show_for_sale_effect(true);
		}
	}
#endregion

#region Listeners
	/// <summary>
	/// When scrolling stops, the kingdom closest to the centre decides the callback. Its info panel
	/// is queued only if it differs from the saved selection, and that check must run before the
	/// assignment below or the panel would never open.
	/// </summary>
	private void on_stopped_moving_listener()
	{
		Action callback = null;
		KingdomDefinition definition = m_scrollable_base.ClosestData as KingdomDefinition;

		int widgets_count = m_widgets_map_scrollable.Length;
		for (int i = 0; i < widgets_count; ++i)
		{
			if (m_widgets_map_scrollable[i].KingdomType == definition.KingdomType)
			{
				if (definition.KingdomType != SelectedKingdom)
				{
					callback = m_widgets_map_scrollable[i].show_kingdom_info;
				}

				break;
			}
		}

		// Kingdom values at or past COUNT_DEVELOPMENT_ONLY are not saved as the selection.
		if (definition.KingdomType < KingdomType.COUNT_DEVELOPMENT_ONLY)
		{
			SelectedKingdom = definition.KingdomType;
		}

		scroll_to_socket(definition.KingdomType, callback);
	}

	private void on_drag_started_listener()
	{
		int widgets_count = m_widgets_map_scrollable.Length;
		for (int i = 0; i < widgets_count; ++i)
		{
			m_widgets_map_scrollable[i].hide_kingdom_info();
		}
	}

	/// <summary>
	/// Progression in a lineage other than the displayed one is ignored. Otherwise the data is
	/// rebuilt through fetch_data so newly unlocked kingdoms appear, with input blocked during the
	/// update.
	/// </summary>
	private void on_kingdom_progression_listener(KingdomType kingdom_type)
	{
		KingdomType displayed_kingdom = (m_scrollable_base.ClosestData == null ? KingdomType.Invalid :
		                                 (m_scrollable_base.ClosestData as KingdomDefinition).KingdomType);
		if (KingdomManager.get_lineage_type(kingdom_type) != KingdomManager.get_lineage_type(displayed_kingdom))
		{
			return;
		}

		disable_input(this);
		m_scrollable_base.update_data(fetch_data());
		enable_input(this);
	}

	private void on_toast_click_listener(ToastBase toast)
	{
		if (!(toast is ToastHouse) && !(toast is ToastLineage))
		{
			return;
		}

		BuildingHouse house = null;

		// A lineage toast looks for an affordable house in the kingdom that transitions away from
		// the active lineage. A house toast searches the active lineage.
		if (toast is ToastLineage)
		{
			KingdomType KingdomType = KingdomManager.get_transition_away(KingdomManager.ActiveLineage);
			house = BuildingManager.get_affordable_house(KingdomType, false);
		}
		else
		{
			house = BuildingManager.get_affordable_house(KingdomManager.ActiveLineage, true);
		}

		if (house == null)
		{
			return;
		}

		// The for-sale effect runs after the scroll to the house's kingdom ends.
		scroll_to_socket(house.KingdomType, () => show_for_sale_effect(house.KingdomType));
	}
#endregion

#region UNITY_EDITOR
	/// <summary>
	/// Map sections searched by every socket lookup.
	/// </summary>
	[HideInInspector]
	[SerializeField] private WidgetScrollableMap[] m_widgets_map_scrollable;
#endregion

#region Properties (Serializable)
	/// <summary>
	/// Units per second for the manual scroll in scroll_to_socket_coroutine.
	/// </summary>
	[SerializeField] private float m_scroll_speed;
	[SerializeField] private Animation m_animation_aperture;
	[SerializeField] private AnimationClip m_clip_aperture_close;
	[SerializeField] private AnimationClip m_clip_aperture_open;
	[SerializeField] private AnimationClip m_clip_lineage_aperture_close;
	[SerializeField] private AnimationClip m_clip_lineage_aperture_open;
	[SerializeField] private WidgetIcon2D m_icon_lineage_from;
	[SerializeField] private WidgetIcon2D m_icon_lineage_to;

	[HideInInspector]
	[SerializeField] private List<MapSaveData> m_save_data = new List<MapSaveData>();
#endregion

#region Properties (Private)
	/// <summary>
	/// True after Awake and switch_lineage and cleared by fetch_data. It decides whether showing
	/// the screen reloads or only re-centres.
	/// </summary>
	private bool m_is_data_dirty;
	private KingdomType m_selected_kingdom = KingdomType.Invalid;
	private Dictionary<LineageType, string> m_save_key_selected_kingdom = new Dictionary<LineageType, string>();
#endregion

#region Properties (Static)
	public static bool IsAutoTapperActive { get; private set; }
	/// <summary>
	/// True during load_map_coroutine and from the start of switch_lineage_coroutine until its load
	/// finishes.
	/// </summary>
	public static bool IsLoading { get; private set; }

	public static event Action on_load_map_start_event;
	public static event Action on_load_map_complete_event;
#endregion

#region MonoBehaviour
	protected override void Awake()
	{
		base.Awake();

		// Starts at index 1, so the first entry of EnumList.LINEAGE_TYPE gets no save key.
		for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
		{
			LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
			m_save_key_selected_kingdom[lineage_type] = string.Format(SAVE_KEY_SELECTED_KINGDOM, EnumCache.LINEAGE_TYPE[lineage_type]);
		}

		// Passes the unsuffixed key and the Earth key to patch_int with CopyOld. Earth must have
		// received a key in the loop above or the dictionary lookup throws.
		SaveSystem.patch_int("ScreenMap::SelectedKingdom", m_save_key_selected_kingdom[LineageType.Earth], SavePatchType.CopyOld);

		m_is_data_dirty = true;

		// ScrollableBase.
		m_scrollable_base.OnStoppedMoving += on_stopped_moving_listener;
		m_scrollable_base.OnDragStarted += on_drag_started_listener;
	}
#endregion
}
