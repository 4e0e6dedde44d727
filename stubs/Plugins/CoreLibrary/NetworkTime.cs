// Stand-in for the maker's shared library: NetworkTime, the trusted date. With no time server here the
// device clock is the network date.
using System;

public static class NetworkTime
{
	public static bool IsInitialized { get; private set; }
	public static DateTime NetworkDate { get; private set; }

	public static void initialize()
	{
		IsInitialized = true;
	}

	public static void update_network_date()
	{
		NetworkDate = DateTime.UtcNow;
	}
}
