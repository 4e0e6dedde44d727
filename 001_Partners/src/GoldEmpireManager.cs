/*
 * Decides whether the Gold Empire feature is open to the player, and hands out one max-level
 * advisor per kingdom. Availability needs the GOLD_EMPIRE_AVAILABLE flag plus an unlock that is
 * saved once earned and then never rechecked. Until then, each read of IsAvailable or
 * DescriptionUnavailable re-evaluates currency and franchise progress. Advisor claims are stored
 * per kingdom under the keys in SAVE_KEY_ADVISOR_CLAIMED and announced through an event.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class GoldEmpireManager : MonoBehaviourSingleton<GoldEmpireManager>
{
    public static Dictionary<TierType, PaletteType> PALETTE_TYPE = new Dictionary<TierType, PaletteType>
    {
        {TierType.Invalid, PaletteType.Invalid},
        {TierType.Gold, PaletteType.Gold},
        {TierType.Platinum, PaletteType.Platinum},
        {TierType.None, PaletteType.Default},
    };

    private const string SAVE_KEY_AVAILABLE = "GoldEmpireManager::Available";
    
    /// <summary>
    /// Lookups index this map directly, so any kingdom passed to claim_advisor or
    /// has_claimed_advisor must have an entry, or a KeyNotFoundException is thrown.
    /// </summary>
    private static Dictionary<KingdomType, string> SAVE_KEY_ADVISOR_CLAIMED = new Dictionary<global::KingdomType, string>
	{
		{KingdomType.Invalid,		"GoldEmpireManager::AdvisorClaimedKingdomInvalid"},
		                            
		{KingdomType.DustValley,	"GoldEmpireManager::AdvisorClaimedKingdomA"},
		{KingdomType.MotoCity,		"GoldEmpireManager::AdvisorClaimedKingdomB"},
		{KingdomType.CapitalistHill,"GoldEmpireManager::AdvisorClaimedKingdomC"},
		{KingdomType.MoneyWood,		"GoldEmpireManager::AdvisorClaimedKingdomD"},
		{KingdomType.Tapan,			"GoldEmpireManager::AdvisorClaimedKingdomE"},
		{KingdomType.TycoonIsland,	"GoldEmpireManager::AdvisorClaimedKingdomF"},
		{KingdomType.SkyForceOne,	"GoldEmpireManager::AdvisorClaimedKingdomG"},
		{KingdomType.Moonwaukee,	"GoldEmpireManager::AdvisorClaimedKingdomH"},
		{KingdomType.Marstropolis,	"GoldEmpireManager::AdvisorClaimedKingdomI"},
		{KingdomType.PortEuropa,	"GoldEmpireManager::AdvisorClaimedKingdomJ"},
		{KingdomType.SpaceVegas,	"GoldEmpireManager::AdvisorClaimedKingdomK"},
		{KingdomType.HomeworldZeta,	"GoldEmpireManager::AdvisorClaimedKingdomL"},
		                            
		{KingdomType.RioDeBonobo,	"GoldEmpireManager::AdvisorClaimedKingdomCA"},
		{KingdomType.Bananarock,	"GoldEmpireManager::AdvisorClaimedKingdomCB"},
		{KingdomType.Apelantis,		"GoldEmpireManager::AdvisorClaimedKingdomCC"},
		{KingdomType.Bananalot,		"GoldEmpireManager::AdvisorClaimedKingdomCD"},
		{KingdomType.Gorillondon,	"GoldEmpireManager::AdvisorClaimedKingdomCE"},
		{KingdomType.Chimpopolis,	"GoldEmpireManager::AdvisorClaimedKingdomCF"},
	};

    public static event System.Action<KingdomType, AdvisorBase> on_gold_empire_advisor_claimed_event = null;

    [SerializeField] private double m_unlock_currency_soft_divisor = 1.0d;
    [SerializeField] private double m_income_coefficient;
    [SerializeField] private List<GoldEmpireLineageDefinition> m_advisor_definitions;

    /// <summary>
    /// Stays zero until setup copies the serialized coefficient in.
    /// </summary>
    public static double IncomeCoefficient { get; private set; }

    public static bool IsAvailable
    {
        get
        {
            if (!ABVariables.GOLD_EMPIRE_AVAILABLE.Value) {
                return false;
            }

            // The AB flag above can hide the feature even after the saved unlock; otherwise
            // reading this property may itself set the unlock.
            check_unlock_requirements(false);
            return SaveSystem.get_bool(SAVE_KEY_AVAILABLE, false);
        }
    }

    /// <summary>
    /// -1 means not yet computed. A value is stored only when the first price entry parses and the
    /// divisor is positive: "1000000" over a divisor of 2 gives 500000. Otherwise it stays -1 and
    /// is retried on the next read.
    /// </summary>
    private static double s_currency_soft_requirement = -1.0d;
    public static double CurrencySoftRequirement
    {
        get
        {
            if (s_currency_soft_requirement < 0.0d) {
                double price_base = 0.0d;
                double currency_soft_divisor = Data.m_unlock_currency_soft_divisor;
                if (double.TryParse(ABVariables.GOLD_EMPIRE_PRODUCT_SOFT_PRICE_BASE[0].Value, out price_base) && currency_soft_divisor > 0.0d) {
                    s_currency_soft_requirement = price_base / currency_soft_divisor;
                }
            }

            return s_currency_soft_requirement;
        }
    }

    private static string s_description_unlock = string.Empty;
    public static string DescriptionUnavailable
    {
        get
        {
            // Recomputed on each read; it is empty once unlocked, and keeps its previous text when
            // the unlock franchise can't be found.
            check_unlock_requirements(true);
            return s_description_unlock;
        }
    }

    public static void setup()
    {
        IncomeCoefficient = Data.m_income_coefficient;
    }

    public static void claim_advisor(KingdomType kingdom_type)
    {
        // Claims are one-time per kingdom and tracked in save data.
        if (has_claimed_advisor(kingdom_type)) {
            return;
        }

        AdvisorBase advisor = get_advisor(kingdom_type);
        // get_advisor can return null for Invalid or transition kingdoms, or when no lineage
        // definition matches; there is nothing to claim for those.
        if (advisor == null) {
            return;
        }
        // Grants AdvisorCountForMaxLevel copies at once; the claimed flag is saved only after a
        // real advisor was granted.
        advisor.increment_count(AdvisorManager.AdvisorCountForMaxLevel, AdvisorSource.GoldEmpire);
        SaveSystem.set_bool(SAVE_KEY_ADVISOR_CLAIMED[kingdom_type], true);

        if (on_gold_empire_advisor_claimed_event != null) {
            on_gold_empire_advisor_claimed_event(kingdom_type, advisor);
        }
    }

    public static AdvisorBase get_advisor(KingdomType kingdom_type)
    {
        if (kingdom_type == KingdomType.Invalid || KingdomManager.is_transition(kingdom_type)) {
            return null;
        }

        LineageType lineage_type = KingdomManager.get_lineage_type(kingdom_type);
        List<GoldEmpireLineageDefinition> advisor_definitions = Data.m_advisor_definitions;
        for (int i = 0; i < advisor_definitions.Count; ++i) {
            GoldEmpireLineageDefinition advisor_definition = advisor_definitions[i];
            // The first definition with a matching lineage decides the result, even if it returns
            // null for this kingdom.
            if (advisor_definition.LineageType == lineage_type) {
                return advisor_definition.get_advisor(kingdom_type);
            }
        }

        return null;
    }

    public static bool has_claimed_advisor(KingdomType kingdom_type)
    {
        return SaveSystem.get_bool(SAVE_KEY_ADVISOR_CLAIMED[kingdom_type], false);
    }

    public override void editor_validate()
    {
        m_advisor_definitions.ForEach(x => { });
    }

    private static void check_unlock_requirements(bool update_description)
    {
        // The checks run in order and stop at the first decisive one: saved unlock, any Gold
        // Empire currency acquired, soft-currency total, then the unlock franchise.
        if (SaveSystem.get_bool(SAVE_KEY_AVAILABLE, false)) {
            // Already Unlocked.
            return;
        }

        if (Statistics.get_num_acquired(PlayerResourceType.CurrencyGoldEmpire) > 0) {
            // Whoo Hoo! The player already has some of the shiny Gold Empire Currency!
            SaveSystem.set_bool(SAVE_KEY_AVAILABLE, true);
            if (update_description) {
                s_description_unlock = string.Empty;
            }
            return;
        }

        if (Statistics.get_num_acquired(PlayerResourceType.CurrencySoftA) < CurrencySoftRequirement) {
            // Not enough soft cash to even attempt or entice pur- er joining the Gold Empire.
            if (update_description) {
                s_description_unlock = Localization.Format("DESCRIPTION_LOCKED_CURRENCY_SOFT", StringDefinitions.build_string(PlayerResourceType.CurrencySoftA, CurrencySoftRequirement, 0, 2, true));
            }
            return;
        }

        int unlock_franchise_type = ABVariables.GOLD_EMPIRE_UNLOCK_FRANCHISE.Value;
        // The AB value is cast straight to FranchiseType.
        BuildingFranchise unlock_franchise = BuildingManager.get_franchise((FranchiseType)unlock_franchise_type);

        if (unlock_franchise == null) {
            // Leave function,  can't check if we don't have a franchise.  Continue to check to next frame
            return;
        }

        // Unlocks after any purchase of that franchise, or once the highest unlocked kingdom lies
        // past the franchise's kingdom.
        if (Statistics.get_num_purchases(unlock_franchise.FranchiseType) > 0 || KingdomManager.get_max_kingdom_unlocked() > unlock_franchise.KingdomType) {
            // You won!  Even if they don't have this franchise unlocked yet they can earn it easily.  They have earned the unlock via pain :)
            SaveSystem.set_bool(SAVE_KEY_AVAILABLE, true);
            if (update_description) {
                s_description_unlock = string.Empty;
            }
            return;
        }

        if (update_description) {
            // The text shows the franchise's 1-based position within its lineage.
            s_description_unlock = Localization.Format(StringDefinitions.KEYS_DESCRIPTION_LOCKED_FRANCHISE[unlock_franchise.LineageType], unlock_franchise.Definition.IndexInLineage + 1);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }
}
