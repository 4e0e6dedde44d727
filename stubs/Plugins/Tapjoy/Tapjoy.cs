// Stand-in for the Tapjoy SDK (offer wall): there is no Tapjoy service here, so it never connects and shows nothing.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected { get { return false; } }
	}
}
