/*
 * Serializable layout of one kingdom's map: the kingdom type plus two lists, placed decorations
 * (prefab id, local position, rotation, scale) and sockets (position and building-info anchor).
 * The properties hand back the stored lists themselves rather than copies, so callers add, remove
 * or edit entries in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved layout of one kingdom's map: the decorations placed on it and the socket positions. Kept
/// by ScreenMap and read by WidgetScrollableMap when it loads a kingdom.
/// </summary>
[Serializable]
public class MapSaveData
{
	#region Classes
	/// <summary>
	/// No constructor or setter assigns these fields, so values arrive only through serialization;
	/// a Decoration made in code keeps a null resource id, the origin, identity rotation and unit
	/// scale.
	/// </summary>
	[Serializable]
	public class Decoration
	{
		[SerializeField] private ResourceID m_resource_id = null;
		[SerializeField] private Vector3 m_local_position = Vector3.zero;
		[SerializeField] private Quaternion m_rotation = Quaternion.identity;
		[SerializeField] private Vector3 m_scale = Vector3.one;

		public ResourceID ResourceID { get { return m_resource_id; } }
		public Vector3 LocalPosition { get { return m_local_position; } }
		public Quaternion Rotation { get { return m_rotation; } }
		public Vector3 Scale { get { return m_scale; } }
	}

	[Serializable]
	public class Socket
	{
		[SerializeField] private Vector3 m_position = Vector3.zero;
		[SerializeField] private Vector3 m_building_info_anchor_position = Vector3.zero;

		public Vector3 Position { get { return m_position; } }
		public Vector3 BuildingInfoAnchorPosition { get { return m_building_info_anchor_position; } }
	}
	#endregion

	#region Variables
	[SerializeField] private KingdomType m_kingdom_type = KingdomType.Invalid;
	/// <summary>
	/// Initialized here so data built through the constructor starts with empty lists rather than
	/// null.
	/// </summary>
	[SerializeField] private List<Decoration> m_decorations = new List<Decoration>();
	[SerializeField] private List<Socket> m_sockets = new List<Socket>();
	#endregion

	#region Properties
	public KingdomType KingdomType { get { return m_kingdom_type; } }
	public List<Decoration> Decorations { get { return m_decorations; } }
	public List<Socket> Sockets { get { return m_sockets; } }
	#endregion

	public MapSaveData(KingdomType kingdom_type)
	{
		// Only the kingdom is set; both lists stay empty until filled through the properties.
		m_kingdom_type = kingdom_type;
	}
}
