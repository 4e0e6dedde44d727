/*
 * Sends tournament actions to a game server through one shared Dispatch connection. Each reply is
 * parsed into an error code, a message and a data dictionary that finished-call listeners read. A
 * call maps its action type to a path, adds device identifiers, raises a send event, then hands
 * the data to the dispatch. The reply raises a receive event before it is classified. DictHelper
 * adds typed lookups for reading reply dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class RESTfulServerCall : GCServerRelay
{
	/// <summary>
	/// Numeric values match the code entry of error replies; UnknownError marks a reply that
	/// reports failure without a code.
	/// </summary>
	public enum ErrorCode
	{
		None = 0,
		ServerError = 1,
		MISSING_NONCE = 2,
		MISSING_KEY = 3,
		MISSING_APP_ID = 4,
		INVALID_JSON = 5,
		INVALID_KEY = 6,
		INVALID_NONCE = 7,
		INVALID_APP_ID = 8,
		MISSING_DEVICE_ID = 9,
		DB_ERROR = 10,
		MISSING_DATA = 11,
		INVALID_DATA = 12,
		NOT_ALLOWED = 13,
		USER_EXISTS = 14,
		USER_NOT_EXISTS = 15,
		TOKEN_EXPIRED = 16,
		TOKEN_INVALID = 17,
		ID_ALREADY_ASSOCIATED = 18,
		USER_DATA_EXISTS = 19,
		USER_DATA_NOT_EXISTS = 20,

		UnknownError = 100,
	}

	/// <summary>
	/// Static observers for every call's outgoing request data and raw reply; the receive event
	/// fires even when the reply is an error.
	/// </summary>
	public static event Action<RESTfulActionType, Dictionary<string, object>> on_restful_server_call_receive_event = null;
	public static event Action<RESTfulActionType, Dictionary<string, object>> on_restful_server_call_send_event = null;
	private const string URL_DEVELOPMENT = "gcs://tournaments-dev.example/tournaments.php";
	private const string URL_RELEASE = "gcs://tournaments.example/tournaments.php";
	private const string KEY_ACTION = "action";
	private const string KEY_ADVERTISER_ID = "advertiser_id";
	private const string KEY_SESSION_TOKEN = "session_token";
	private const string KEY_VENDOR_ID = "vendor_id";
	/// <summary>
	/// Maps each action type to the path written under the action key; send throws
	/// KeyNotFoundException for any type not listed here.
	/// </summary>
	private static readonly Dictionary<RESTfulActionType, string> ACTIONS = new Dictionary<RESTfulActionType, string>
	{
		{ RESTfulActionType.TournamentDebugCalculate, "debug/tournament/calculate_tournament" },
		{ RESTfulActionType.TournamentDebugCreate, "debug/tournament/create_tournament" },
		{ RESTfulActionType.TournamentDebugEnd, "debug/tournament/end_tournament" },
		{ RESTfulActionType.TournamentDebugReset, "debug/tournament/reset_tournament" },
		{ RESTfulActionType.TournamentEnroll, "tournament/enroll" },
		{ RESTfulActionType.TournamentGetLeaderboard, "tournament/get_leaderboard" },
		{ RESTfulActionType.TournamentGetPercentile, "tournament/get_percentile" },
		{ RESTfulActionType.TournamentGetState, "tournament/get_tournament_state" },
		{ RESTfulActionType.TournamentPostIncome, "tournament/post_income_per_second" },
	};
	private static List<ErrorCode> ERROR_WHITELIST = new List<ErrorCode>();
	/// <summary>
	/// Shared by all calls and created lazily on the first send; it stays null after a failed
	/// connect, so the next send tries again.
	/// </summary>
	private static Dispatch s_dispatch = null;
	public RESTfulActionType ActionType { get; private set; }
	public Dictionary<string, object> Data { get; private set; }
	public Dictionary<string, object> ResponseData { get; private set; }
	public ErrorCode ResponseErrorCode { get; private set; }
	public string ResponseErrorMessage { get; private set; }
	public string SessionToken { get; set; }
	
	public RESTfulServerCall(RESTfulActionType action, Dictionary<string, object> additional_data = null)
	{
		ActionType = action;
		Data = additional_data;
	}
	
	public static void send(RESTfulActionType action, Dictionary<string, object> additional_data = null) { send(action, additional_data, null); }
	public static void send(RESTfulActionType action, Action<GCServerRelay> callback) { send(action, null, callback); }
	/// <summary>
	/// The callback is attached to the finished event before sending, so it runs even when no
	/// connection could be made.
	/// </summary>
	public static void send(RESTfulActionType action, Dictionary<string, object> additional_data, Action<GCServerRelay> callback)
	{
		RESTfulServerCall server_call = new RESTfulServerCall(action, additional_data);
		if (callback != null)
		{
			server_call.on_call_finished_event += callback;
		}
		server_call.send();
	}
	
	/// <summary>
	/// Null calls fail. A whitelisted error code passes only when no keys are required, and any
	/// other error code fails. Otherwise every required key must be in ResponseData, which is null
	/// when the data entry was not a dictionary.
	/// </summary>
	public static bool validate_response(RESTfulServerCall server_call, params string[] required_keys)
	{
		if (server_call == null)
		{
			return false;
		}
		
		// We need to whitelist certain error codes so we can handle them on a case-by-case basis
		if (ERROR_WHITELIST.Contains(server_call.ResponseErrorCode))
		{
			return ((required_keys == null) || (required_keys.Length == 0));
		}
		
		if (server_call.ResponseErrorCode != ErrorCode.None)
		{
			return false;
		}
		return server_call.ResponseData.contains_all_keys(required_keys);
	}
	
	
	public static void connect_dispatch()
	{
		string url = RESTfulServerCall.get_url();
		if (string.IsNullOrEmpty(url))
		{
			return;
		}
		try
		{
			// Any connection exception is swallowed, which leaves s_dispatch null so that send
			// finishes the call without a reply.
			s_dispatch = Dispatch.connect(url, "");
		}
		catch (Exception)
		{
			
		}
	}
	
	public static string get_url()
	{
		if (DebugManager.IsDebugBuild)
		{
			return URL_DEVELOPMENT;
		}
		return URL_RELEASE;
	}
	
	public override void send()
	{
		if (s_dispatch == null)
		{
			connect_dispatch();
		}
		// Without a connection the call finishes at once; a new call then still has
		// ResponseErrorCode None and null ResponseData, which validate_response rejects.
		if (s_dispatch == null)
		{
			invoke_on_call_finished_event();
			return;
		}
		
		this.ResponseErrorCode = ErrorCode.None;
		this.ResponseErrorMessage = "";
		this.ResponseData = null;
		
		// A caller-supplied dictionary is filled in place, so the action and device keys are
		// present in it after the call.
		this.Data = this.Data ?? new Dictionary<string, object>();
		this.Data[ KEY_ACTION ] = ACTIONS[ ActionType ];
		this.Data[ KEY_ADVERTISER_ID ] = DeviceUtilities.AdvertiserID;
		this.Data[ KEY_VENDOR_ID ] = DeviceUtilities.vendor_id;
		
		if (on_restful_server_call_send_event != null)
		{
			on_restful_server_call_send_event(ActionType, Data);
		}
		
		set_dispatch_controls(s_dispatch);
		s_dispatch.send(this.Data, process_server_response);
	}
	
	/// <summary>
	/// An error reply wins over the success flag. Otherwise a success value of false gives
	/// UnknownError, and a success value of true stores the data entry.
	/// </summary>
	protected override void process_server_response(Dictionary<string, object> server_response)
	{
		if (on_restful_server_call_receive_event != null)
		{
			on_restful_server_call_receive_event(ActionType, server_response);
		}
		// An errorstr entry marks an error reply. Its code entry must be a boxed int, so a code of
		// 16 becomes TOKEN_EXPIRED, and ResponseData stays null.
		if (server_response.ContainsKey("errorstr"))
		{
			// Handle Error
			this.ResponseErrorCode = (ErrorCode)(int)(server_response["code"]);
			this.ResponseErrorMessage = server_response["errorstr"] as string;
			invoke_on_call_finished_event();
			return;
		}
		
		// Super-duper-safety: Something went wrong, we did not get an error code, there was no data
		if ((bool)server_response["success"] == false)
		{
			this.ResponseErrorCode = ErrorCode.UnknownError;
			this.ResponseErrorMessage = "Unknown Error";
			
			invoke_on_call_finished_event();
			return;
		}
		
		this.ResponseErrorCode = ErrorCode.None;
		// A data entry that is not a string-keyed object dictionary yields null here.
		this.ResponseData = server_response["data"] as Dictionary<string, object>;
		invoke_on_call_finished_event();
	}
	
	private void set_dispatch_controls(Dispatch dispatch)
	{
		dispatch.set_control("GCServerCallSystemVersion", 2);
	}
	
}

/// <summary>
/// Extension methods for reading typed values from non-generic dictionaries. Each try_get method
/// first sets its out value to a default, and returns false for a null dictionary, a missing key or
/// a failed conversion.
/// </summary>
public static class DictHelper
{
	/// <summary>
	/// An empty or null key list passes for any non-null dictionary, but a null dictionary always
	/// fails.
	/// </summary>
	public static bool contains_all_keys(this System.Collections.IDictionary dict, params string[] keys)
	{
		if (dict == null)
		{
			return false;
		}
		if ((keys == null) || (keys.Length == 0))
		{
			return true;
		}
		for (int i = 0; i < keys.Length; i++)
		{
			if (!dict.Contains(keys[i]))
			{
				return false;
			}
		}
		return true;
	}
	
	public static bool try_get_bool(this System.Collections.IDictionary dict, string key, out bool value, bool show_errors = false)
	{
		value = false;
		if (dict == null)
		{
			return false;
		}
		if (!dict.Contains(key))
		{
			return false;
		}
		try
		{
			// Convert.ToBoolean accepts bools, numbers (nonzero is true) and the strings true or
			// false in any case; anything else returns false with value false.
			value = System.Convert.ToBoolean(dict[key]);
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Reads the entry as an int and accepts it only if the enum defines that number; with 99
	/// undefined, value keeps default_value.
	/// </summary>
	public static bool try_get_enum<T>(this System.Collections.IDictionary dict, string key, out T value, T default_value, bool show_errors = false) where T : struct, System.IConvertible
	{
		value = default_value;
		
		if (dict == null)
		{
			return false;
		}
		System.Type typ = typeof(T);
		if (!typ.IsEnum)
		{
			return false;
		}
		int result;
		if (!try_get_int(dict, key, out result, show_errors))
		{
			return false;
		}
		
		if (System.Enum.IsDefined(typ, (object)result))
		{
			value = (T)(object)result;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Reads the entry as a string and maps it through lookup. A non-string entry or unknown text
	/// returns false with value at default(T).
	/// </summary>
	public static bool try_get_enum<T>(this System.Collections.IDictionary dict, string key, Dictionary<string, T> lookup, out T value, bool show_errors = false) where T : struct, System.IConvertible
	{
		value = default(T);
		
		if (dict == null)
		{
			return false;
		}
		System.Type typ = typeof(T);
		if (!typ.IsEnum)
		{
			return false;
		}
		if (lookup == null)
		{
			return false;
		}
		string result;
		if (!try_get_object(dict, key, out result, show_errors))
		{
			return false;
		}
		
		if (!lookup.TryGetValue(result, out value))
		{
			return false;
		}
		return true;
	}
	
	public static bool try_get_int(this System.Collections.IDictionary dict, string key, out int value, bool show_errors = false)
	{
		value = 0;
		if (dict == null)
		{
			return false;
		}
		if (!dict.Contains(key))
		{
			return false;
		}
		try
		{
			// Convert.ToInt32 rounds fractions to the nearest even integer, so 2.5 gives 2 and 3.5
			// gives 4; overflow or unparsable text returns false with value 0.
			value = System.Convert.ToInt32(dict[key]);
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	
	public static bool try_get_double(this System.Collections.IDictionary dict, string key, out double value, bool show_errors = false)
	{
		value = 0;
		if (dict == null)
		{
			return false;
		}
		if (!dict.Contains(key))
		{
			return false;
		}
		try
		{
			value = System.Convert.ToDouble(dict[key]);
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	
	public static bool try_get_string(this System.Collections.IDictionary dict, string key, out string value, bool show_errors = false)
	{
		value = "";
		if (dict == null)
		{
			return false;
		}
		if (!dict.Contains(key))
		{
			return false;
		}
		try
		{
			// A null entry converts to an empty string and still returns true; surrounding
			// whitespace is trimmed from the result.
			value = System.Convert.ToString(dict[key]);
			value = value.Trim();
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	
	public static bool try_get_object<T>(this System.Collections.IDictionary dict, string key, out T value, bool show_errors = false) where T : class 
	{
		value = null;
		if (dict == null)
		{
			return false;
		}
		if (!dict.Contains(key))
		{
			return false;
		}
		value = dict[key] as T;
		if (value == null)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Swaps keys and values. Values must be unique and non-null, because Add throws on duplicate
	/// or null keys.
	/// </summary>
	public static Dictionary<T2, T1>transpose<T1, T2>(this Dictionary<T1, T2> dict)
	{
		if (dict == null)
		{
			return null;
		}
		Dictionary<T2, T1> result = new Dictionary<T2, T1>(dict.Count);
		foreach (KeyValuePair<T1, T2> key_pair in dict)
		{
			result.Add(key_pair.Value, key_pair.Key);
		}
		return result;
	}
}
