// Stand-in for the maker's shared library: Log, leveled log lines (through DebugManager).
using System;

public static class Log
{
	public static void print_warning(string message) { DebugManager.log(LogLevel.WARNING, message); }
	public static void print_error(string message) { DebugManager.log(LogLevel.ERROR, message); }
	public static void print_exception(Exception exception) { DebugManager.log(LogLevel.EXCEPTION, exception != null ? exception.ToString() : "null exception"); }
}
