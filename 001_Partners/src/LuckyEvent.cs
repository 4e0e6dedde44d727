/// <summary>
/// Represents a short buff that is subject to time or can be instantly applied.
/// </summary>
public class LuckyEvent
{
    private PlayerResourceChangeData m_player_resource_data;
    private LuckyEventDefinition m_definition;
    private bool m_is_claimed = false;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="definition">The <see cref="LuckyEventDefinition"/>.</param>
    /// <param name="lineage_type">The <see cref="LineageType"/>.</param>
    /// <param name="doubling_type">The <see cref="LuckyEventDoubling"/>.</param>
    public LuckyEvent(LuckyEventDefinition definition, LineageType lineage_type, LuckyEventDoubling doubling_type)
    {
        // A null definition leaves the event with no reward data, so claim returns null and the
        // type reads as Invalid.
        if (definition == null)
            return;

        m_definition = definition;
        LineageType = lineage_type;
        DoublingType = doubling_type;

        PlayerResourceType resource_type = PlayerResourceType.Invalid;

        switch (LuckyEventType)
        {
            case LuckyEventType.CurrencySoft:
                // Soft currency follows the lineage active now, not the lineage this event was
                // created with.
                resource_type = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
                break;

            case LuckyEventType.CurrencyPremium:
                resource_type = PlayerResourceType.CurrencyPremium;
                break;

            case LuckyEventType.TokenGachaBronze:
                resource_type = PlayerResourceType.TokenGachaBronze;
                break;

            case LuckyEventType.TokenGachaSilver:
                resource_type = PlayerResourceType.TokenGachaSilver;
                break;

            case LuckyEventType.TokenGachaGold:
                resource_type = PlayerResourceType.TokenGachaGold;
                break;

            case LuckyEventType.TokenPrestige:
                resource_type = PlayerResourceType.TokenPrestige;
                break;

            case LuckyEventType.TokenProfitBoost:
                resource_type = PlayerResourceType.TokenProfitBoost;
                break;
        }

        if (resource_type == PlayerResourceType.Invalid)
            return;

        // The reward amount is fixed here; it only changes through refresh or set_doubled.
        m_player_resource_data = new PlayerResourceChangeData(resource_type, Value);
    }

    /// <summary>
    /// The <see cref="LineageType"/>.
    /// </summary>
    public LineageType LineageType { get; private set; }

    /// <summary>
    /// A flag indicating whether this event is doubled based on the <see cref="DoublingType"/>.
    /// </summary>
    public bool IsDoubled { get; private set; }

    /// <summary>
    /// The <see cref="LuckyEventDoubling"/> type.
    /// </summary>
    public LuckyEventDoubling DoublingType { get; set; }

    /// <summary>
    /// Flag indicating the user watched a video to get this.
    /// </summary>
    public bool IsIncentivized { get; set; }

    /// <summary>
    /// The building this event was found on.
    /// </summary>
    public BuildingFranchise Franchise { get; set; }

    /// <summary>
    /// The <see cref="LuckyEventType"/>.
    /// </summary>
    public LuckyEventType LuckyEventType
    {
        get { return m_definition != null ? m_definition.LuckyEventType : LuckyEventType.Invalid; }
    }

    /// <summary>
    /// The <see cref="LuckyEventSize"/>.
    /// </summary>
    public LuckyEventSize LuckyEventSize
    {
        get { return m_definition != null ? m_definition.LuckyEventSize : LuckyEventSize.Invalid; }
    }

    /// <summary>
    /// A flag indicating whether the <see cref="claim()"/> method must be called in order to trigger the effect.
    /// </summary>
    public bool IsInstant
    {
        get { return m_definition != null ? m_definition.IsInstant : false; }
    }

    /// <summary>
    /// The amount of time, in seconds, this <see cref="LuckyEvent"/> should run.
    /// </summary>
    public double Duration
    {
        get { return m_definition != null ? m_definition.Duration : 0.0d; }
    }

    /// <summary>
    /// The value of the event.
    /// </summary>
    public double Value
    {
        // Doubling multiplies by 2 before the lineage bonus, e.g. value 100, doubled, bonus 1.5
        // gives 300. This throws if the definition is null.
        get { return m_definition.Value * (IsDoubled ? 2 : 1) * LuckyEventManager.get_bonus_coefficient(KingdomManager.ActiveLineage); }
    }

    /// <summary>
    /// Claims the instant reward.
    /// </summary>
    public PlayerResourceChangeData claim()
    {
        if (!IsInstant)
            return null;

        // A claim succeeds at most once; later calls return null without granting anything.
        if (m_is_claimed)
            return null;

        if (m_player_resource_data == null || m_player_resource_data.PlayerResourceType == PlayerResourceType.Invalid)
            return null;

        // The claimed flag is set before the resource is added so a re-entrant claim cannot grant
        // twice.
        m_is_claimed = true;
        PlayerResourceManager.add_amount(m_player_resource_data, PlayerResourceSource.LuckyEvent);

        return m_player_resource_data;
    }

    /// <summary>
    /// Reflects acceptance or decline of video request.
    /// </summary>
    /// <param name="accepted">Whether the video request was accepted.</param>
    public void apply_video(bool accepted)
    {
        if (m_definition == null)
            return;

        if (accepted)
            m_definition.update_weight();
        else
            m_definition.increment_declines();
    }

    /// <summary>
    /// Refreshes the value.
    /// </summary>
    public void refresh()
    {
        if (m_player_resource_data != null)
            m_player_resource_data.set(m_player_resource_data.PlayerResourceType, Value);
    }

    /// <summary>
    /// Sets the state of the <see cref="IsDoubled"/> flag.
    /// </summary>
    /// <param name="is_doubled">The new state of the flag.</param>
    public void set_doubled(bool is_doubled)
    {
        IsDoubled = is_doubled;
        refresh();
    }
}
