// Stand-in for the game's servers (the server relay and its dispatch connection, cloud save, cloud
// data): no server address the code names is called. Cloud save states are kept in a local folder,
// the setting GAME_CLOUD_DIR (default <Application.persistentDataPath>/../cloud), one file
// <folder>/<user id>/<save type>.txt holding the post time (Unix seconds) on its first line and the
// data on the second, so a posted save can be fetched and restored. Server calls that local data
// cannot answer get the server's error response.
using System;
using System.Collections.Generic;
using System.IO;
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
/// The connection server calls go through. Nothing answers the named address here, so every call is
/// answered on the next frame with the server's error form ("errorstr" and "code").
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
		Debug.Log("Dispatch: no server here for " + action);
		ServiceRunner.next_frame(() => on_response(new Dictionary<string, object>
		{
			{ "success", false },
			{ "errorstr", "Server unreachable" },
			{ "code", ERROR_CODE_SERVER },
		}));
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
