/// <summary>
/// Represents a <see cref="TimedEffectBase">time-based</see> event for <see cref="LuckyEvent"/>s.
/// </summary>
public class LuckyEventTimedEffect : TimedEffectBase
{
    private LuckyEvent m_lucky_event;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="lucky_event">Associated <see cref="LuckyEvent"/>.</param>
    public LuckyEventTimedEffect(LuckyEvent lucky_event)
    {
        m_lucky_event = lucky_event;
        // The multiplier is read once here, so doubling the event afterwards does not change this
        // effect.
        Multiplier = m_lucky_event.Value;
        add_time(lucky_event.Duration);
    }

    /// <summary>
    /// The <see cref="LuckyEventType"/>.
    /// </summary>
    public LuckyEventType LuckyEventType
    {
        get { return m_lucky_event != null ? m_lucky_event.LuckyEventType : LuckyEventType.Invalid; }
    }

    /// <summary>
    /// The <see cref="LuckyEventSize"/>.
    /// </summary>
    public LuckyEventSize LuckyEventSize
    {
        get { return m_lucky_event != null ? m_lucky_event.LuckyEventSize : LuckyEventSize.Invalid; }
    }

    /// <summary>
    /// The <see cref="LineageType"/>.
    /// </summary>
    public LineageType LineageType
    {
        get { return m_lucky_event != null ? m_lucky_event.LineageType : LineageType.Invalid; }
    }
}
