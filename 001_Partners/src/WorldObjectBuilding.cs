using UnityEngine;

/// <summary>
/// World object of a house or franchise. It shows one mesh per visual tier (tiers change at the
/// building's mega milestones), tinted by the franchise palette, and plays the lineage transition.
/// </summary>
public class WorldObjectBuilding : WorldObjectBase
{
	#region Serialize Fields
	/// <summary>
	/// One mesh per visual tier, lowest first; a tier past the end uses the last mesh.
	/// </summary>
	[SerializeField] private MeshAnimated[] m_meshes_tier = new MeshAnimated[0];
	/// <summary>
	/// Shown instead of the tier meshes while the building is not purchased.
	/// </summary>
	[SerializeField] private GameObject m_display_not_purchased = null;
	[SerializeField] private AnimationControllerSimple m_animation_upgrade = null;
	[SerializeField] private AnimationControllerSimple m_animation_lineage_transition = null;
	#endregion

	#region Members
	private int m_visual_tier = -1;
	private PaletteType m_palette = PaletteType.Invalid;
	#endregion

	#region Public Methods
	/// <summary>
	/// Shows the mesh of the visual tier with the palette. When not instant and the tier goes up,
	/// the upgrade animation plays on the new mesh.
	/// </summary>
	public void set_visual(int visual_tier, PaletteType palette, bool is_purchased = true, bool is_instant = true)
	{
		bool is_tier_up = m_visual_tier >= 0 && visual_tier > m_visual_tier;
		int index = Mathf.Clamp(visual_tier, 0, Mathf.Max(0, m_meshes_tier.Length - 1));

		for (int i = 0; i < m_meshes_tier.Length; ++i)
		{
			if (m_meshes_tier[i] != null)
			{
				NGUITools.SetActive(m_meshes_tier[i].gameObject, is_purchased && i == index);
			}
		}
		NGUITools.SetActive(m_display_not_purchased, !is_purchased);

		m_mesh_animated = m_meshes_tier.Length > 0 ? m_meshes_tier[index] : null;
		m_visual_tier = visual_tier;

		if (m_palette != palette)
		{
			m_palette = palette;
			// Re-read, since meshes of inactive tiers may have been added since Awake.
			m_meshes = GetComponentsInChildren<MeshRenderer>(true);
			for (int i = 0; i < m_meshes.Length; ++i)
			{
				m_meshes[i].material.SetFloat("_Palette", (float)palette);
			}
		}

		if (!is_instant && is_tier_up && is_purchased)
		{
			play(m_animation_upgrade);
		}
	}

	/// <summary>
	/// Plays the lineage transition on the current mesh and returns how long it lasts (0 when there
	/// is nothing to play).
	/// </summary>
	public float play_lineage_transition_animation()
	{
		return play(m_animation_lineage_transition);
	}
	#endregion

	#region Private Methods
	private float play(AnimationControllerSimple animation_controller)
	{
		if (animation_controller == null || Animation == null || string.IsNullOrEmpty(animation_controller.AnimationClipName))
		{
			return 0f;
		}

		return animation_controller.play_animation(Animation) ? animation_controller.Duration : 0f;
	}
	#endregion
}
