// Stand-in for the maker's shared library: LogLevel, the severity of a DebugManager log line.
public enum LogLevel
{
	INFO,
	WARNING,
	ERROR,
	EXCEPTION,
}
