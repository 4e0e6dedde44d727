// Stand-in for the game's servers (the server relay and its dispatch connection, cloud save, cloud
// data, the tournament server): no server address the code names is called. Cloud save states are
// kept in a local folder, the setting GAME_CLOUD_DIR (default <Application.persistentDataPath>/../cloud),
// one file <folder>/<user id>/<save type>.txt holding the post time (Unix seconds) on its first line
// and the data on the second, so a posted save can be fetched and restored. The tournament actions
// are answered from a local folder too (TournamentServer below). Server calls that local data
// cannot answer get the server's error response.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

public class GCServerRelay
{
	public event Action<GCServerRelay> on_call_finished_event;

	public virtual void send()
	{
		invoke_on_call_finished_event();
	}

	protected virtual void process_server_response(Dictionary<string, object> server_response)
	{
		invoke_on_call_finished_event();
	}

	protected void invoke_on_call_finished_event()
	{
		if (on_call_finished_event != null) on_call_finished_event(this);
	}
}

/// <summary>
/// The connection server calls go through. Nothing answers the named address here: the tournament
/// actions get the answer of TournamentServer, every other call the server's error form ("errorstr"
/// and "code"), on the next frame.
/// </summary>
public class Dispatch
{
	public const int ERROR_CODE_SERVER = 1;
	private readonly Dictionary<string, object> m_controls = new Dictionary<string, object>();

	public string Url { get; private set; }

	public static Dispatch connect(string url, string key)
	{
		return new Dispatch { Url = url };
	}

	public void set_control(string name, object value)
	{
		m_controls[name] = value;
	}

	public void send(Dictionary<string, object> data, Action<Dictionary<string, object>> on_response)
	{
		object action = null;
		if (data != null) data.TryGetValue("action", out action);
		Dictionary<string, object> answer = TournamentServer.answer(action as string, data);
		if (answer == null)
		{
			Debug.Log("Dispatch: no server here for " + action);
			answer = new Dictionary<string, object>
			{
				{ "success", false },
				{ "errorstr", "Server unreachable" },
				{ "code", ERROR_CODE_SERVER },
			};
		}
		ServiceRunner.next_frame(() => on_response(answer));
	}
}

/// <summary>
/// Stand-in for the tournament server: it answers the actions "tournament/get_tournament_state",
/// "tournament/enroll", "tournament/post_income_per_second", "tournament/get_percentile" and
/// "tournament/get_leaderboard" from one file, <folder>/tournament.json, in the folder the setting
/// GAME_TOURNAMENT_DIR names (default <Application.persistentDataPath>/../tournament-server):
/// { "token": "t1", "date_preview": "2026-12-13 04:00:00", "date_active": ..., "date_scoring": ...,
///   "date_concluding": ..., "date_end": ...,
///   "contestants": [ { "user_id": "7", "display_name": "Ann L.", "tier_type": "Bronze", "sub_tier": "One",
///                      "income_per_second": 500 } ] }
/// The state is the one the dates give at the game's clock. Enrolling records the player among the
/// contestants, and the posted income is kept there; a percentile is the rank among the contestants of
/// the same league. Without the file, or for a player not enrolled, the answer is the error form.
/// </summary>
public static class TournamentServer
{
	public class TournamentFile
	{
		public string token;
		public string date_preview;
		public string date_active;
		public string date_scoring;
		public string date_concluding;
		public string date_end;
		public List<Contestant> contestants = new List<Contestant>();
	}
	public class Contestant { public string user_id; public string display_name; public string tier_type; public string sub_tier; public double income_per_second; }

