/*
 * Keeps the player's full game state in cloud save storage and decides when it may be replaced
 * automatically or restored. A header request, started by fetch_new_cloud_data or by login, leads
 * to loading the latest state of this save type. parse_data then decodes that state into four
 * typed dictionaries and copies summary figures (play time, acquired soft currency, level,
 * version, tournament id) into the CloudData properties. post uploads local bytes and records the
 * same figures from the local game, and IsAutoPostActive compares them with live values to allow
 * or block automatic posts. load restores either the parsed cloud data or the last posted bytes.
 */
using System;
using System.Collections.Generic;

public static class CloudSaveHandler
{
	/// <summary>
	/// The id recorded on each successful post is kept in SaveSystem under this key, so it persists
	/// between sessions.
	/// </summary>
	private const string SAVE_KEY_LAST_POSTED_FACEBOOK_ID = "CloudSaveHandler::LastPostedFacebookId";
	private const string SAVE_TYPE                        = "CloudSaveTycoon";
	
	public static event Action on_cloud_data_available_event  = null;
	public static event Action on_load_begin_event            = null;
	public static event Action on_load_complete_event         = null;
	
	public static DateTime CloudDataSaveDate    { get; private set; }
	public static double CloudDataSecondsInGame { get; private set; }
	public static double CloudDataCurrencySoftA { get; private set; }
	public static double CloudDataCurrencySoftB { get; private set; }
	public static double CloudDataCurrencySoftC { get; private set; }
	public static int CloudDataPlayerLevel      { get; private set; }
	public static string CloudDataTournamentID  { get; private set; }
	public static float CloudDataVersion        { get; private set; }
	
	/// <summary>
	/// Set true when the cloud has no state of this type or a state of this type loads. Set false
	/// when a header or state load fails, or when the cloud state comes from a newer app version.
	/// IsAutoPostActive returns false while it is false.
	/// </summary>
	public static bool IsAutoPostSafe      { get; private set; }
	public static bool IsHeaderUsable      { get; private set; }
	public static bool IsRequestingHeader  { get; private set; }
	
	/// <summary>
	/// Empty when there is no current user, which makes the post and fetch guards return early.
	/// </summary>
	public static string PrimaryId       { get { return ((GCFacebookManager.Instance.CurrentUser != null) ?
	                                                                    GCFacebookManager.Instance.CurrentUser.Id : string.Empty); } }

	public static Dictionary<string, string>SecondaryIds { get { return ((GCFacebookManager.Instance.CurrentUser == null) ?
	                                                                    (new Dictionary<string, string>(0)) : GCFacebookManager.Instance.CurrentUser.SecondaryIds); } }
	
	/// <summary>
	/// After clear_cloud_data the version is 0, so this holds for any non-negative app version
	/// until a cloud state is parsed.
	/// </summary>
	public static bool IsAppVersionCurrent { get { return (CloudDataVersion <= AppInfo.Instance.Version); } }
	
	public static string LastPostedCloudId
	{
		get
		{
			return SaveSystem.get_string(SAVE_KEY_LAST_POSTED_FACEBOOK_ID, string.Empty);
		}
		
		private set
		{
			SaveSystem.set_string(SAVE_KEY_LAST_POSTED_FACEBOOK_ID, value);
		}
	}
	
	private static string s_pending_id = string.Empty;
	
	/// <summary>
	/// True from the moment post hands a state to GCCloudSaveManager until its success or failure
	/// listener runs.
	/// </summary>
	public static bool PendingPost { get { return !string.IsNullOrEmpty(s_pending_id); } }
	public static bool HasCloudData { get { return (s_dictionary_int    != null) &&
	                                               (s_dictionary_float  != null) &&
	                                               (s_dictionary_double != null) &&
	                                               (s_dictionary_string != null); } }
	public static bool CanFetchData { get { return GCFacebookManager.Instance.IsInitialized && GCFacebookManager.Instance.IsLoggedIn && !string.IsNullOrEmpty(PrimaryId); } }
	
