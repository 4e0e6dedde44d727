/*
 * Serializable definition of the rewards for one tournament percentile, holding a list of advisor
 * rewards and a list of resource rewards. setup builds each advisor reward, drawing random ones
 * for the percentile. Any advisor reward left without an advisor is removed and replaced by one
 * gacha token at the front of the resource rewards, and then all resource rewards are built. claim
 * grants every reward and raises a static event. Rewards returns the advisors followed by the
 * resources, cached on first read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TournamentReward : DefinitionBase
{
    #region Members

    [SerializeField] private Percentile m_percentile = Percentile.Invalid;
    [SerializeField] private List<RewardAdvisor> m_advisors;
    [SerializeField] private List<RewardPlayerResource> m_rewards;

    private List<RewardBase> m_all_rewards = null;

    #endregion

    #region Delegates

    public static event Action<TournamentReward> on_tournament_reward_claim_event;

    #endregion

    #region Properties

    public override String DisplayName
    {
        get { return Localization.Get(StringDefinitions.KEYS_DISPLAY_NAME_PERCENTILE[m_percentile]); }
    }

    /// <summary>
    /// Sorting follows the percentile's enum value; the setter ignores assignments.
    /// </summary>
    public override Int32 SortWeight
    {
        get
        {
            return (Int32) m_percentile;
        }
        set { }
    }

    public override String UniqueID
    {
        get
        {
            return EnumCache.PERCENTILE[m_percentile];
        }
    }

    public List<RewardAdvisor> Advisors
    {
        get { return m_advisors; }
    }

    public Percentile Percentile
    {
        get { return m_percentile; }
    }

    public List<RewardBase> Rewards
    {
        get
        {
            // The combined list is built once, on first read, from the two lists as they are at
            // that moment.
            if (m_all_rewards == null)
            {
                m_all_rewards = new List<RewardBase>(m_advisors.Count + m_rewards.Count);

                for (Int32 i = 0; i < m_advisors.Count; ++i) { m_all_rewards.Add(m_advisors[i]); }
                for (Int32 i = 0; i < m_rewards.Count; ++i) { m_all_rewards.Add(m_rewards[i]); }
            }

            return m_all_rewards;
        }
    }

    #endregion

    #region Control

    public override void editor_validate()
    {
        m_rewards.ForEach(
            x => 
        {
        });

        m_advisors.ForEach(
            x =>
            {
            });

        m_editor_display_name = DisplayName;
    }

    /// <summary>
    /// Resource rewards are claimed before advisor rewards, and the event fires after both.
    /// </summary>
    public void claim()
    {
        for (Int32 i = 0; i < m_rewards.Count; ++i)
        {
            m_rewards[i].claim();
        }

        for (Int32 i = 0; i < m_advisors.Count; ++i)
        {
            m_advisors[i].claim();
        }

        if (on_tournament_reward_claim_event != null) { on_tournament_reward_claim_event(this); }
    }

    public void setup()
    {
        // i advances only when the advisor reward is kept; after RemoveAt, the same index already
        // holds the next element.
        for (Int32 i = 0; i < m_advisors.Count; )
        {
            RewardAdvisor reward_advisor = m_advisors[i];

            if (reward_advisor.IsRandom)
            {
                // get_random_advisor may return null, and then the reward is left without an
                // advisor.
                AdvisorBase advisor = TournamentManager.get_random_advisor(m_percentile);

                if (advisor != null)
                {
                    reward_advisor.build(advisor, RewardSouce.Tournament);
                }
            }
            else
            {
                reward_advisor.build(RewardSouce.Tournament);
            }

            if (reward_advisor.Advisor != null)
            {
                ++i;
            }
            else
            {
                // Top one to top three get a gold token, top ten and top twenty-five get silver,
                // and top fifty and top eighty get bronze. The token is inserted at index 0 and is
                // built by the loop below along with the other resource rewards.
                m_advisors.RemoveAt(i);
                PlayerResourceType type = PlayerResourceType.Invalid;
                switch (Percentile)
                {
                    case Percentile.TopOne:
                    case Percentile.TopTwo:
                    case Percentile.TopThree:
                       type = PlayerResourceType.TokenGachaGold;
                        break;

                    case Percentile.TopTen:
                    case Percentile.TopTwentyFive:
                        type = PlayerResourceType.TokenGachaSilver;
                        break;

                    case Percentile.TopFifty:
                    case Percentile.TopEighty:
                        type = PlayerResourceType.TokenGachaBronze;
                        break;
                }
                m_rewards.Insert(0, new RewardPlayerResource(type, 1, RewardSouce.Tournament, TierType.Bronze, false));
            }
        }

        for (Int32 i = 0; i < m_rewards.Count; ++i)
        {
            m_rewards[i].build(RewardSouce.Tournament);
        }
    }

    #endregion
}
