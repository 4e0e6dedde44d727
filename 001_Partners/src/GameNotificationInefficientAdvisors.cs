/// <summary>
/// Immediate notification, gated by an A/B flag, that fires when an active advisor slot is empty or
/// holds an advisor with no efficient perk and at least one unlocked, inactive advisor has one. An
/// advisor counts as efficient when it has an Income, Maturation, CurrencyPrestigePotency or
/// AdvisorPassiveBonus perk.
/// </summary>
public class GameNotificationInefficientAdvisors : GameNotificationImmediate
{
    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.InefficientAdvisors]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.InefficientAdvisors; }
    }

    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_INEFFICIENT_ADVISORS.Value)
            {
                return false;
            }
            if (!has_inefficient_advisors())
            {
                return false;
            }
            // Looks for an unlocked advisor that is not active and could replace a weak one;
            // without such an advisor there is nothing to suggest.
            for (int i = 0; i < AdvisorManager.Advisors.Count; i++)
            {
                AdvisorBase advisor_base = AdvisorManager.Advisors[i];
                if (!advisor_base.IsUnlocked)
                {
                    continue;
                }
                if (AdvisorManager.is_active(advisor_base))
                {
                    continue;
                }
                if (is_advisor_efficient(advisor_base))
                {
                    return true;
                }
            }
            return false;
        }
    }

    private bool has_inefficient_advisors()
    {
        // Checks three active slots per lineage, skipping lineage index 0; an empty slot counts as
        // inefficient because is_advisor_efficient returns false for null.
        for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
            for (int j = 0; j < 3; j++)
            {
                AdvisorBase advisor_base = AdvisorManager.get_active_advisor(lineage_type, j);
                if (!is_advisor_efficient(advisor_base))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool is_advisor_efficient(AdvisorBase advisor)
    {
        if (advisor == null)
        {
            return false;
        }
        // One qualifying perk is enough; no other perk type marks an advisor efficient.
        for (int j = 0; j < advisor.Perks.Length; j++)
        {
            AdvisorPerk perk = advisor.Perks[j];
            switch (perk.PerkType)
            {
                case PerkType.Income:
                case PerkType.Maturation:
                case PerkType.CurrencyPrestigePotency:
                case PerkType.AdvisorPassiveBonus:
                    return true;
            }
        }
        return false;
    }
}