	public static string Folder
	{
		get
		{
			string folder = Environment.GetEnvironmentVariable("GAME_TOURNAMENT_DIR");
			return string.IsNullOrEmpty(folder) ? Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "tournament-server")) : folder;
		}
	}

	private static string FilePath { get { return Path.Combine(Folder, "tournament.json"); } }

	/// <summary>
	/// The server's answer to a tournament action, or null where it has none.
	/// </summary>
	public static Dictionary<string, object> answer(string action, Dictionary<string, object> data)
	{
		if (action == null || !action.StartsWith("tournament/") || !File.Exists(FilePath))
		{
			return null;
		}
		TournamentFile file = JsonMapper.ToObject<TournamentFile>(File.ReadAllText(FilePath));
		file.contestants = file.contestants ?? new List<Contestant>();
		string user_id = read(data, "user_id");
		Contestant player = file.contestants.Find(contestant => contestant.user_id == user_id);
		switch (action)
		{
			case "tournament/get_tournament_state":
				return success("tournament", new Dictionary<string, object>
				{
					{ "token", file.token },
					{ "date_preview", file.date_preview },
					{ "date_active", file.date_active },
					{ "date_scoring", file.date_scoring },
					{ "date_concluding", file.date_concluding },
					{ "date_end", file.date_end },
					{ "state", state(file) },
				});
			case "tournament/enroll":
				if (player == null)
				{
					player = new Contestant { user_id = user_id };
					file.contestants.Add(player);
				}
				player.display_name = read(data, "display_name");
				player.tier_type = read(data, "tier_type");
				player.sub_tier = read(data, "sub_tier");
				write(file);
				return success("token", file.token);
			case "tournament/post_income_per_second":
			case "tournament/get_percentile":
				if (player == null) return null;
				player.income_per_second = double.Parse(read(data, "income_per_second"), CultureInfo.InvariantCulture);
				write(file);
				return success("results", new Dictionary<string, object> { { "percentile", percentile(file, player).ToString() } });
			case "tournament/get_leaderboard":
				if (player == null) return null;
				List<string> friend_ids = new List<string>(read(data, "friends").Split(','));
				List<Contestant> league = league_of(file, player);
				List<Percentile> brackets = league.ConvertAll(contestant => TournamentManager.calculate_percentile(league.IndexOf(contestant) / (float)league.Count));
				Percentile bracket = brackets[league.IndexOf(player)];
				int first = brackets.IndexOf(bracket);
				int last = brackets.LastIndexOf(bracket);
				Dictionary<string, object> global = new Dictionary<string, object>
				{
					{ "same", league.GetRange(first, last - first + 1).ConvertAll<object>(contestant => entry(file, contestant)) },
				};
				if (first > 0) global["above"] = entry(file, league[first - 1]);
				if (last < league.Count - 1) global["below"] = entry(file, league[last + 1]);
				return new Dictionary<string, object>
				{
					{ "success", true },
					{ "data", new Dictionary<string, object>
						{
							{ "friends", file.contestants.FindAll(contestant => friend_ids.Contains(contestant.user_id)).ConvertAll<object>(contestant => entry(file, contestant)) },
							{ "global", global },
						}
					},
				};
		}
		return null;
	}

	/// <summary>
	/// The tournament's state at the game's clock: Preview from date_preview, Active from date_active,
	/// Scoring from date_scoring, Concluding from date_concluding until date_end.
	/// </summary>
	private static string state(TournamentFile file)
	{
		DateTime now = Main.Date;
		if (now < date(file.date_preview) || now >= date(file.date_end)) return FeatureState.Invalid.ToString();
		if (now < date(file.date_active)) return FeatureState.Preview.ToString();
		if (now < date(file.date_scoring)) return FeatureState.Active.ToString();
		if (now < date(file.date_concluding)) return FeatureState.Scoring.ToString();
		return FeatureState.Concluding.ToString();
	}

	/// <summary>
	/// The contestants of the player's league (tier type and sub tier), highest income first.
	/// </summary>
	private static List<Contestant> league_of(TournamentFile file, Contestant player)
	{
		List<Contestant> league = file.contestants.FindAll(contestant => contestant.tier_type == player.tier_type && contestant.sub_tier == player.sub_tier);
		league.Sort((a, b) => b.income_per_second.CompareTo(a.income_per_second));
		return league;
	}

	/// <summary>
	/// The bracket of a contestant's rank in its league: the share of the league ranked above it.
	/// </summary>
	private static Percentile percentile(TournamentFile file, Contestant contestant)
	{
		List<Contestant> league = league_of(file, contestant);
		return TournamentManager.calculate_percentile(league.IndexOf(contestant) / (float)league.Count);
	}

	private static Dictionary<string, object> entry(TournamentFile file, Contestant contestant)
	{
		return new Dictionary<string, object>
		{
			{ "user_sub_id", contestant.user_id.Substring(Math.Max(0, contestant.user_id.Length - 4)) },
			{ "display_name", contestant.display_name },
			{ "income_per_second", contestant.income_per_second },
			{ "percentile", percentile(file, contestant).ToString() },
		};
	}

	private static Dictionary<string, object> success(string key, object value)
	{
		return new Dictionary<string, object> { { "success", true }, { "data", new Dictionary<string, object> { { key, value } } } };
	}

	private static string read(Dictionary<string, object> data, string key)
	{
		object value = null;
		return (data != null && data.TryGetValue(key, out value) && value != null) ? value.ToString() : string.Empty;
	}

	private static DateTime date(string text)
	{
		return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
	}

	private static void write(TournamentFile file)
	{
		JsonWriter writer = new JsonWriter { PrettyPrint = true };
		JsonMapper.ToJson(file, writer);
		File.WriteAllText(FilePath, writer.ToString());
	}
}

