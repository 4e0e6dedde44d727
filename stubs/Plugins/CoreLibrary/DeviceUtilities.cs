// Stand-in for the maker's shared library: DeviceUtilities, facts about the device. The ids come from
// the engine's device id (kept in the data folder); this is not an Android device, so no permission
// is withheld.
using System;
using CoreTech;
using CoreTech.NativeUtilities;
using UnityEngine;

public static class DeviceUtilities
{
	private static Action<string> s_on_advertiser_id_obtained;

	// A subscriber gets the advertiser id on the next frame.
	public static event Action<string> OnAdvertiserIDObtained
	{
		add
		{
			s_on_advertiser_id_obtained += value;
			SessionManager.run_later(() => { if (s_on_advertiser_id_obtained != null && Array.IndexOf(s_on_advertiser_id_obtained.GetInvocationList(), value) >= 0) value(AdvertiserID); });
		}
		remove { s_on_advertiser_id_obtained -= value; }
	}

	public static string system_info_device_unique_identifier { get { return SystemInfo.deviceUniqueIdentifier; } }

	public static string vendor_id { get { return SystemInfo.deviceUniqueIdentifier; } }

	// The device id written as a GUID.
	public static string AdvertiserID
	{
		get
		{
			Guid guid;
			string id = SystemInfo.deviceUniqueIdentifier;
			return Guid.TryParse(id, out guid) ? guid.ToString("D") : id;
		}
	}

	// The player has not opted in to ad tracking.
	public static bool IsAdTrackingEnabled { get { return false; } }

	// Unity's screen pixels start at the bottom left, the device's at the top left.
	public static Vector2 transform_unity_to_device_coordinates(Vector2 unity_position)
	{
		return new Vector2(unity_position.x, Screen.height - unity_position.y);
	}

	public static bool is_permission_granted(AndroidDangerousPermissions permission)
	{
		return true;
	}

	// Answers the request on the next frame: granted.
	public static void check_and_request_permission(AndroidDangerousPermissions permission)
	{
		SessionManager.run_later(() => NativeUtilitiesCallbackManager.raise(permission, is_permission_granted(permission)));
	}
}
