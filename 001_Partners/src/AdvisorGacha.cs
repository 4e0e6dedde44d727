/*
 * Runs the advisor gacha: each award fills a display pool of advisors split into five rarity
 * buckets, picks one winner, and separately offers single advisors for a shop. award_advisor sets
 * the tier and lineage and takes the winner from CachedNextAdvisor, the scripted first-advisor
 * list or a debug override. populate then rebuilds the pool around that winner, and select_advisor
 * draws one by bucket weight if none was set. The winner is leveled, or refunded in soft currency
 * at max level, and then streak counters and per-advisor cooldowns are written to SaveSystem as
 * spin counts. get_gacha_advisors flattens the pool and reports the winner's index, and the static
 * lineage field must be set before any bucket weight is read.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using LitJson;

public class AdvisorGacha
{
    /// <summary>
    /// A rarity bucket of the display pool that is also a weighted entry, so select_advisor can
    /// pick a bucket before picking an advisor inside it.
    /// </summary>
    public class Puddle : List<AdvisorBase>, IWeightedObject
    {
        public AdvisorRarity Rarity { get; private set; }
        public int Limit { get; private set; }
        public TierType TierType { get; set; }

        /// <summary>
        /// Limit caps how many advisors of this rarity the pool can hold: one to three stars may
        /// fill the whole pool, while four and five stars get a percentage of it; for example, pool
        /// size 20 and a 15 percent setting give (int)3.0 = 3.
        /// </summary>
        public Puddle(AdvisorRarity rarity)
            : base(ABVariables.ADVISOR_POOL_SIZE.Value)
        {
            Rarity = rarity;

            var size = ABVariables.ADVISOR_POOL_SIZE.Value;
            switch (rarity)
            {
                case AdvisorRarity.OneStar:
                case AdvisorRarity.TwoStar:
                case AdvisorRarity.ThreeStar:
                    Limit = size;
                    break;
                case AdvisorRarity.FourStar:
                    Limit = (int)(size * ABVariables.ADVISOR_GACHA_WEIGHT_LIMIT_FOUR_STAR.Value / 100f);
                    break;
                case AdvisorRarity.FiveStar:
                    Limit = (int)(size * ABVariables.ADVISOR_GACHA_WEIGHT_LIMIT_FIVE_STAR.Value / 100f);
                    break;
            }
        }

#region IWeightedObject
        /// <summary>
        /// Empty buckets weigh zero, so they are never chosen by weight. The five-star bucket also
        /// weighs zero until the lineage's spin count reaches both the saved five-star cooldown and
        /// the current tier's threshold.
        /// </summary>
        public int Weight
        {
            get
            {
                if (Count == 0)
                {
                    return 0;
                }

                var spins = Statistics.get_num_gacha_spins(s_lineage_type);
                if (Rarity == AdvisorRarity.FiveStar)
                {
                    var tier = AdvisorManager.Gacha.CurrentTierType;
                    if (spins < FiveStartCooldown
                        || (tier == TierType.Bronze && spins < ABVariables.ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_BRONZE.Value)
                        || (tier == TierType.Silver && spins < ABVariables.ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_SILVER.Value)
                        || (tier == TierType.Gold && spins < ABVariables.ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_GOLD.Value))
                    {
                        return 0;
                    }
                }

                //allow all curves to modify the weights based on consecutive misses for swag
                var scale = 1f;

                if (TierType == TierType.Gold)
                {
                    // Gold draws only three to five stars, so its weight table is indexed by
                    // rarity minus 2. Each consecutive three-star win lowers the weight by the
                    // configured percent; for example, a streak of 2 at 10 percent gives scale
                    // 0.8, and a weight of 50 becomes 40.
                    scale -= NumConsecutiveThreeStar * ABVariables.ADVISOR_GACHA_CONSECUTIVE_THREE_STAR_PERCENT.Value / 100f;
                    return Mathf.FloorToInt(ABVariables.ADVISOR_PREMIUM_THREE_TO_FIVE_WEIGHTS[((int)Rarity) - 2].Value * scale);
                }
                else
                {
                    // Bronze and silver scale every bucket by the one-star streak instead; silver
                    // then reads the premium table and bronze the soft table, both indexed
                    // directly by rarity.
                    scale -= NumConsecutiveOneStar * ABVariables.ADVISOR_GACHA_CONSECUTIVE_ONE_STAR_PERCENT.Value / 100f;
                    if (TierType == TierType.Silver)
                    {
                        return Mathf.FloorToInt(ABVariables.ADVISOR_PREMIUM_ONE_TO_FIVE_WEIGHTS[(int)Rarity].Value * scale);
                    }
                    else
                    {
                        return Mathf.FloorToInt(ABVariables.ADVISOR_SOFT_ONE_TO_FIVE_WEIGHTS[(int)Rarity].Value * scale);
                    }
                }
            }
        }
#endregion IWeightedObject
    }

#region Cooldown
    /// <summary>
    /// Formatted with an advisor ID; it stores the lineage spin count at which that advisor stops
    /// being on cooldown.
    /// </summary>
    private const string SAVE_KEY_COOLDOWN = "AdvisorGacha::Cooldown{0}";
    private const string SAVE_KEY_COOLDOWN_FIVE_STAR = "AdvisorGacha::CooldownFiveStar";

    /// <summary>
    /// Spin count below which the five-star bucket weighs zero; it is written only by
    /// set_cooldowns.
    /// </summary>
    private static int FiveStartCooldown
    {
        get { return SaveSystem.get_int(SAVE_KEY_COOLDOWN_FIVE_STAR, 0); }
        set { SaveSystem.set_int(SAVE_KEY_COOLDOWN_FIVE_STAR, value); }
    }
#endregion

    /// <summary>
    /// Formatted with an advisor ID; it holds the Main.CurrentTime at which that advisor was last
    /// offered by get_shop_advisor.
    /// </summary>
    private const string SAVE_KEY_SHOP_DATE = "AdvisorGacha::ShopDate{0}";

    private const string SAVE_KEY_CONSECUTIVE_ONE_STAR = "AdvisorGacha::ConsecutiveOneStar";
    private const string SAVE_KEY_CONSECUTIVE_THREE_STAR = "AdvisorGacha::ConsecutiveThreeStar";

    private const char IDS_SEPARATOR = ',';
    private const string RANDOM_ID = "random";

    /// <summary>
    /// Static so Puddle.Weight can read it; award_advisor and get_shop_advisor set it from the
    /// active lineage before any weight or shop check uses it.
    /// </summary>
    private static LineageType s_lineage_type = LineageType.Invalid;

    /// <summary>
    /// Per lineage, the scripted advisors for the earliest spins in order; null entries mean a
    /// random pick at that position.
    /// </summary>
    private Dictionary<LineageType, AdvisorBase[]> m_first_advisors = new Dictionary<LineageType, AdvisorBase[]>();
    private static int NumConsecutiveOneStar
    {
        get { return SaveSystem.get_int(SAVE_KEY_CONSECUTIVE_ONE_STAR, 0); }
        set { SaveSystem.set_int(SAVE_KEY_CONSECUTIVE_ONE_STAR, value); }
    }
    private static int NumConsecutiveThreeStar
    {
        get { return SaveSystem.get_int(SAVE_KEY_CONSECUTIVE_THREE_STAR, 0); }
        set { SaveSystem.set_int(SAVE_KEY_CONSECUTIVE_THREE_STAR, value); }
    }
    public AdvisorBase DebugAdvisor { get; private set; }
    public AdvisorBase SelectedAdvisor { get; private set; }
    /// <summary>
    /// When set, the next award_advisor takes it as the winner and clears it.
    /// </summary>
    public AdvisorBase CachedNextAdvisor { get; set; }
    public TierType CurrentTierType { get; private set; }
    public Puddle[] Pool { get; private set; }
    public PlayerResourceChangeData DuplicateRefund { get; private set; }

    public AdvisorGacha()
    {
        // Buckets are indexed by rarity value everywhere in this class, as in
        // Pool[(int)advisor.Rarity].
        Pool = new AdvisorGacha.Puddle[5];
        for (int i = (int)AdvisorRarity.OneStar; i <= (int)AdvisorRarity.FiveStar; i++)
        {
            Pool[i] = new AdvisorGacha.Puddle((AdvisorRarity)i);
        }

        // Each ABVariables entry index is cast to a lineage, and its value is a comma-separated
        // list of advisor IDs.
        for (var t = 0; t < ABVariables.ADVISOR_FIRST_FEW_UNLOCKED.Length; t++)
        {
            if (string.IsNullOrEmpty(ABVariables.ADVISOR_FIRST_FEW_UNLOCKED[t].Value))
            {
                continue;
            }
            var ids = ABVariables.ADVISOR_FIRST_FEW_UNLOCKED[t].Value.Split(IDS_SEPARATOR);
            var valid_advisors = new List<AdvisorBase>(ids.Length);
            
            for (var a = 0; a < ids.Length; a++)
            {
                var id = ids[a].Trim();
                AdvisorBase advisor = null;

                // The word random, in any letter case, is kept as a null placeholder so later
                // entries keep their positions. Unknown IDs are dropped, which shifts later
                // entries forward; for example, "a, random, zz" with zz unknown becomes [a, null].
                bool is_random = RANDOM_ID == id.ToLower();

                if (!is_random)
                {
                    advisor = AdvisorManager.get_advisor(id);
                }

                if (!is_random && advisor == null)
                {
                    continue;
                }

                valid_advisors.Add(advisor);
            }

            m_first_advisors[(LineageType)t] = valid_advisors.ToArray();
        }
    }

    public static AdvisorSource transpose_source(TierType spin_type)
    {
        switch (spin_type)
        {
            case TierType.Bronze:
                return AdvisorSource.GachaBronze;
            case TierType.Silver:
                return AdvisorSource.GachaSilver;
            case TierType.Gold:
                return AdvisorSource.GachaGold;
        }
        return AdvisorSource.Invalid;
    }

#region Debug
    /// <summary>
    /// Compiled only in DEBUG or editor builds; award_advisor uses the forced advisor once, and
    /// only when DebugManager reports a debug build.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_force_advisor(AdvisorBase advisor)
    {
        DebugAdvisor = advisor;
    }
#endregion

    public double get_refund_amount(AdvisorRarity rarity)
    {
        // The refund scales with current income; for example, a coefficient of 600 and an income
        // of 2 per second give 1200.
        return ABVariables.ADVISOR_DUPLICATE_REFUND_COEFFICIENTS[(int)rarity].Value * BuildingManager.MaxIncomePerSecond;
    }

    public AdvisorBase get_shop_advisor(AdvisorRarity rarity, List<AdvisorBase> exclusions)
    {
        // Set before FindAll because can_add_to_shop compares advisors against this static
        // lineage.
        s_lineage_type = KingdomManager.ActiveLineage;
        var lineage = KingdomManager.ActiveLineage;

        // A locked scripted advisor of the requested rarity that is not excluded wins first; this
        // path does not record a shop date.
        var advisor = m_first_advisors.ContainsKey(lineage) ? Array.Find(m_first_advisors[lineage], (x => (x != null
                                                                                                         && !x.IsUnlocked
                                                                                                         && x.Rarity == rarity
                                                                                                         && !exclusions.Contains(x)))) : null;

        if (advisor != null)
        {
            return advisor;
        }

        //find all the available advisors
        var advisors = AdvisorManager.Advisors.FindAll(x => can_add_to_shop(x, rarity) && !exclusions.Contains(x));
        advisor = advisors.get_random_entry();

        if (advisor != null)
        {
            // Only the random pick records its shop time, which keeps it out of can_add_to_shop
            // for the next 604800 units of Main.CurrentTime.
            SaveSystem.set_double(string.Format(SAVE_KEY_SHOP_DATE, advisor.UniqueID), Main.CurrentTime);
        }
        return advisor;
    }

    public void clear_duplicate_refund()
    {
        DuplicateRefund = null;
    }
    
    public void award_advisor(TierType spin_type)
    {
        clear_duplicate_refund();
        CurrentTierType = spin_type;
        SelectedAdvisor = null;
        s_lineage_type = KingdomManager.ActiveLineage;

        if (CachedNextAdvisor != null)
        {
            SelectedAdvisor = CachedNextAdvisor;
            CachedNextAdvisor = null;
        }
        else if ((CurrentTierType != TierType.Gold && m_first_advisors.ContainsKey(s_lineage_type)))
        {
            // Scripted picks count only bronze and silver spins. The loop takes slot i when i
            // equals that count or when the slot's advisor is still locked, so unlocked scripted
            // advisors are skipped. A null slot taken because i equals the count leaves the winner
            // to the random draw; for example, with 1 spin and [a unlocked, null, b], slot 1 is
            // taken and the winner stays null.
            var spins = Statistics.get_num_gacha_spins(s_lineage_type, TierType.Bronze)
                        + Statistics.get_num_gacha_spins(s_lineage_type, TierType.Silver);

            var a_first_advisors = m_first_advisors[s_lineage_type];
            for (var i = 0; i < a_first_advisors.Length; i++)
            {
                if (i == spins || (a_first_advisors[i] != null && !a_first_advisors[i].IsUnlocked))
                {
                    SelectedAdvisor = a_first_advisors[i];
                    break;
                }
            }
        }

#region Debug
        // Applied after the scripted pick, so a forced debug advisor overrides both the cached and
        // the scripted choice.
        if (DebugManager.IsDebugBuild && DebugAdvisor != null)
        {
            SelectedAdvisor = DebugAdvisor;
            DebugAdvisor = null;
        }
#endregion


        // Rebuilds the pool around any winner already chosen, or draws one if there is none.
        populate();

        // An empty pool with no winner awards nothing and leaves the streaks and cooldowns
        // unchanged.
        if (SelectedAdvisor == null)
        {
            return;
        }

        // A maxed advisor cannot take another copy, so the soft-currency refund is granted instead
        // and kept in DuplicateRefund until the next award or clear_duplicate_refund.
        if (SelectedAdvisor.IsMaxLevel)
        {
            var currency_type = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
            DuplicateRefund = new PlayerResourceChangeData(currency_type, get_refund_amount(SelectedAdvisor.Rarity));

            PlayerResourceManager.add_amount(DuplicateRefund, PlayerResourceSource.AdvisorDuplicate);
        }
        else
        {
            SelectedAdvisor.increment_count(1, transpose_source(CurrentTierType));
        }

        // The three-star streak moves only on gold spins, while the one-star streak is updated on
        // every tier and resets whenever the winner is not one star.
        if (CurrentTierType == TierType.Gold)
        {
            if (SelectedAdvisor.Rarity == AdvisorRarity.ThreeStar)
            {
                NumConsecutiveThreeStar++;
            }
            else
            {
                NumConsecutiveThreeStar = 0;
            }

        }
        if (SelectedAdvisor.Rarity == AdvisorRarity.OneStar)
        {
            NumConsecutiveOneStar++;
        }
        else
        {
            NumConsecutiveOneStar = 0;
        }
        set_cooldowns();
    }

    public AdvisorBase[] get_gacha_advisors(out int winning_index)
    {
        // Sizes the array to the total of all bucket counts, then copies the buckets in rarity
        // order.
        var max_length = 0;

        for (int r = 0; r < Pool.Length; r++)
        {
            max_length += Pool[r].Count;
        }

        var list = new AdvisorBase[max_length];
        int index = 0;


        for (int i = 0; i < Pool.Length; i++)
        {
            var puddle = Pool[i];
            for (int t = 0; t < puddle.Count; t++)
            {
                list[index++] = puddle[t];
            }
        }

        // Array.IndexOf gives -1 when the winner is not in the pool, and then null is returned
        // with winning_index left at -1.
        winning_index = Array.IndexOf(list, SelectedAdvisor);

        if (winning_index < 0)
        {
            return null;
        }

        return list;
    }

    private void select_advisor()
    {
        // Keeps any winner already set. Otherwise each bucket is given the tier so its Weight
        // reads the right table, and a bucket is picked by weight. If the weighted pick yields
        // null, a random non-empty bucket is used instead, and inside the bucket the advisor is
        // again picked by weight, then at random.
        if (SelectedAdvisor != null)
        {
            return;
        }

        for (int i = 0; i < Pool.Length; i++)
        {
            Pool[i].TierType = CurrentTierType;
        }

        var pool = Pool.get_random_weighted_entry() ?? Array.FindAll(Pool, x => x.Count > 0).get_random_entry();

        if (pool == null)
        {
            return;
        }

        SelectedAdvisor = pool.get_random_weighted_entry();

        if (SelectedAdvisor == null)
        {
            SelectedAdvisor = pool.get_random_entry();
        }
    }

    private void clear_pool()
    {
        for (int i = 0; i < Pool.Length; i++)
        {
            Pool[i].Clear();
        }
    }

    private void populate()
    {
        clear_pool();

        // Gold fills from three to five stars only; other tiers fill from all five rarities.
        if (CurrentTierType == TierType.Gold)
        {
            populate_three_to_five();
        }
        else
        {
            //set default quantities
            populate_one_to_five();
        }

        if (SelectedAdvisor == null)
        {
            select_advisor();
        }
    }

    private void populate_one_to_five()
    {
        var num_advisors_remaining = ABVariables.ADVISOR_POOL_SIZE.Value;
        var num_one_star = ABVariables.ADVISOR_GACHA_WEIGHT_ONE_STAR.Value / 100f;
        var num_two_star = ABVariables.ADVISOR_GACHA_WEIGHT_TWO_STAR.Value / 100f;

        // Quotas come from percent settings; for example, pool size 10 with 50 and 30 percent
        // gives 5 one-star and 3 two-star slots, and the Min keeps the two-star quota within what
        // the one-star quota leaves.
        int one_star_remaining = Mathf.RoundToInt(num_advisors_remaining * num_one_star);
        int two_star_remaining = Mathf.RoundToInt(num_advisors_remaining * num_two_star);

        two_star_remaining = Mathf.Min(two_star_remaining, num_advisors_remaining - one_star_remaining);

        // A preset winner takes a slot and counts against its rarity's quota.
        if (SelectedAdvisor != null)
        {
            Pool[(int)SelectedAdvisor.Rarity].Add(SelectedAdvisor);
            num_advisors_remaining--;

            if (SelectedAdvisor.Rarity == AdvisorRarity.OneStar)
            {
                one_star_remaining--;
            }
            else if (SelectedAdvisor.Rarity == AdvisorRarity.TwoStar)
            {
                two_star_remaining--;
            }
        }

        //1 stars
        num_advisors_remaining -= add_advisors_to_pool(one_star_remaining, AdvisorRarity.OneStar, AdvisorRarity.OneStar);

        //2 stars
        num_advisors_remaining -= add_advisors_to_pool(two_star_remaining, AdvisorRarity.TwoStar, AdvisorRarity.TwoStar);

        //one high star
        var higher_star = (AdvisorRarity)(UnityEngine.Random.Range((int)AdvisorRarity.ThreeStar, ((int)AdvisorRarity.FiveStar + 1)));
        // Integer Random.Range excludes its upper bound, hence the +1 so that five star can be
        // chosen.
        num_advisors_remaining -= add_advisors_to_pool(1, higher_star, higher_star);

        // 1,2,3,4,5 stars
        num_advisors_remaining -= add_advisors_to_pool(num_advisors_remaining, AdvisorRarity.OneStar, AdvisorRarity.FiveStar);

        // The winner is drawn before the cooldown-ignoring fill, so advisors on cooldown can
        // appear in the pool but can never win.
        select_advisor();

        // 1,2,3,4,5 stars ignoring cooldowns
        add_advisors_to_pool(num_advisors_remaining, AdvisorRarity.OneStar, AdvisorRarity.FiveStar, true);
    }

    private void populate_three_to_five()
    {
        var num_advisors_remaining = ABVariables.ADVISOR_POOL_SIZE.Value;

        // A preset winner takes one of the pool slots before the fill.
        if (SelectedAdvisor != null)
        {
            Pool[(int)SelectedAdvisor.Rarity].Add(SelectedAdvisor);
            num_advisors_remaining--;
        }

        //3,4,5 stars
        num_advisors_remaining -= add_advisors_to_pool(num_advisors_remaining, AdvisorRarity.ThreeStar, AdvisorRarity.FiveStar);

        // As in the one-to-five fill, the winner is drawn before advisors on cooldown are added.
        select_advisor();

        // 3,4,5 stars ignoring cooldowns
        add_advisors_to_pool(num_advisors_remaining, AdvisorRarity.ThreeStar, AdvisorRarity.FiveStar, true);
    }


    //returns the number of items ended up being added
    private int add_advisors_to_pool(int count, AdvisorRarity rarity_min, AdvisorRarity rarity_max, bool ignore_cooldowns = false)
    {
        if (count <= 0)
        {
            return 0;
        }

        var toRet = 0;
        // Candidates are the active lineage's advisors that pass can_add_to_pool. Each pick is
        // removed so no advisor enters twice, and once a bucket reaches its Limit all remaining
        // advisors of that rarity are dropped. The loop stops when the weighted pick yields null,
        // so the returned count can be below count.
        var advisors = AdvisorManager.get_advisors(KingdomManager.ActiveLineage, true);
        var candidates = advisors.FindAll(x => can_add_to_pool(x, rarity_min, rarity_max, ignore_cooldowns));

        for (int a = 0; a < count; a++)
        {
            var entry = candidates.get_random_weighted_entry();
            if (entry == null)
            {
                break;
            }
            Pool[(int)entry.Rarity].Add(entry);
            candidates.Remove(entry);
            toRet++;

            var puddle = Pool[(int)entry.Rarity];
            if (puddle.Count >= puddle.Limit)
            {
                candidates.RemoveAll(x => x.Rarity == entry.Rarity);
            }
        }

        return toRet;
    }

    /// <summary>
    /// Checks run in this order: gacha flag, active festival match, rarity range, not the winner or
    /// already pooled, available, and bucket not full. A locked advisor then passes at once, so
    /// cooldowns and the duplicate ban apply only to advisors the player already has.
    /// </summary>
    private bool can_add_to_pool(AdvisorBase advisor, AdvisorRarity rarity_min, AdvisorRarity rarity_max, bool ignore_cooldowns = false)
    {
        if (advisor == null)
        {
            return false;
        }

        if (!advisor.IsGacha)
        {
            return false;
        }

        if (advisor.FestivalType != FestivalType.Invalid)
        {
            if (FestivalManager.FeatureState != FeatureState.Active
                || advisor.FestivalType != FestivalManager.ActiveFestival)
            {
                return false;
            }
        }

        if (rarity_min > advisor.Rarity || rarity_max < advisor.Rarity)
        {
            return false;
        }

        if (advisor == SelectedAdvisor)
        {
            return false;
        }

        var puddle = Pool[(int)advisor.Rarity];
        if (puddle.Contains(advisor))
        {
            return false;
        }

        if (!advisor.IsAvailable)
        {
            return false;
        }

        if (puddle.Count >= puddle.Limit)
        {
            return false;
        }

        if (!advisor.IsUnlocked)
        {
            return true;
        }

        if (!ignore_cooldowns && is_on_cooldown(advisor))
        {
            return false;
        }

        if (are_duplicates_banned())
        {
            return false;
        }

        return true;
    }

    private bool are_duplicates_banned()
    {
        // Duplicates are never banned on bronze. On silver or gold they are banned while the
        // ownership fraction is below the tier's threshold and that tier's spin count is still
        // below its own threshold; for example, 40 percent owned against a 50 threshold, with 3 of
        // 5 gold spins done, bans them.
        if (CurrentTierType == TierType.Bronze)
        {
            return false;
        }

        var percent_owned = get_percent_owned();
        if (CurrentTierType == TierType.Silver)
        {
            if (percent_owned < ABVariables.ADVISOR_GACHA_THRESHOLD_OWNERSHIP_SILVER.Value / 100f)
            {
                return Statistics.get_num_gacha_spins(s_lineage_type, TierType.Silver) < ABVariables.ADVISOR_GACHA_THRESHOLD_SPIN_COUNT_SILVER.Value;
            }
        }
        else if (CurrentTierType == TierType.Gold)
        {
            if (percent_owned < ABVariables.ADVISOR_GACHA_THRESHOLD_OWNERSHIP_GOLD.Value / 100f)
            {
                return Statistics.get_num_gacha_spins(s_lineage_type, TierType.Gold) < ABVariables.ADVISOR_GACHA_THRESHOLD_SPIN_COUNT_GOLD.Value;
            }
        }
        return false;
    }

    private float get_percent_owned()
    {
        // Gold measures ownership over three to five stars only, matching what gold can draw.
        var min = CurrentTierType == TierType.Gold ? AdvisorRarity.ThreeStar : AdvisorRarity.OneStar;
        return AdvisorManager.get_percent_owned(KingdomManager.ActiveLineage, min, AdvisorRarity.FiveStar, true);
    }
    
    private bool is_on_cooldown(AdvisorBase advisor)
    {
        // An advisor is on cooldown while the lineage's total spin count is below its stored end
        // count; an unset key reads 0, so an advisor that has never won is never on cooldown.
        return Statistics.get_num_gacha_spins(s_lineage_type) < SaveSystem.get_int(string.Format(SAVE_KEY_COOLDOWN, advisor.UniqueID), 0);
    }

    private void set_cooldowns()
    {
        // Each cooldown is stored as the current spin count plus a tier setting; for example, 40
        // spins and a cooldown of 10 keep the advisor out until spin 50.
        var cooldown = 0;
        if (SelectedAdvisor.Rarity == AdvisorRarity.FiveStar)
        {
            switch (CurrentTierType)
            {
                case TierType.Bronze:
                    cooldown = ABVariables.ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_BRONZE.Value;
                    break;
                case TierType.Silver:
                    cooldown = ABVariables.ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_SILVER.Value;
                    break;
                case TierType.Gold:
                    cooldown = ABVariables.ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_GOLD.Value;
                    break;
            }
            // Written only when a five star wins, so lower rarity awards leave the five star gate
            // in place.
            FiveStartCooldown = Statistics.get_num_gacha_spins(s_lineage_type) + cooldown;
        }

        cooldown = 0;
        // This per-advisor cooldown is written for every winner, whatever its rarity.
        switch (CurrentTierType)
        {
            case TierType.Bronze:
                cooldown = ABVariables.ADVISOR_GACHA_COOLDOWN_BRONZE.Value;
                break;
            case TierType.Silver:
                cooldown = ABVariables.ADVISOR_GACHA_COOLDOWN_SILVER.Value;
                break;
            case TierType.Gold:
                cooldown = ABVariables.ADVISOR_GACHA_COOLDOWN_GOLD.Value;
                break;
        }
        SaveSystem.set_int(string.Format(SAVE_KEY_COOLDOWN, SelectedAdvisor.UniqueID), Statistics.get_num_gacha_spins(s_lineage_type) + cooldown);
    }

    private bool can_add_to_shop(AdvisorBase advisor, AdvisorRarity rarity)
    {
        // A shop advisor must unlock through the gacha, match the requested rarity, not be maxed,
        // be available, and be global or of the current lineage.
        if (advisor == null)
        {
            return false;
        }

        if (advisor.UnlockType != AdvisorUnlockType.Gacha)
        {
            return false;
        }

        if (advisor.Rarity != rarity)
        {
            return false;
        }

        if (advisor.IsMaxLevel)
        {
            return false;
        }

        if (!advisor.IsAvailable)
        {
            return false;
        }

        if (advisor.LineageType != LineageType.Invalid && advisor.LineageType != s_lineage_type)
        {
            return false;
        }

        var last_shopped = SaveSystem.get_double(string.Format(SAVE_KEY_SHOP_DATE, advisor.UniqueID), 0.0);
        // 7*24*60*60 = 604800 is added to the last shop time, and an advisor never offered reads a
        // stored time of 0.
        if ((last_shopped + 7.0 * 24.0 * 60.0 * 60.0) > Main.CurrentTime)
        {
            return false;
        }

        return true;
    }
}