	/// <summary>
	/// Blocks automatic posts while one is pending, while IsAutoPostSafe is false, or when any
	/// recorded cloud figure exceeds the local one. For example, a cloud level of 12 against a
	/// local level of 10 returns false, so an automatic post cannot replace a cloud state showing
	/// more progress. post with force set skips this check.
	/// </summary>
	public static bool IsAutoPostActive { get { if (PendingPost || !IsAutoPostSafe)                               {     return false; }
	                                            if (CloudDataSecondsInGame > Main.SecondsInGame)                  {     return false; }
	                                            if (CloudDataCurrencySoftA > Statistics.get_num_acquired(PlayerResourceType.CurrencySoftA)) {     return false; }
	                                            if (CloudDataCurrencySoftB > Statistics.get_num_acquired(PlayerResourceType.CurrencySoftB)) {     return false; }
	                                            if (CloudDataCurrencySoftC > Statistics.get_num_acquired(PlayerResourceType.CurrencySoftC)) {     return false; }
	                                            if (CloudDataPlayerLevel > PlayerManager.Level)                   {     return false; }
	                                                                                                                                              return true;  } }
	
	private static Dictionary<string, int>     s_dictionary_int    = null;
	private static Dictionary<string, float>   s_dictionary_float  = null;
	private static Dictionary<string, double>  s_dictionary_double = null;
	private static Dictionary<string, string>  s_dictionary_string = null;
	
	/// <summary>
	/// Bytes of the most recent post that got past all checks. load uses them when no parsed cloud
	/// data is held, and they are cleared once applied.
	/// </summary>
	private static byte[] s_last_post_data = null;
	
	public static void clear_cloud_data()
	{
		s_dictionary_int     = null;
		s_dictionary_float   = null;
		s_dictionary_double  = null;
		s_dictionary_string  = null;
		
		CloudDataVersion     = 0.0f;
		CloudDataSaveDate    = Main.DEFAULT_DATE;
		CloudDataSecondsInGame = 0.0;
		CloudDataCurrencySoftA = 0.0;
		CloudDataCurrencySoftB = 0.0;
		CloudDataCurrencySoftC = 0.0;
		CloudDataPlayerLevel   = 0;
	}
	
	/// <summary>
	/// force bypasses IsAutoPostActive but not the version, login or null checks below.
	/// </summary>
	public static void post(byte[] serialized_bytes, bool force)
	{
		if (CloudPatchHandler.IsCustomerSupportTool)
		{
			return;
		}
		
		if (!IsAutoPostActive &&
		    !force            )
		{
			return;
		}
		
		// Cleared before the checks below, so a forced call that returns early still leaves
		// PendingPost false.
		reset_pending();
		
		if (serialized_bytes == null ||
		    !IsAppVersionCurrent    )
		{
			return;
		}
		else if (!GCFacebookManager.Instance.IsInitialized ||
		         !GCFacebookManager.Instance.IsLoggedIn    ||
		         string.IsNullOrEmpty(PrimaryId)         )
		{
			return;
		}
		
		string b64_string = Convert.ToBase64String(serialized_bytes);
		
		if (string.IsNullOrEmpty(b64_string))
		{
			return;
		}
		
		// Clearing parsed data makes a later load restore s_last_post_data instead. The CloudData
		// figures are then replaced with the local values being posted, which later
		// IsAutoPostActive checks compare against.
		clear_cloud_data();
		
		CloudDataVersion       = AppInfo.Instance.Version;
		CloudDataSaveDate      = Main.Date;
		CloudDataSecondsInGame = Main.SecondsInGame;
		CloudDataCurrencySoftA = Statistics.get_num_acquired(PlayerResourceType.CurrencySoftA);
		CloudDataCurrencySoftB = Statistics.get_num_acquired(PlayerResourceType.CurrencySoftB);
		CloudDataCurrencySoftC = Statistics.get_num_acquired(PlayerResourceType.CurrencySoftC);
		CloudDataPlayerLevel   = PlayerManager.Level;
		
		s_last_post_data = serialized_bytes;
		
		// Kept so the success listener can record it as LastPostedCloudId.
		s_pending_id = PrimaryId;
		
		GCCloudSaveManager.post_state(s_pending_id, SAVE_TYPE, b64_string);
	}
	
