/*
 * Serializable reference to a resource record by numeric id, where only ids above zero are valid.
 * In the editor it repairs or clears ids against ResourceRecords paths, and equality compares ids
 * rather than references.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[Serializable]
public class ResourceID
{
	[SerializeField] private int m_id = 0;
	[SerializeField] private int m_preload_count = 0;
	[SerializeField] private bool m_is_loaded_async = false;
	[SerializeField] private AssetBundleType m_asset_bundle_type = AssetBundleType.Invalid;
	public AssetBundleType AssetBundleType { get { return m_asset_bundle_type; } }
	public int ID { get { return m_id; } }
	public int PreloadCount{ get { return m_preload_count; } }
	public bool IsLoadedAsync { get { return m_is_loaded_async; } }

	public bool IsValid
	{
		get
		{
			// Outside play mode, an id with no recorded path is reset to 0, so reading this
			// property can change the field.
			if (!Application.isPlaying &&
				string.IsNullOrEmpty(ResourceRecords.Instance.get_path(m_id)))
			{
				m_id = 0;
			}
			return (m_id > 0);
		}
	}

	public ResourceID() {}
	public ResourceID(int id)
	{
		// Negative ids are ignored and leave the id at 0.
		if (id < 0)
		{
			return;
		}
		m_id = id;
	}
	public ResourceID(ResourceID source)
	{
		if (source == null)
		{
			return;
		}
		// Copies only the id; the preload count, async flag and bundle type keep their defaults.
		m_id = source.ID;
	}

	[Conditional("UNITY_EDITOR")]
	public void editor_validate(string filename)
	{
		if (string.IsNullOrEmpty(filename))
		{
			return;
		}
		// Spaces are removed, so a name written as My Icon.png matches a path ending in
		// MyIcon.png.
		filename = filename.Trim().Replace(" ", string.Empty);
		if (!IsValid)
		{
			int id = ResourceRecords.Instance.find_id(filename);
			if (id > 0)
			{
				m_id = id;
			}
		}
		if (m_id == 0)
		{
			return;
		}
		string path = ResourceRecords.Instance.get_path(m_id);
		if (string.IsNullOrEmpty(path))
		{
			m_id = 0;
			return;
		}
		// If the recorded path does not end with the cleaned name, the id is looked up again by
		// name, and it is cleared when the path still does not match.
		if (!path.ToLower().EndsWith(filename.ToLower()))
		{
			int id = ResourceRecords.Instance.find_id(filename);
			if (id != -1)
			{
				m_id = id;
				path = ResourceRecords.Instance.get_path(m_id);
			}
		}
		if (!path.ToLower().EndsWith(filename.ToLower()))
		{
			m_id = 0;
			return;
		}
	}

	public static bool operator==(ResourceID left_side, ResourceID right_side)
	{
		// Two nulls are equal and one null is not; otherwise only the ids matter, so two instances
		// that both hold 5 compare equal.
		if (ReferenceEquals(left_side, null))
		{
			return ReferenceEquals(right_side, null);
		}
		if (ReferenceEquals(right_side, null))
		{
			return ReferenceEquals(left_side, null);
		}
		return (left_side.ID == right_side.ID);
	}
	public static bool operator!=(ResourceID left_side, ResourceID right_side) { return !(left_side == right_side); }
}
