/*
 * Shows a reward crate whose sprites and animations depend on its tier. populate must run first:
 * it stores the tier, picks top and bottom sprite names by the tier's integer value and resets the
 * animation. The play methods then choose gold or standard clips from that stored tier.
 */
using UnityEngine;


public class WidgetRewardCrate : ResourceBase
{
	#region Fields

	[SerializeField] private Animation m_animation;

	[SerializeField] private AnimationClip m_anim_clip_idle;
	[SerializeField] private AnimationClip m_anim_clip_open;

	[SerializeField] private AnimationClip m_anim_clip_gold_idle;
	[SerializeField] private AnimationClip m_anim_clip_gold_open;

	[SerializeField] private WidgetIcon2D m_sprite_bottom;
	[SerializeField] private WidgetIcon2D m_sprite_top;

	[SerializeField] private string[] m_sprite_names_bottom;
	[SerializeField] private string[] m_sprite_names_top;

	private TierType m_tier_type;

	#endregion Fields

	#region Public Methods

	public void populate(TierType tier_type)
	{
		NGUITools.SetActive(gameObject, true);

		m_tier_type = tier_type;

		int string_index = (int)m_tier_type;

		m_sprite_top.change_sprite(m_sprite_names_top.value_or_default(string_index));
		m_sprite_bottom.change_sprite(m_sprite_names_bottom.value_or_default(string_index));

		UIHelper.reset(m_animation);
	}

	public void play_idle_animation()
	{
		AnimationClip idle_animation = m_tier_type == TierType.Gold ? m_anim_clip_gold_idle : m_anim_clip_idle;

		m_animation.CrossFade(idle_animation.name);
	}

	/// <summary>
	/// Returns the open clip's length so callers can wait for the crate to finish opening.
	/// </summary>
	public float play_open_animation()
	{
		AnimationClip open_animation = m_tier_type == TierType.Gold ? m_anim_clip_gold_open : m_anim_clip_open;

		AnimationState state_open = m_animation[open_animation.name];

		m_animation.CrossFade(open_animation.name);

		SoundManager.play_sound(SoundType.UIRewardCrateOpen);

		return state_open.length;
	}

	#endregion Public Methods
}