	public static void fetch_new_cloud_data()
	{
		if (!GCFacebookManager.Instance.IsInitialized ||
		    !GCFacebookManager.Instance.IsLoggedIn    ||
		    string.IsNullOrEmpty(PrimaryId))
		{
			return;
		}
		
		// The header events reach CloudPatchHandler as well, so only one of the two may have a
		// request in flight.
		if (IsRequestingHeader      ||
		    CloudPatchHandler.IsRequestingHeader)
		{
			return;
		}
		
		IsRequestingHeader = true;
		
		GCCloudSaveManager.load_header(PrimaryId, SecondaryIds);
	}
	
	public static void load()
	{
		// Does nothing while a post is pending, or when there is neither parsed cloud data nor
		// stored post bytes. When both exist, parsed cloud data takes priority over the stored
		// bytes.
		if (PendingPost ||
		    (!HasCloudData && s_last_post_data == null))
		{
			return;
		}
		
		if (on_load_begin_event != null)
		{
			on_load_begin_event();
		}
		
		// Runs before either restore path, whichever one is taken.
		SaveSystem.delete_all("TycoonSave");
		
		if (HasCloudData)
		{
			load_cloud_data();
		}
		else
		{
			load_last_post_data();
		}
		
		if (on_load_complete_event != null)
		{
			on_load_complete_event();
		}
	}
	
	/// <summary>
	/// Must run once before login or fetch, or their results are never handled. Calling it twice
	/// subscribes each listener twice.
	/// </summary>
	public static void setup()
	{
		GCCloudSaveManager.OnSaveStatePostSuccessEvent  += on_save_state_post_success_listener;
		GCCloudSaveManager.OnSaveStatePostFailedEvent   += on_save_state_post_failed_listener;
		GCCloudSaveManager.OnHeaderInfoLoadSuccessEvent += on_header_info_load_success_listener;
		GCCloudSaveManager.OnHeaderInfoLoadFailedEvent  += on_header_info_load_failed_listener;
		GCCloudSaveManager.OnSaveStateLoadSuccessEvent  += on_save_state_load_success_listener;
		GCCloudSaveManager.OnSaveStateLoadFailedEvent   += on_save_state_load_failed_listener;
		GCFacebookManager.on_login_complete_event       += on_login_complete_listener;
	}
	
	/// <summary>
	/// Only the three soft currencies have cloud figures; any other type yields 0.
	/// </summary>
	public static double get_cloud_currency_soft(PlayerResourceType player_resource_type)
	{
		switch (player_resource_type)
		{
		case PlayerResourceType.CurrencySoftA: return CloudDataCurrencySoftA;
		case PlayerResourceType.CurrencySoftB: return CloudDataCurrencySoftB;
		case PlayerResourceType.CurrencySoftC: return CloudDataCurrencySoftC;
		default:                               return 0.0;
		}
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
	}
	
	private static void load_last_post_data()
	{
		// The bytes are nulled right after use, so they are restored at most once.
		SaveSystem.load_game_state(s_last_post_data);
		
		s_last_post_data = null;
	}
	
	private static void reset_pending()
	{
		s_pending_id = string.Empty;
	}
	
	/// <summary>
	/// Returns true when the text decodes to at least one byte and extracts into the dictionaries.
	/// It must also include the play time double and come from an app version no newer than this
	/// one. If the player is enrolled in a tournament, its id must match. Missing currency, level,
	/// version or tournament keys fall back to 0 or an empty string.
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
		
		if (decoded_data.Length == 0)
		{
			return false;
		}
		
		bool extracted_successfully = SaveStateExporter.load_game_state_from_data(decoded_data, ref s_dictionary_int, ref s_dictionary_float, ref s_dictionary_double, ref s_dictionary_string);
		
		if (!extracted_successfully)
		{
			clear_cloud_data();
			return false;
		}
		
		double secs = 0.0;
		
		// Play time is the only key whose absence rejects the data.
		if (!s_dictionary_double.TryGetValue("Main::PlayTimeSeconds", out secs))
		{
			clear_cloud_data();
			return false;
		}
		
		string acquired_a = Statistics.SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[PlayerResourceType.CurrencySoftA];
		string acquired_b = Statistics.SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[PlayerResourceType.CurrencySoftB];
		string acquired_c = Statistics.SAVE_KEY_PLAYER_RESOURCE_ACQUIRED[PlayerResourceType.CurrencySoftC];
		
