// Stand-in for the maker's shared library: DateTimeUtilities, date constants.
using System;

public static class DateTimeUtilities
{
	public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}
