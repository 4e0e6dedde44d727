/*
 * Base for weighted, tiered rewards. build records the source, resets Claimed and, when asked and
 * the festival is active, attaches festival bonus currency. claim marks the reward claimed, pays
 * any bonus and raises on_reward_claim_event; subclasses pay their own reward first and then call
 * base.claim. The tier type is clamped to Bronze, Silver or Gold on validate and build.
 */
using System;
using UnityEngine;


[Serializable]
public abstract class RewardBase : DefinitionBase, IWeightedObject
{
	#region Static
	public static event Action<RewardBase> on_reward_claim_event;
	#endregion


	#region Definition
	public virtual int Weight					{ get { return m_weight; } }
	public TierType TierType					{ get { return m_tier_type; }}
	public override int SortWeight
	{
		get { return m_weight;}
		set {}
	}
	#endregion
	#region Building
	public virtual void editor_validate(TierType tier_type)
	{
		// Dropping the cached id lets subclasses rebuild it from the new tier and name.
		m_unique_id = null;
		m_tier_type = tier_type;
		clamp_tier_type();
	}
	public virtual void build(RewardSouce source, bool has_bonus_currency_festival = true)
	{
		clamp_tier_type();

		Source	= source;
		Claimed = false;

		// Festival currency is attached only while the festival is active; otherwise any old value
		// is cleared.
		if (has_bonus_currency_festival && FestivalManager.FeatureState == FeatureState.Active)
			CurrencyFestival = FestivalManager.get_reward_currency(this);
		else
			CurrencyFestival = null;
	}
	public virtual bool claim()
	{
		Claimed = true;

		// Add the festival reward regardless if the source is the festival
		if (CurrencyFestival != null)
			PlayerResourceManager.add_amount(CurrencyFestival, PlayerResourceSource.Festival);

		// Dispatch the earned reward
		if (on_reward_claim_event != null)
			on_reward_claim_event(this);

		// Always returns true; subclasses return false from their own guards before reaching this.
		return true;
	}
	#endregion
	#region Properties
	public RewardSouce Source						{ get; protected set; }
	public PlayerResourceChangeData CurrencyFestival{ get; private set; }
	public bool Claimed								{ get; private set; }
	#endregion
	#region Internal
	[SerializeField]
	private int m_weight;
	[SerializeField]
	protected TierType m_tier_type = TierType.Invalid;
	protected string m_unique_id;



	private void clamp_tier_type()
	{
		switch (m_tier_type)
		{
		case TierType.Bronze:
		case TierType.Silver:
		case TierType.Gold:
			break;
		// Anything else, including Invalid, becomes Bronze.
		default:	m_tier_type = TierType.Bronze; break;
		}
	}
	#endregion
}
