/*
 * Applies one-off patches sent through cloud save storage under their own save type, separate from
 * the regular cloud save. fetch_new_cloud_data requests headers, and the header listener asks for
 * the latest patch state if one exists. The load listener decodes it with parse_data into four
 * typed dictionaries plus a list of resource grants, then raises on_cloud_data_available_event. A
 * later call to load writes the dictionaries into SaveSystem, applies the grants and posts a
 * one-byte payload back. CloudSaveHandler subscribes to the same GCCloudSaveManager events, so
 * each handler reacts to headers only while its own IsRequestingHeader flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CloudPatchHandler
{
	/// <summary>
	/// Every patch must contain this string key. Its value becomes MessageToUser, and the key is
	/// removed before the strings are written to SaveSystem.
	/// </summary>
	public const string SAVE_KEY_MESSAGE_TO_USER = "CloudPatchHandler::MessageToUser";
	private const double DEFAULT_CURRENCY_PREMIUM = 5.0;
	private const string SAVE_TYPE = "CloudPatchTycoon";
	
	public static event Action on_cloud_data_available_event   = null;
	public static event Action on_load_begin_event             = null;
	public static event Action on_load_complete_event          = null;
	
	/// <summary>
	/// Null until clear_cloud_data first runs. parse_data recreates it empty and fills it with the
	/// resource grants found in the patch.
	/// </summary>
	public static List<PlayerResourceChangeData> PlayerResourceChangeData { get; private set; }
	public static string MessageToUser { get; private set; }
	public static bool IsRequestingHeader { get; private set; }
	/// <summary>
	/// Always false here. CloudSaveHandler.post checks it and skips posting when it is true.
	/// </summary>
	public static bool IsCustomerSupportTool { get { return false; } }
	
	private static Dictionary<string, int>     s_dictionary_int    = null;
	private static Dictionary<string, float>   s_dictionary_float  = null;
	private static Dictionary<string, double>  s_dictionary_double = null;
	private static Dictionary<string, string>  s_dictionary_string = null;
	
	private static string s_pending_id = string.Empty;
	
	/// <summary>
	/// clear_cloud_data nulls all four dictionaries, and every rejection path in parse_data ends
	/// with them null. This stays false unless a patch passed every check.
	/// </summary>
	public static bool HasCloudData { get { return (s_dictionary_int    != null) &&
	                                               (s_dictionary_float  != null) &&
	                                               (s_dictionary_double != null) &&
	                                               (s_dictionary_string != null); } }
	
	public static void clear_cloud_data()
	{
		// Capacity 4 is only the starting size; the list grows as parse_data adds grants.
		PlayerResourceChangeData = new List<PlayerResourceChangeData>(4);
		s_dictionary_int         = null;
		s_dictionary_float       = null;
		s_dictionary_double      = null;
		s_dictionary_string      = null;
	}
	
	public static void post(string user_id, byte[] serialized_bytes)
	{
		if (string.IsNullOrEmpty(user_id) ||
		    serialized_bytes == null     )
		{
			return;
		}
		
		// Cleared first; s_pending_id is set again only when a state is actually handed to
		// GCCloudSaveManager.
		reset_pending();
		
		string b64_string = Convert.ToBase64String(new byte[1]);
		
		if (string.IsNullOrEmpty(b64_string))
		{
			return;
		}
		
		// Drops any parsed patch, so HasCloudData is false and load does nothing until another
		// patch is fetched.
		clear_cloud_data();
		
		s_pending_id = user_id;
		
		GCCloudSaveManager.post_state(s_pending_id, SAVE_TYPE, b64_string);
	}
	
	public static void fetch_new_cloud_data()
	{
		if (!GCFacebookManager.Instance.IsInitialized ||
		    !GCFacebookManager.Instance.IsLoggedIn    ||
		    string.IsNullOrEmpty(CloudSaveHandler.PrimaryId))
		{
			return;
		}
		
		// Only one header request may be in flight across both handlers, because
		// GCCloudSaveManager's header events reach both of them.
		if (IsRequestingHeader ||
		    CloudSaveHandler.IsRequestingHeader)
		{
			return;
		}
		
		IsRequestingHeader = true;
		
		GCCloudSaveManager.load_header(CloudSaveHandler.PrimaryId, CloudSaveHandler.SecondaryIds);
	}
	
	public static void load()
	{
		if (!HasCloudData)
		{
			return;
		}
		
		if (on_load_begin_event != null)
		{
			on_load_begin_event();
		}
		
		load_cloud_data();
		
		if (on_load_complete_event != null)
		{
			on_load_complete_event();
		}
	}
	
	/// <summary>
	/// Must run once before fetch_new_cloud_data, or header and load results never reach this
	/// class. Calling it twice subscribes each listener twice.
	/// </summary>
	public static void setup()
	{
		GCCloudSaveManager.OnSaveStatePostSuccessEvent  += on_save_state_post_success_listener;
		GCCloudSaveManager.OnSaveStatePostFailedEvent   += on_save_state_post_failed_listener;
		GCCloudSaveManager.OnHeaderInfoLoadSuccessEvent += on_header_info_load_success_listener;
		GCCloudSaveManager.OnHeaderInfoLoadFailedEvent  += on_header_info_load_failed_listener;
		GCCloudSaveManager.OnSaveStateLoadSuccessEvent  += on_save_state_load_success_listener;
		GCCloudSaveManager.OnSaveStateLoadFailedEvent   += on_save_state_load_failed_listener;
	}
	
	
	private static void load_cloud_data()
	{
		foreach (KeyValuePair<string, int> kvp_int in s_dictionary_int)
		{
			SaveSystem.set_int(kvp_int.Key, kvp_int.Value);
		}
		
		foreach (KeyValuePair<string, float> kvp_float in s_dictionary_float)
		{
			SaveSystem.set_float(kvp_float.Key, kvp_float.Value);
		}
		
		foreach (KeyValuePair<string, double> kvp_double in s_dictionary_double)
		{
			SaveSystem.set_double(kvp_double.Key, kvp_double.Value);
		}
		
		foreach (KeyValuePair<string, string> kvp_string in s_dictionary_string)
		{
			SaveSystem.set_string(kvp_string.Key, kvp_string.Value);
		}
		
		// The grants are applied after the plain values are written, and they are tagged with the
		// CloudPatch source.
		PlayerResourceManager.add_amount(PlayerResourceChangeData, PlayerResourceSource.CloudPatch);
		// Posts a one-byte payload under the patch save type. parse_data rejects decoded data of
		// one byte or less, so a later fetch that reads this state finds no patch.
		post(CloudSaveHandler.PrimaryId, new byte[1]);
	}
	
	private static void reset_pending()
	{
		s_pending_id = string.Empty;
	}
	
	/// <summary>
	/// Returns true only when the Base64 text decodes to more than one byte, extracts into the four
	/// dictionaries, contains SAVE_KEY_MESSAGE_TO_USER and holds something besides that message.
	/// For example, a patch whose only entry is the message string gives counts 0, 0, 0 and 1 and
	/// is rejected.
	/// </summary>
	private static bool parse_data(string data)
	{
		clear_cloud_data();
		
		byte[] decoded_data = null;
		
		try
		{
			decoded_data = Convert.FromBase64String(data);
		}
		catch (Exception)
		{
			return false;
		}
		
		if (decoded_data == null)
		{
			return false;
		}
		
		if (decoded_data.Length <= 1)
		{
			return false;
		}
		
		bool extracted_successfully = SaveStateExporter.load_game_state_from_data(decoded_data, ref s_dictionary_int, ref s_dictionary_float, ref s_dictionary_double, ref s_dictionary_string);
		
		if (!extracted_successfully)
		{
			clear_cloud_data();
			
			return false;
		}
		else if (!s_dictionary_string.ContainsKey(SAVE_KEY_MESSAGE_TO_USER))
		{
			clear_cloud_data();
			
			return false;
		}
		else if (s_dictionary_int.Count    == 0 &&
		         s_dictionary_float.Count  == 0 &&
		         s_dictionary_double.Count == 0 &&
		         s_dictionary_string.Count <= 1)
		{
			clear_cloud_data();
			
			return false;
		}
		
		// Doubles whose key names a player resource type become grants instead of plain saved
		// values.
		foreach (KeyValuePair<string, double> kvp in s_dictionary_double)
		{
			PlayerResourceType type = PlayerResourceManager.get_player_resource_type(kvp.Key);
			
			if (type != PlayerResourceType.Invalid)
			{
				PlayerResourceChangeData.Add(new PlayerResourceChangeData(type, kvp.Value));
			}
		}
		
		// Removal runs in a second loop, after enumeration of s_dictionary_double has finished,
		// using EnumCache's name for each granted type. This keeps load_cloud_data from also
		// writing these grants as saved doubles.
		for (int i = 0; i < PlayerResourceChangeData.Count; ++i)
		{
			s_dictionary_double.Remove(EnumCache.PLAYER_RESOURCE_TYPE[PlayerResourceChangeData[i].PlayerResourceType]);
		}
		
		// A valid patch with no resource doubles still grants DEFAULT_CURRENCY_PREMIUM, 5 units of
		// CurrencyPremium.
		if (PlayerResourceChangeData.Count == 0)
		{
			PlayerResourceChangeData.Add(new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, DEFAULT_CURRENCY_PREMIUM));
		}
		
		MessageToUser = s_dictionary_string[SAVE_KEY_MESSAGE_TO_USER];
		
		// Removed so load_cloud_data does not write the message into SaveSystem.
		s_dictionary_string.Remove(SAVE_KEY_MESSAGE_TO_USER);
		
		return true;
	}
	
	
	// Event listeners //
	private static void on_save_state_post_success_listener()
	{
		reset_pending();
	}
	
	private static void on_save_state_post_failed_listener(string error)
	{
		reset_pending();
	}
	
	private static void on_header_info_load_success_listener()
	{
		// Ignored unless fetch_new_cloud_data started the request. The flag is cleared whether or
		// not a patch state exists.
		if (!IsRequestingHeader)
		{
			return;
		}
		
		if (GCCloudSaveManager.get_available_save_states(SAVE_TYPE).Count > 0)
		{
			GCCloudSaveManager.load_latest_save_state(CloudSaveHandler.PrimaryId, CloudSaveHandler.SecondaryIds, SAVE_TYPE);
		}
		
		IsRequestingHeader = false;
	}
	
	private static void on_header_info_load_failed_listener(string error)
	{
		if (!IsRequestingHeader)
		{
			return;
		}
		
		IsRequestingHeader = false;
	}
	
	private static void on_save_state_load_success_listener(string type, int epoch_date, string data)
	{
		// The load event is shared with CloudSaveHandler, so only states of this handler's save
		// type are parsed here.
		if (type != SAVE_TYPE)
		{
			return;
		}
		
		if (!parse_data(data))
		{
			return;
		}
		
		if (on_cloud_data_available_event != null)
		{
			on_cloud_data_available_event();
		}
	}
	
	private static void on_save_state_load_failed_listener(string error)
	{
		
	}
}
