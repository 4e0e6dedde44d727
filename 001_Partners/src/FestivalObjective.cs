/*
 * Models one festival objective: a main reward that becomes ready once every sub-objective is
 * complete, plus a reward for each sub-objective that becomes ready once the festival currency
 * reaches its goal. setup must be called before claim state is read, because it composes the save
 * keys that IsClaimed reads and writes, and it builds each reward under the festival source. Each
 * sub-objective key is built from the objective's composed key. A listener on the static
 * reward-claim event marks whichever matching reward was claimed, and count_unclaimed_rewards
 * totals what is ready. clear_data rebuilds the same keys to delete the saved claim flags.
 */
using System;

using UnityEngine;

//==================================================================================================
//
[Serializable]//==========================
public class FestivalObjective : DefinitionBase
{
    #region Fields
    //==========
    [SerializeField] private RewardPlayerResource m_reward         = null;
    [SerializeField] private RewardAdvisor        m_reward_advisor = null;
    [SerializeField] private string               m_save_key       = null;
    [SerializeField] private double               m_requirement    = 0;
    [SerializeField] private SubObjective[]       m_sub_objectives = null;

    private string m_save_key_is_claimed = null;
    /// <summary>
    /// Filled only by editor_validate, as the sum of the sub-objective sort weights; otherwise it
    /// stays 0.
    /// </summary>
    private int    m_sort_weight         = 0;
    #endregion

    #region Properties
    //==========
    public override string UniqueID => m_save_key;
    public override int SortWeight { get => m_sort_weight; set {} }
    public override string DisplayName => Reward.DisplayName;

    /// <summary>
    /// True only when the main reward and every sub-objective reward are claimed; with an empty
    /// sub-objective array this reduces to IsClaimed.
    /// </summary>
    public bool IsEverythingClaimed
    {
        get
        {
            if ( !IsClaimed ) return false;
            for ( int i = 0; i < m_sub_objectives.Length; ++i )
                if ( !m_sub_objectives[i].IsClaimed ) return false;
            return true;
        }
    }

    public bool IsClaimed
    {
        get => SaveSystem.get_bool( m_save_key_is_claimed );
        private set => SaveSystem.set_bool( m_save_key_is_claimed, value );
    }

    /// <summary>
    /// Ready means progress is complete while neither the saved flag nor the reward's own Claimed
    /// state is set, so a claimed reward stops counting here.
    /// </summary>
    public bool IsRewardReady => !IsClaimed && !Reward.Claimed && Progress >= 1f;

    public float Progress
    {
        get
        {
            // A claimed objective reports full progress even if its sub-objectives are no longer
            // complete.
            if ( IsClaimed )                   return 1f;
            // With no sub-objectives, progress stays 0 unless the objective is already claimed.
            if ( m_sub_objectives.Length < 1 ) return 0f;
            int completed = 0;
            for ( int i = 0; i < m_sub_objectives.Length; ++i )
                if ( m_sub_objectives[i].Progress >= 1f )
                    ++completed;
            // Fraction of sub-objectives at full progress: two of three complete gives 2/3 ≈
            // 0.667, and only all three give 1.
            return Mathf.Clamp01( (float)completed / (float)m_sub_objectives.Length ); 
        }
    }

    public double Requirement => m_requirement;

    public RewardBase Reward
    {
        get
        {
            // The advisor reward wins whenever its UniqueID is set; otherwise the player-resource
            // reward is used.
            if ( string.IsNullOrEmpty( m_reward_advisor.UniqueID ) )
                return m_reward;
            return m_reward_advisor;
        }
    }

    public SubObjective[] SubObjectives => m_sub_objectives;
    #endregion

    #region Methods
    //==========
    public override void editor_validate()
    {
        m_editor_display_name = string.Format( "[{0}] {1}", m_save_key, Reward.EditorDisplayName );

        // The sort weight is rebuilt from zero on each validation; sub-goals of 100 and 250.5
        // truncate to 100 and 250, giving 350.
        m_sort_weight = 0;
        double min_requirement = 1e+308;
        for ( int i = 0; i < m_sub_objectives.Length; ++i )
        {
            SubObjective sub_objective = m_sub_objectives[i];
            m_sort_weight = m_sort_weight + sub_objective.SortWeight;
            min_requirement = Math.Min( min_requirement, sub_objective.Goal );
        }
    }

    public void setup( FestivalType festival_type, string save_key_base )
    {
        // Subscribes before the keys are composed; the listener reads claim state only when a
        // reward-claim event arrives.
        add_listeners();

        // Composed key: base "F1_" and key "A" give "F1_A", and a sub-objective with key "s" then
        // gets "F1_As".
        m_save_key_is_claimed = save_key_base + m_save_key;
        Reward.build( RewardSouce.Festival, false );
        for ( int i = 0; i < m_sub_objectives.Length; ++i )
            m_sub_objectives[i].setup( festival_type, m_save_key_is_claimed );
    }