		string player_level   = "Player::Level";
		string tournament_key = "TournamentManager::ID";
		
		CloudDataCurrencySoftA = (s_dictionary_double.ContainsKey(acquired_a))    ?       s_dictionary_double[acquired_a]  : 0.0;
		CloudDataCurrencySoftB = (s_dictionary_double.ContainsKey(acquired_b))    ?       s_dictionary_double[acquired_b]  : 0.0;
		CloudDataCurrencySoftC = (s_dictionary_double.ContainsKey(acquired_c))    ?       s_dictionary_double[acquired_c]  : 0.0;
		CloudDataPlayerLevel   = (s_dictionary_int.ContainsKey(player_level))     ?         s_dictionary_int[player_level] : 0;
		CloudDataVersion       = (s_dictionary_float.ContainsKey("Main::Version")) ?      s_dictionary_float["Main::Version"] : 0.0f;
		CloudDataTournamentID  = (s_dictionary_string.ContainsKey(tournament_key))?       s_dictionary_string[tournament_key] : string.Empty;
		CloudDataSecondsInGame = secs;
		
		// A state from a newer app version also turns IsAutoPostSafe off. Automatic posts then
		// stop until a later header or state load sets it true again.
		if (CloudDataVersion > AppInfo.Instance.Version)
		{
			IsAutoPostSafe = false;
			return false;
		}
		
		// If we are in a tournament and the data is for
		// a different tournament, discard it.
		if (TournamentManager.IsEnrolled &&
		    CloudDataTournamentID != TournamentManager.TournamentID)
		{
			return false;
		}
		
		return true;
	}
	
	
	// Event listeners //
	private static void on_login_complete_listener()
	{
		// Starts the same header request as fetch_new_cloud_data when login completes, but without
		// its session checks.
		if (IsRequestingHeader      ||
		    CloudPatchHandler.IsRequestingHeader)
		{
			return;
		}
		
		IsRequestingHeader = true;
		
		GCCloudSaveManager.load_header(PrimaryId, SecondaryIds);
	}
	
	private static void on_save_state_post_success_listener()
	{
		// Records which user the state was posted for. s_pending_id is still set here and is
		// cleared right after.
		LastPostedCloudId = s_pending_id;
		
		reset_pending();
	}
	
	private static void on_save_state_post_failed_listener(string error)
	{
		reset_pending();
	}
	
	private static void on_header_info_load_success_listener()
	{
		if (!IsRequestingHeader)
		{
			return;
		}
		
		// True when at least one state of this save type exists.
		IsHeaderUsable = (GCCloudSaveManager.get_available_save_states(SAVE_TYPE).Count > 0);
		
		if (IsHeaderUsable)
		{
			GCCloudSaveManager.load_latest_save_state(PrimaryId, SecondaryIds, SAVE_TYPE);
		}
		else
		{	// The user has no previous data, so we should enable auto save.
			IsAutoPostSafe = true;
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
		// A failed header request leaves the cloud state unknown, so automatic posts stay off.
		IsAutoPostSafe     = false;
	}
	
	private static void on_save_state_load_success_listener(string type, int epoch_date, string data)
	{
		if (type != SAVE_TYPE)
		{
			return;
		}
		
		// Set before parsing, so data rejected for a missing key or a tournament mismatch still
		// allows automatic posts. Only the newer-version check in parse_data turns it back off.
		IsAutoPostSafe = true;
		
		if (!parse_data(data))
		{
			return;
		}
		
		DateTime epoch_converter = DateTimeUtilities.UNIX_EPOCH;
		
		// Set after parse_data, whose clear_cloud_data resets the date. For example, an epoch_date
		// of 86400 gives one day after DateTimeUtilities.UNIX_EPOCH.
		CloudDataSaveDate = epoch_converter.AddSeconds((double)epoch_date);
		
		if (on_cloud_data_available_event != null)
		{
			on_cloud_data_available_event();
		}
	}
	
	private static void on_save_state_load_failed_listener(string error)
	{
		// A failed state load leaves the cloud contents unknown, so automatic posts are turned
		// off.
		IsAutoPostSafe = false;
	}
}
