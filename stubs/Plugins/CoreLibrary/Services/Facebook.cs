// Stand-in for the social sign-in service (Facebook): login makes a local player named by the
// setting GAME_PLAYER_NAME (default "Player"); friends and received requests/gifts are read from
// <Application.persistentDataPath>/social.json (absent = none), and requests or invites sent are
// appended to its "sent" list. File format:
// { "friends": [ { "id": "1", "name": "Ann Lee", "last_played": "2026-12-01T00:00:00Z" } ],
//   "requests": [ { "id": "r1", "from": "1", "type": "CrateKey", "message": "" } ],
//   "sent": [ { "to": "1", "type": "CrateKey", "message": "..." } ] }
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class GCFacebookFriend
{
	public string Id { get; private set; }
	public string FullName { get; private set; }
	public string FirstName { get; private set; }
	public string LastName { get; private set; }
	public DateTime LastPlayedTime { get; set; }
	public Dictionary<string, string> SecondaryIds { get; private set; }
	public List<string> TotalAppRequestsAccepted { get; private set; }
	public List<string> RecentAppRequestsAccepted { get; private set; }
	public List<string> RecentAppRequestsSent { get; private set; }
	/// <summary>
	/// Profile pictures are not available here: they never load and the default portrait shows.
	/// </summary>
	public bool PictureLoaded { get { return Picture != null; } }
	public Texture Picture { get; private set; }

	public GCFacebookFriend(string id, string full_name)
	{
		Id = id;
		FullName = full_name ?? string.Empty;
		int space = FullName.IndexOf(' ');
		FirstName = (space < 0) ? FullName : FullName.Substring(0, space);
		LastName = (space < 0) ? string.Empty : FullName.Substring(space + 1);
		LastPlayedTime = DateTime.MinValue;
		SecondaryIds = new Dictionary<string, string>();
		TotalAppRequestsAccepted = new List<string>();
		RecentAppRequestsAccepted = new List<string>();
		RecentAppRequestsSent = new List<string>();
	}
}

public class GCFacebookRequest
{
	public string Id { get; private set; }
	public GCFacebookFriend Friend { get; private set; }
	public string RequestType { get; private set; }
	public string Message { get; private set; }

	public GCFacebookRequest(string id, GCFacebookFriend friend, string request_type, string message)
	{
		Id = id;
		Friend = friend;
		RequestType = request_type;
		Message = message;
	}
}

public class GCFacebookManager
{
	#region Social file
	public class SocialFile
	{
		public List<FriendEntry> friends = new List<FriendEntry>();
		public List<RequestEntry> requests = new List<RequestEntry>();
		public List<SentEntry> sent = new List<SentEntry>();
	}
	public class FriendEntry { public string id; public string name; public string last_played; }
	public class RequestEntry { public string id; public string from; public string type; public string message; }
	public class SentEntry { public string to; public string type; public string message; }
	#endregion

	private const string PREFS_KEY_LOGGED_IN = "GCFacebookManager::LoggedIn";
	private static GCFacebookManager s_instance = null;

	public static event Action on_login_attempt_event;
	public static event Action on_login_complete_event;
	public static event Action<string> on_login_failed_event;
	public static event Action on_logout_complete_event;
	public static event Action on_friends_loaded_event;
	public static event Action<List<GCFacebookRequest>> on_requests_loaded_event;
	public static event Action<List<string>, string> on_app_request_completed_event;
	public static event Action<List<string>, string> on_app_invite_completed_event;

	public static GCFacebookManager Instance { get { return s_instance ?? (s_instance = new GCFacebookManager()); } }

