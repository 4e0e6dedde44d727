// Stand-in for the maker's shared library: the Android permissions that need the player's consent.
namespace CoreTech
{
	public enum AndroidDangerousPermissions
	{
		ACCESS_COARSE_LOCATION,
		ACCESS_FINE_LOCATION,
	}
}