public static class GCCloudSaveManager
{
	public static event Action OnSaveStatePostSuccessEvent;
	public static event Action<string> OnSaveStatePostFailedEvent;
	public static event Action OnHeaderInfoLoadSuccessEvent;
	public static event Action<string> OnHeaderInfoLoadFailedEvent;
	public static event Action<string, int, string> OnSaveStateLoadSuccessEvent;
	public static event Action<string> OnSaveStateLoadFailedEvent;

	/// <summary>
	/// Save type to the ids that hold a state of it, as the last header load found them.
	/// </summary>
	private static Dictionary<string, List<string>> s_header = new Dictionary<string, List<string>>();

	public static string CloudFolder
	{
		get
		{
			string folder = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
			return string.IsNullOrEmpty(folder) ? Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "cloud")) : folder;
		}
	}

	public static void post_state(string id, string save_type, string data)
	{
		string error = null;
		try
		{
			Directory.CreateDirectory(user_folder(id));
			File.WriteAllText(state_path(id, save_type), DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "\n" + data);
		}
		catch (Exception exception)
		{
			error = exception.Message;
		}
		ServiceRunner.next_frame(() =>
		{
			if (error == null) { if (OnSaveStatePostSuccessEvent != null) OnSaveStatePostSuccessEvent(); }
			else if (OnSaveStatePostFailedEvent != null) OnSaveStatePostFailedEvent(error);
		});
	}

	public static void load_header(string primary_id, Dictionary<string, string> secondary_ids)
	{
		string error = null;
		Dictionary<string, List<string>> header = new Dictionary<string, List<string>>();
		try
		{
			foreach (string id in all_ids(primary_id, secondary_ids))
			{
				if (!Directory.Exists(user_folder(id))) continue;
				foreach (string file in Directory.GetFiles(user_folder(id), "*.txt"))
				{
					string save_type = Path.GetFileNameWithoutExtension(file);
					if (!header.ContainsKey(save_type)) header[save_type] = new List<string>();
					header[save_type].Add(id);
				}
			}
		}
		catch (Exception exception)
		{
			error = exception.Message;
		}
		ServiceRunner.next_frame(() =>
		{
			if (error == null)
			{
				s_header = header;
				if (OnHeaderInfoLoadSuccessEvent != null) OnHeaderInfoLoadSuccessEvent();
			}
			else if (OnHeaderInfoLoadFailedEvent != null) OnHeaderInfoLoadFailedEvent(error);
		});
	}

	public static List<string> get_available_save_states(string save_type)
	{
		List<string> ids = null;
		return s_header.TryGetValue(save_type, out ids) ? new List<string>(ids) : new List<string>();
	}

	public static void load_latest_save_state(string primary_id, Dictionary<string, string> secondary_ids, string save_type)
	{
		string error = "No save state of type " + save_type;
		int latest_epoch = -1;
		string latest_data = null;
		foreach (string id in all_ids(primary_id, secondary_ids))
		{
			try
			{
				if (!File.Exists(state_path(id, save_type))) continue;
				string[] lines = File.ReadAllText(state_path(id, save_type)).Split(new[] { '\n' }, 2);
				int epoch = int.Parse(lines[0].Trim());
				if (lines.Length == 2 && epoch > latest_epoch)
				{
					latest_epoch = epoch;
					latest_data = lines[1];
				}
			}
			catch (Exception exception)
			{
				error = exception.Message;
			}
		}
		ServiceRunner.next_frame(() =>
		{
			if (latest_data != null) { if (OnSaveStateLoadSuccessEvent != null) OnSaveStateLoadSuccessEvent(save_type, latest_epoch, latest_data); }
			else if (OnSaveStateLoadFailedEvent != null) OnSaveStateLoadFailedEvent(error);
		});
	}

	private static List<string> all_ids(string primary_id, Dictionary<string, string> secondary_ids)
	{
		List<string> ids = new List<string>();
		if (!string.IsNullOrEmpty(primary_id)) ids.Add(primary_id);
		if (secondary_ids != null) foreach (string id in secondary_ids.Values) if (!string.IsNullOrEmpty(id) && !ids.Contains(id)) ids.Add(id);
		return ids;
	}

	private static string user_folder(string id)
	{
		return Path.Combine(CloudFolder, string.Concat((id ?? string.Empty).Split(Path.GetInvalidFileNameChars())));
	}

	private static string state_path(string id, string save_type)
	{
		return Path.Combine(user_folder(id), string.Concat(save_type.Split(Path.GetInvalidFileNameChars())) + ".txt");
	}
}

/// <summary>
/// The device's cloud data channel. Nothing is posted through it here, so it is never busy.
/// </summary>
public static class GCCloudDataHandler
{
	public static string DeviceId { get; private set; }
	public static bool IsPostProcessBusy { get; private set; }

	public static void initialize(string device_id)
	{
		DeviceId = device_id;
	}
}