    public void clear_data( string save_key_base )
    {
        // Saved data is deleted only when the festival feature state is Invalid; in any other
        // state this returns without touching keys.
        if ( FestivalManager.FeatureState != FeatureState.Invalid )
            return;

        m_save_key_is_claimed = save_key_base + m_save_key;

        // Sub-objective keys derive from the objective key, so that key is recomputed first; each
        // sub-objective key is deleted, then the objective's own.
        for ( int i = 0; i < m_sub_objectives.Length; ++i )
            m_sub_objectives[i].clear_data( m_save_key_is_claimed );
        SaveSystem.delete_key( m_save_key_is_claimed, SaveKeyType.Other );
    }

    public int count_unclaimed_rewards()
    {
        // The result ranges from 0 to one plus the number of sub-objectives.
        int count = (IsRewardReady) ? 1 : 0;
        for ( int i = 0; i < m_sub_objectives.Length; ++i )
            if ( m_sub_objectives[i].IsRewardReady )
                ++count;
        return count;
    }

    //--------------------------------------------------------------------------
    /// Private: ----------------------------------------------------------------
    /// 
    void add_listeners()
    {
        RewardBase.on_reward_claim_event += on_reward_claim_listener;
    }

    
    /// Callbacks: --------------------------------------------------------------
    //--------------------------------------------------------------------------
    private void on_reward_claim_listener( RewardBase reward )
    {
        // Unsubscribes if everything was already claimed before this event; the current event is
        // still handled below.
        if ( IsEverythingClaimed )
            RewardBase.on_reward_claim_event -= on_reward_claim_listener;
        if ( reward.Source != RewardSouce.Festival )
            return;

        // Rewards are compared with == against the reward currently chosen by Reward; the first
        // match is marked claimed and the search stops.
        if ( reward == Reward )
        {
            IsClaimed = true;
            return;
        }

        for ( int i = 0; i < m_sub_objectives.Length; ++i )
        {
            SubObjective sub_objective = m_sub_objectives[i];
            if ( reward == sub_objective.Reward )
            {
                sub_objective.IsClaimed = true;
                return;
            }
        }
    }

    /// Nested classes: ---------------------------------------------------------
    //--------------------------------------------------------------------------
    [Serializable]
    public class SubObjective : DefinitionBase
    {
        #region Fields
        //==========
        [SerializeField] private RewardPlayerResource m_reward         = null;
        [SerializeField] private RewardAdvisor        m_reward_advisor = null;
        [SerializeField] private double               m_goal           = 0;
        [SerializeField] private string               m_save_key       = null;

        private string m_save_key_is_claimed= null;

        private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
        #endregion

        #region Properties
        //==========
        public override string UniqueID => m_save_key;
        /// <summary>
        /// The goal is truncated to an int, so 250.9 sorts as 250.
        /// </summary>
        public override int SortWeight { get => (int)m_goal; set {} }

        public double Goal => m_goal;

        public bool IsClaimed
        {
            get => SaveSystem.get_bool( m_save_key_is_claimed );
            set => SaveSystem.set_bool( m_save_key_is_claimed, value );
        }

        public bool IsRewardReady => !IsClaimed && !Reward.Claimed && Progress >= 1f;

        public float Progress
        {
            get
            {
                if ( IsClaimed ) return 1f;
                // Current festival currency divided by the goal, clamped to 0..1: 250 against a
                // goal of 1000 gives 0.25. A goal of 0 or less divides by 1 instead, so any amount
                // of 1 or more completes it.
                return Mathf.Clamp01( (float)( PlayerResourceManager.get_amount( m_player_resource_type ) / ( m_goal > 0 ? m_goal : 1 ) ) );
            }
        }

        public RewardBase Reward
        {
            get
            {
                if ( string.IsNullOrEmpty( m_reward_advisor.UniqueID ) )
                    return m_reward;
                return m_reward_advisor;
            }
        }
        #endregion

        #region Methods
        //==========
        public override void editor_validate()
        {
            m_editor_display_name = string.Format( "[{0}] {1}", m_save_key, Reward.EditorDisplayName );
        }

        public void setup( FestivalType festival_type, string save_key_base )
        {
            // The tracked currency comes from the festival type; until setup runs it stays
            // Invalid.
            m_player_resource_type = FestivalManager.CURRENCY_FESTIVAL[ festival_type ];
            m_save_key_is_claimed  = save_key_base + m_save_key;
            Reward.build( RewardSouce.Festival, false );
        }

        public void clear_data( string save_key_base )
        {
            // Rebuilds the key from the given base, so clear_data does not depend on setup having
            // run.
            m_save_key_is_claimed = save_key_base + m_save_key;
            SaveSystem.delete_key( m_save_key_is_claimed, SaveKeyType.Other );
        }
        #endregion
    }
    #endregion
}// FestivalObjective ======================
//==================================================================================================
