// Stand-in for the maker's shared library: NetworkStateManager, the connectivity watch. The stand-in
// services all live on this machine, so it reads connected while the engine reports any network.
using System;
using UnityEngine;

public static class NetworkStateManager
{
	private static bool s_is_stopped;

	// Raised when connectivity changes; it never changes here.
	public static event Action<bool> OnConnectedEvent;

	public static bool isConnected
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	// Ends the watch (on quit); the state keeps its last reading.
	public static void stop()
	{
		s_is_stopped = true;
	}
}
