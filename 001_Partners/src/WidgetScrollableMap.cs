/*
 * Scrollable map page for one kingdom definition. populate loads the kingdom's saved layout from
 * the owning map screen, respawning pooled decorations and positioning sockets. It then binds the
 * kingdom's buildings to sockets by index and lights decorations when the kingdom's house is
 * purchased. Building and prestige events re-apply brightness or socket bindings afterwards. A
 * kingdom info widget is created on selection and returned to the pool when new data is populated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class WidgetScrollableMap : WidgetScrollable
{
	#region Variables
	[HideInInspector]
	[SerializeField]
	private ScreenMap m_map;

	[SerializeField]
	private Transform m_decoration_container;

	[SerializeField]
	private Transform m_kingdom_info_parent;

	[SerializeField]
	private Transform m_kingdom_info_anchor;

	[SerializeField]
	private WidgetMapSocket[] m_sockets;

	/// <summary>
	/// Serves as the kingdom type only outside play mode; at runtime the type comes from the
	/// kingdom definition.
	/// </summary>
	[SerializeField]
	private KingdomType m_editor_kingdom_type = KingdomType.Invalid;

	private KingdomDefinition m_kindom_definition;
	private List<WorldObjectBase> m_decorations = new List<WorldObjectBase>();
	private Transform m_transform;

	private WidgetMapKingdomInfo m_widget_kingdom_info;

	/// <summary>
	/// Raised after on_kingdom_selected has shown the info widget.
	/// </summary>
	public static event Action<WidgetScrollableMap> on_kingdom_selected_event;
	#endregion

	#region Properties
	public override ISortable Data
	{
		get
		{
			return m_kindom_definition;
		}
	}

	public KingdomType KingdomType
	{
		get
		{
			if (!Application.isPlaying)
			{
				return m_editor_kingdom_type;
			}

			return m_kindom_definition != null ? m_kindom_definition.KingdomType : KingdomType.Invalid;
		}
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// The Conditional attribute drops calls to this method wherever UNITY_EDITOR is not defined.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public void editor_cache()
	{
		if (KingdomType == KingdomType.Invalid)
		{
			return;
		}

		//map data
		MapSaveData map_data = m_map.SaveData.Find(delegate(MapSaveData x) { return x.KingdomType == KingdomType; });
		if (map_data == null)
		{
			map_data = new MapSaveData(KingdomType);
			m_map.SaveData.Add(map_data);
		}

		//sort sockets
		m_sockets = this.get_sorted_components_in_direct_children<WidgetMapSocket>(true);
	}

	[Conditional("UNITY_EDITOR")]
	public void editor_clear_decorations()
	{
		if (!Application.isPlaying)
		{
			m_decoration_container.destroy_children();
		}

		m_decorations.Clear();
	}

	public void load()
	{
		//validation
		if (m_transform == null)
		{
			m_transform = transform;
		}

		//destroy children
		for (int i = 0; i < m_decorations.Count; ++i)
		{
			if (m_decorations[i] != null)
			{
				m_decorations[i].return_to_pool();
			}
		}

		m_decorations.Clear();

		// Outside play mode, leftover children of the container are destroyed outright.
		if (!Application.isPlaying)
		{
			m_decoration_container.destroy_children();
		}

		//data
		MapSaveData map_data = m_map.SaveData.Find(delegate(MapSaveData x) { return x.KingdomType == KingdomType; });
		// With no save entry for the kingdom, decorations stay cleared and sockets keep their
		// current positions.
		if (map_data == null)
		{
			return;
		}

		//decorations
		for (int i = 0; i < map_data.Decorations.Count; ++i)
		{
			WorldObjectBase world_object = ResourceManager.create<WorldObjectBase>(map_data.Decorations[i].ResourceID, m_decoration_container);
			if (world_object == null)
			{
				// A decoration whose resource fails to create is skipped, so the list can hold
				// fewer entries than the save data.
				continue;
			}

			world_object.gameObject.SetActive(true);
			world_object.LocalPosition = map_data.Decorations[i].LocalPosition;
			world_object.Rotation = map_data.Decorations[i].Rotation;
			world_object.Scale = map_data.Decorations[i].Scale;

			m_decorations.Add(world_object);
		}

		//sockets
		if (!Application.isPlaying)
		{
			m_sockets = this.get_sorted_components_in_direct_children<WidgetMapSocket>(true);
		}

		// Pairs sockets and saved entries by index up to the shorter count; for example, 12
		// entries and 10 sockets update only the first 10. Names are renumbered with two digits,
		// such as WidgetMapSocket03.
		for (int i = 0; i < map_data.Sockets.Count && i < m_sockets.Length; ++i)
		{
			m_sockets[i].name = typeof(WidgetMapSocket).ToString() + i.ToString("00");
			m_sockets[i].transform.localPosition = map_data.Sockets[i].Position;
			m_sockets[i].BuildingInfoAnchorPosition = map_data.Sockets[i].BuildingInfoAnchorPosition;
		}
	}

	public override void populate(object data)
	{
		//prevent redundant load
		if (m_kindom_definition != null && data == m_kindom_definition && ScreenMap.IsLoading == false)
		{
			refresh();
			return;
		}

		if (m_widget_kingdom_info != null)
		{
			m_widget_kingdom_info.return_to_pool();
			m_widget_kingdom_info = null;
		}

		m_kindom_definition = data as KingdomDefinition;
		if (m_kindom_definition == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		NGUITools.SetActive(gameObject, true);

		load();
		populate_sockets();
		set_decoration_brightness(instant: true);
	}

	public override void refresh()
	{
		set_decoration_brightness(instant: true);

		// Keeps the existing building bindings and only redraws each socket.
		for (int i = 0; i < m_sockets.Length; ++i)
		{
			m_sockets[i].refresh();
		}
	}

	public void on_kingdom_selected()
	{
		show_kingdom_info();

		//event
		if (on_kingdom_selected_event != null)
		{
			on_kingdom_selected_event(this);
		}
	}

	public void show_kingdom_info()
	{
		//dont show kingdom info if we have started the kingdom transition
		if (KingdomManager.is_transition(KingdomType))
		{
			return;
		}
		
		//create
		if (m_widget_kingdom_info == null)
		{
			// Created once and reused on later selections until populate releases it.
			m_widget_kingdom_info = ResourceManager.create<WidgetMapKingdomInfo>(UIPrefabReferences.get_resrouce_id<WidgetMapKingdomInfo>(), m_kingdom_info_parent, reset_transform: false);
			m_widget_kingdom_info.populate(this, m_kingdom_info_anchor);
		}

		m_widget_kingdom_info.show();
	}

	public void hide_kingdom_info()
	{
		if (m_widget_kingdom_info != null)
		{
			m_widget_kingdom_info.hide();
		}
	}
	
	public WidgetMapSocket get_socket(BuildingBase building)
	{
		for (int i = 0; i < m_sockets.Length; ++i)
		{
			if (m_sockets[i].Building == building)
			{
				return m_sockets[i];
			}
		}

		return null;
	}

	public WidgetMapSocket get_milestone_socket(bool has_info_expanded, bool is_mega = false)
	{
		for (int i = 0; i < m_sockets.Length; ++i)
		{
			if (m_sockets[i].Building != null && m_sockets[i].Building.BuildingType == BuildingType.House && m_sockets[i].is_ready_to_milestone(has_info_expanded, is_mega))
			{
				return m_sockets[i];
			}
		}

		return null;
	}

	public WidgetMapSocket get_upgradable_socket(int upgrade_count)
	{
		// One UpgradeInfo is reused and refilled by reference for each franchise building.
		BuildingBase.UpgradeInfo upgrade_info = new BuildingBase.UpgradeInfo();
		for (int i = 0; i < m_sockets.Length; ++i)
		{
			BuildingFranchise building = m_sockets[i].Building as BuildingFranchise;
			if (building != null)
			{
				building.get_upgrade_info(ref upgrade_info, upgrade_count);
				// Returns the first franchise socket whose building reports exactly the requested
				// upgrade count as valid, or null.
				if (upgrade_info.Count == upgrade_count && upgrade_info.IsValid)
				{
					return m_sockets[i];
				}
			}
		}

		return null;
	}

	public void toggle_widgets_on_sockets(bool is_visible)
	{
		int length = m_sockets.Length;
		for (int i = 0; i < length; ++i)
		{
			m_sockets[i].toggle_widgets(is_visible);
		}
	}

	public void shrink_widgets()
	{
		int length = m_sockets.Length;
		for (int i = 0; i < length; ++i)
		{
			m_sockets[i].shrink_widgets();
		}
	}
	#endregion

	#region Protected Functions
	#endregion

	#region Private Functions
	private void populate_sockets()
	{
		//buildings
		List<BuildingBase> buildings = BuildingManager.get_buildings(m_kindom_definition.KingdomType);
		for (int i = 0; i < m_sockets.Length; ++i)
		{
			// Building i from the kingdom's list goes to socket i.
			m_sockets[i].populate(buildings.value_or_default(i));
		}
	}

	private void set_decoration_brightness(bool instant)
	{
		BuildingHouse house = BuildingManager.get_house(m_kindom_definition.KingdomType);
		// Decorations are lit only when the kingdom's house exists and is purchased.
		bool is_on = house != null && house.IsPurchased;
		for (int i = 0; i < m_decorations.Count; ++i)
		{
			m_decorations[i].set_brightness(is_on, instant);
		}
	}

	private void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
	{
		// Only a resetting prestige rebinds sockets; brightness then animates instead of snapping.
		if (!reset || m_kindom_definition == null)
		{
			return;
		}

		populate_sockets();
		set_decoration_brightness(instant: false);
	}

	private void on_building_rebuild_listener(BuildingBase building)
	{
		//dirty
		if (building == null || building.BuildingType != BuildingType.House)
		{
			return;
		}

		//match kingdom
		if (m_kindom_definition == null || m_kindom_definition.KingdomType != building.KingdomType)
		{
			return;
		}

		set_decoration_brightness(instant: false);
	}

	private void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		//dirty
		if (building == null || building.BuildingType != BuildingType.House)
		{
			return;
		}

		//match kingdom
		if (m_kindom_definition == null || m_kindom_definition.KingdomType != building.KingdomType)
		{
			return;
		}

		set_decoration_brightness(instant: false);
	}
	#endregion

	#region MonoBehavior Functions
	private void Awake()
	{
		PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
		BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
		BuildingBase.on_building_rebuild_event += on_building_rebuild_listener;
	}
	#endregion
}