	public static string PlayerName { get { string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME"); return string.IsNullOrEmpty(name) ? "Player" : name; } }
	public static string SocialFilePath { get { return Path.Combine(Application.persistentDataPath, "social.json"); } }

	public bool IsInitialized { get; private set; }
	public bool IsLoggedIn { get { return CurrentUser != null; } }
	public GCFacebookFriend CurrentUser { get; private set; }
	public List<GCFacebookFriend> Friends { get; private set; } = new List<GCFacebookFriend>();
	public List<string> FriendIds { get { return Friends.ConvertAll(friend => friend.Id); } }
	public List<GCFacebookRequest> Requests { get; private set; } = new List<GCFacebookRequest>();
	public bool AreRequestsPending { get { return Requests.Count > 0; } }

	/// <summary>
	/// A session left logged in is restored, as the SDK keeps its token; login_now logs in as well.
	/// </summary>
	public void initialize(bool login_now)
	{
		ServiceRunner.next_frame(() =>
		{
			IsInitialized = true;
			if (login_now || PlayerPrefs.GetInt(PREFS_KEY_LOGGED_IN, 0) == 1)
			{
				complete_login();
			}
		});
	}

	public void login()
	{
		if (on_login_attempt_event != null) on_login_attempt_event();
		ServiceRunner.next_frame(() =>
		{
			if (!IsInitialized)
			{
				if (on_login_failed_event != null) on_login_failed_event("Not initialized");
				return;
			}
			complete_login();
		});
	}

	public void logout()
	{
		CurrentUser = null;
		Friends = new List<GCFacebookFriend>();
		Requests = new List<GCFacebookRequest>();
		PlayerPrefs.SetInt(PREFS_KEY_LOGGED_IN, 0);
		PlayerPrefs.Save();
		if (on_logout_complete_event != null) on_logout_complete_event();
	}

	/// <summary>
	/// Profile pictures cannot be fetched here; the friend's picture stays unloaded.
	/// </summary>
	public void load_friend_picture(GCFacebookFriend friend)
	{
	}

	/// <summary>
	/// The title is ignored and no dialog opens, so the invite is recorded for every id given at
	/// once, whereas Facebook shows its request dialog, which the player can cancel.
	/// </summary>
	public void show_app_invite_request(string message, string title, string request_id, List<string> friend_ids)
	{
		send(friend_ids, message, request_id, on_app_invite_completed_event);
	}

	/// <summary>
	/// The title is ignored and no dialog opens, so the request is recorded for every id given at
	/// once, whereas Facebook shows its request dialog, which the player can cancel.
	/// </summary>
	public void show_app_request(string message, string title, string app_request_type, List<string> friend_ids)
	{
		send(friend_ids, message, app_request_type, on_app_request_completed_event);
	}

	public void delete_app_request(List<GCFacebookRequest> requests, bool notify = true)
	{
		if (requests == null || requests.Count == 0)
		{
			return;
		}
		Requests.RemoveAll(request => requests.Contains(request));
		SocialFile file = read_file();
		file.requests.RemoveAll(entry => requests.Exists(request => request != null && request.Id == entry.id));
		write_file(file);
		if (notify && on_requests_loaded_event != null) on_requests_loaded_event(Requests);
	}

	private void complete_login()
	{
		// The id is a hash of the local player name, so two players with the same name get the
		// same id, whereas Facebook assigns account ids itself.
		GCFacebookFriend user = new GCFacebookFriend(stable_id(PlayerName), PlayerName);
		user.LastPlayedTime = DateTime.UtcNow;
		CurrentUser = user;
		PlayerPrefs.SetInt(PREFS_KEY_LOGGED_IN, 1);
		PlayerPrefs.Save();
		load_social();
		if (on_login_complete_event != null) on_login_complete_event();
		if (on_friends_loaded_event != null) on_friends_loaded_event();
		if (on_requests_loaded_event != null) on_requests_loaded_event(Requests);
	}

	private void load_social()
	{
		SocialFile file = read_file();
		Friends = new List<GCFacebookFriend>();
		foreach (FriendEntry entry in file.friends)
		{
			if (string.IsNullOrEmpty(entry.id)) continue;
			GCFacebookFriend friend = new GCFacebookFriend(entry.id, entry.name);
			DateTime last_played;
			if (DateTime.TryParse(entry.last_played, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out last_played)) friend.LastPlayedTime = last_played;
			file.sent.FindAll(sent => sent.to == entry.id).ForEach(sent => friend.RecentAppRequestsSent.Add(sent.type));
			Friends.Add(friend);
		}
		Requests = new List<GCFacebookRequest>();
		foreach (RequestEntry entry in file.requests)
		{
			GCFacebookFriend from = Friends.Find(friend => friend.Id == entry.from);
			Requests.Add(new GCFacebookRequest(entry.id, from, entry.type, entry.message));
		}
	}

	private void send(List<string> friend_ids, string message, string request_type, Action<List<string>, string> completed)
	{
		List<string> sent_to = (IsLoggedIn && friend_ids != null) ? new List<string>(friend_ids) : new List<string>();
		if (sent_to.Count > 0)
		{
			SocialFile file = read_file();
			sent_to.ForEach(id => file.sent.Add(new SentEntry { to = id, type = request_type, message = message }));
			write_file(file);
			Debug.Log("Facebook: sent " + request_type + " to " + string.Join(",", sent_to.ToArray()));
		}
		ServiceRunner.next_frame(() => { if (completed != null) completed(sent_to, request_type); });
	}

	private static SocialFile read_file()
	{
		try
		{
			SocialFile file = File.Exists(SocialFilePath) ? JsonMapper.ToObject<SocialFile>(File.ReadAllText(SocialFilePath)) : null;
			file = file ?? new SocialFile();
			file.friends = file.friends ?? new List<FriendEntry>();
			file.requests = file.requests ?? new List<RequestEntry>();
			file.sent = file.sent ?? new List<SentEntry>();
			return file;
		}
		catch (Exception exception)
		{
			Debug.LogWarning("Facebook: cannot read " + SocialFilePath + ": " + exception.Message);
			return new SocialFile();
		}
	}

	private static void write_file(SocialFile file)
	{
		JsonWriter writer = new JsonWriter { PrettyPrint = true };
		JsonMapper.ToJson(file, writer);
		Directory.CreateDirectory(Path.GetDirectoryName(SocialFilePath));
		File.WriteAllText(SocialFilePath, writer.ToString());
	}

	/// <summary>
	/// A numeric id that stays the same for the same player name (FNV-1a).
	/// </summary>
	private static string stable_id(string name)
	{
		ulong hash = 14695981039346656037UL;
		foreach (char c in name)
		{
			hash = (hash ^ c) * 1099511628211UL;
		}
		return (hash % 1000000000000000UL).ToString();
	}
}
