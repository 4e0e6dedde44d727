// Stand-in for the maker's shared library: MetricEventBase, the common keys of metric events.
public abstract class MetricEventBase
{
	public const string DATA_KEY_EARNED = "Earned";
	public const string DATA_KEY_SPENT = "Spent";
	public const string DATA_KEY_SOURCE = "Source";
}
