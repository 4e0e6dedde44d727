/*
 * Tracks Facebook friend-count rewards, daily invite limits and per-type app request limits,
 * keeping every counter in SaveSystem under "Social::" keys. setup parses tier requirements and
 * rewards from A/B variables and subscribes to GCFacebookManager events, which feed invite and
 * friend counts back into those counters. Claiming compares new friends (total minus claimed) with
 * the current tier's requirement and advances the tier, wrapping to the first after the last
 * reward. Request limits reset once the current time passes a stored per-type deadline, and the
 * ids already asked are cached per request type beside their saved comma-joined copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public static class FacebookRewardManager
{
	public const string AGREEMENT = "Agreement";

	private const string SAVE_KEY_FACEBOOK_INVITE_COUNT = "Social::InviteCount";
	private const string SAVE_KEY_FACEBOOK_INVITE_TIER = "Social::InviteTier";
	private const string SAVE_KEY_FACEBOOK_INVITE_TIME = "Social::InviteTime";
	private const string SAVE_KEY_FACEBOOK_NUM_FRIENDS = "Social::NumFriends";
	private const string SAVE_KEY_FACEBOOK_NUM_FRIENDS_CLAIMED = "Social::NumFriendsClaimed";
	private const string SAVE_KEY_FACEBOOK_NUM_FRIENDS_VIEWED = "Social::NumFriendsViewed";
	private const string SAVE_KEY_FACEBOOK_REQUEST_LIST = "Social::RequestType{0}";
	private const string SAVE_KEY_FACEBOOK_REQUEST_TIME = "Social::RequestTime{0}";

	/// <summary>
	/// Caches the formatted save key per request type so each key string is built once; the
	/// time-key dictionary below does the same.
	/// </summary>
	private static Dictionary<string, string> s_save_key_request_list = new Dictionary<string, string>(1);
	private static Dictionary<string, string> s_save_key_request_time = new Dictionary<string, string>(1);

	// Cache all the current save data so we don't have constant file reads
	private static Dictionary<string, List<string>> s_friend_id_requests = new Dictionary<string, List<string>>(1);
	/// <summary>
	/// Friend totals needed per tier, filled by setup from a '|'-separated A/B variable; the list
	/// index is the tier.
	/// </summary>
	private static List<int> s_friend_count_requirements = new List<int>();
	/// <summary>
	/// Reward per tier; its index lines up with the requirement list only while every entry in both
	/// variables parses.
	/// </summary>
	private static List<RewardPlayerResource> s_friend_rewards = new List<RewardPlayerResource>();

	public static event System.Action<RewardPlayerResource> on_friend_reward_collected_event = null;

	public static RewardPlayerResource LoginReward { get; set; }

	/// <summary>
	/// Available when logged in or when the player's level is at least SOCIAL_REQUIRED_LEVEL.
	/// </summary>
	public static bool IsAvailable { get { return GCFacebookManager.Instance.IsLoggedIn || !(PlayerManager.Level < ABVariables.SOCIAL_REQUIRED_LEVEL.Value); } }
	/// <summary>
	/// Indexes the requirement list by the saved tier; a tier without a parsed requirement is
	/// treated as unreachable.
	/// </summary>
	public static int NumFriendsRequired { get { return s_friend_count_requirements.is_index_valid(CurrentFriendTier) ? s_friend_count_requirements[CurrentFriendTier] : int.MaxValue; } }
	/// <summary>
	/// Null when the saved tier has no parsed reward.
	/// </summary>
	public static RewardPlayerResource CurrentFriendReward { get { return s_friend_rewards.is_index_valid(CurrentFriendTier) ? s_friend_rewards[CurrentFriendTier] : null; } }

	public static string DescriptionUnavailable
	{
		// Empty when available; otherwise the localized locked text formatted with the required
		// level.
		get { return IsAvailable ? string.Empty : Localization.Format(StringDefinitions.KEYS_DESCRIPTION_LOCKED_FRANCHISE[LineageType.Earth], ABVariables.SOCIAL_REQUIRED_LEVEL.Value); }
	}

	public static int NumFriends
	{
		get { return SaveSystem.get_int(SAVE_KEY_FACEBOOK_NUM_FRIENDS); }
		// The Max with the stored value means the count can only grow; assigning a smaller number
		// leaves it unchanged.
		private set { SaveSystem.set_int(SAVE_KEY_FACEBOOK_NUM_FRIENDS, Mathf.Max(value, NumFriends)); }
	}
	public static int NumFriendsClaimed
	{
		get { return SaveSystem.get_int(SAVE_KEY_FACEBOOK_NUM_FRIENDS_CLAIMED); }
		// Same grow-only rule as NumFriends, so a lower value never rolls back claims or views.
		set { SaveSystem.set_int(SAVE_KEY_FACEBOOK_NUM_FRIENDS_CLAIMED, Mathf.Max(value, NumFriendsClaimed)); }
	}
	public static int NumFriendsViewed
	{
		get { return SaveSystem.get_int(SAVE_KEY_FACEBOOK_NUM_FRIENDS_VIEWED); }
		set { SaveSystem.set_int(SAVE_KEY_FACEBOOK_NUM_FRIENDS_VIEWED, Mathf.Max(value, NumFriendsViewed)); }
	}

	public static int CurrentFriendTier
	{
		get { return SaveSystem.get_int(SAVE_KEY_FACEBOOK_INVITE_TIER); }
		// An index into both tier lists; on_reward_collected wraps it back to 0.
		private set { SaveSystem.set_int(SAVE_KEY_FACEBOOK_INVITE_TIER, value); }
	}

	public static int NumDailyInviteSent
	{
		get { return SaveSystem.get_int(SAVE_KEY_FACEBOOK_INVITE_COUNT); }
		private set { SaveSystem.set_int(SAVE_KEY_FACEBOOK_INVITE_COUNT, value); }
	}
	public static int NumRemainingInvites
	{
		// Clamped at zero: a limit of 5 with 7 sent gives 0, not -2. The sent count only resets
		// inside can_send_invites.
		get { return Mathf.Max(0, ABVariables.SOCIAL_INVITE_LIMIT_PER_DAY.Value - NumDailyInviteSent); }
	}

	//--------------------------------------------------
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void debug_increment_friend_count()
	{
		// The Conditional attributes mean calls to these debug methods only take effect in builds
		// defining DEBUG or UNITY_EDITOR; this increment goes through the grow-only setter.
		NumFriends++;
	}

	//--------------------------------------------------
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void debug_delete_save_data()
	{
		// Removes the saved keys matching the shared "Social::" prefix, resetting counters, tier,
		// deadlines and request lists.
		SaveSystem.delete_matching_keys("Social::");
	}

	//--------------------------------------------------
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void debug_reset_requests(string app_request_type)
	{
		string saveKeyRequestTime = get_save_key_request_time(app_request_type);
		// Moves the deadline to Main.Midnight and empties the saved and cached id list, the same
		// reset can_send_requests does once the deadline passes.
		SaveSystem.set_double(saveKeyRequestTime, Main.Midnight);

		clear_friend_id_request_list(app_request_type);
	}

	//--------------------------------------------------
	public static void setup()
	{
		// Each call subscribes the listeners again, so setup is expected to run once.
		add_listeners();

		// Build the friend count tiers
		s_friend_count_requirements = new List<int>(10);
		// An empty variable leaves no tiers, so NumFriendsRequired returns int.MaxValue and no
		// reward can be claimed.
		if (string.IsNullOrEmpty(ABVariables.SOCIAL_FRIEND_REQUIREMENTS.Value))
		{

		}
		else
		{
			string[] requirements = ABVariables.SOCIAL_FRIEND_REQUIREMENTS.Value.Split('|');
			for (int i = 0; i < requirements.Length; i++)
			{
				int value = int.MaxValue;
				// Entries that fail to parse are dropped and later ones shift down: "3|x|10" gives
				// [3, 10].
				if (int.TryParse(requirements[i], out value))
				{
					s_friend_count_requirements.Add(value);
				}
			}
		}

		// Runs after the requirement list is built because it sizes the reward list from that
		// list's count.
		build_friend_rewards();

		// Try to init facebook
		GCFacebookManager.Instance.initialize(false);
	}

	//--------------------------------------------------
	public static void clean_up_requests()
	{
		List<GCFacebookRequest> requests = new List<GCFacebookRequest>(GCFacebookManager.Instance.Requests.Count);
		for (int i = 0; i < GCFacebookManager.Instance.Requests.Count; i++)
		{
			var req = GCFacebookManager.Instance.Requests[i];

			// Requests missing a friend, either name or a type are queued for deletion.
			if (req == null ||
				req.Friend == null ||
				string.IsNullOrEmpty(req.Friend.FullName) ||
				string.IsNullOrEmpty(req.Friend.FirstName) ||
				string.IsNullOrEmpty(req.RequestType))
			{
				requests.Add(req);
				continue;
			}

			// Every occurrence of AGREEMENT is stripped from the type before resolving it; types
			// that still resolve to Invalid are deleted too.
			PlayerResourceType resourceType = PlayerResourceManager.get_player_resource_type(req.RequestType.Replace(AGREEMENT, string.Empty));
			if (resourceType == PlayerResourceType.Invalid)
			{
				requests.Add(req);
			}
		}

		// All collected requests are removed in one call.
		GCFacebookManager.Instance.delete_app_request(requests);
	}

	//--------------------------------------------------
	public static bool can_claim_friend_reward()
	{
		// Only friends beyond those already claimed count: with 12 friends, 5 claimed and 5
		// required, 7 >= 5 allows a claim.
		return NumFriends - NumFriendsClaimed >= NumFriendsRequired;
	}

	//--------------------------------------------------
	public static void on_reward_collected(RewardPlayerResource reward)
	{
		// Consumes exactly the requirement, so surplus friends carry over toward the next tier.
		NumFriendsClaimed += NumFriendsRequired;

		// Get ready for the next reward level
		CurrentFriendTier++;
		// Wraps once the tier reaches the reward list's count, rebuilding rewards from the current
		// A/B value before returning to tier 0.
		if (CurrentFriendTier >= s_friend_rewards.Count)
		{
			build_friend_rewards();
			CurrentFriendTier = 0;
		}

		// Listeners run after the counters and tier are already updated.
		if (on_friend_reward_collected_event != null)
		{
			on_friend_reward_collected_event(reward);
		}
	}

	//--------------------------------------------------
	public static bool can_send_invites()
	{
		if (!GCFacebookManager.Instance.IsLoggedIn)
		{
			return false;
		}

		// Check if we should reset the number of daily invites
		if (Main.CurrentTime > SaveSystem.get_double(SAVE_KEY_FACEBOOK_INVITE_TIME))
		{
			// When the current time has passed the stored deadline, the deadline moves to
			// Main.Midnight and the daily count resets; this is the only place it resets.
			SaveSystem.set_double(SAVE_KEY_FACEBOOK_INVITE_TIME, Main.Midnight);
			NumDailyInviteSent = 0;
		}

		return NumRemainingInvites > 0;
	}

	//--------------------------------------------------
	public static double get_seconds_remaining(string app_request_type)
	{
		string saveKeyRequestTime = get_save_key_request_time(app_request_type);
		// Goes negative once the stored deadline has passed.
		return SaveSystem.get_double(saveKeyRequestTime) - Main.CurrentTime;
	}

	//--------------------------------------------------
	public static bool can_send_requests(string app_request_type)
	{
		// The type becomes a dictionary key in the save-key caches, so null or empty types are
		// rejected first.
		if (string.IsNullOrEmpty(app_request_type))
		{
			return false;
		}

		// Check if we should reset the number of requests
		string saveKeyRequestTime = get_save_key_request_time(app_request_type);
		if (Main.CurrentTime > SaveSystem.get_double(saveKeyRequestTime))
		{
			SaveSystem.set_double(saveKeyRequestTime, Main.Midnight);

			// Clearing both the saved and cached id lists restarts the count that
			// get_num_requests_remaining reads.
			clear_friend_id_request_list(app_request_type);
		}

		return get_num_requests_remaining(app_request_type) > 0;
	}

	//--------------------------------------------------
	public static List<GCFacebookFriend> get_available_friends(string app_request_type)
	{
		// Reloads the ids from save and stores that list in the cache for the type.
		List<string> friendIdRequestList = build_friend_id_request_list(app_request_type);
		List<GCFacebookFriend> friends = GCFacebookManager.Instance.Friends;
		List<GCFacebookFriend> availableFriends = new List<GCFacebookFriend>(friends.Count);

		// BinarySearch needs an ascending list; this sorts the cached list in place.
		friendIdRequestList.Sort();

		for (int i = 0; i < friends.Count; i++)
		{
			string friendId = friends[i].Id;
			// Friends whose id is not found have not been asked for this type and are returned.
			if (friendIdRequestList.BinarySearch(friendId) < 0)
			{
				availableFriends.Add(friends[i]);
			}
		}

		return availableFriends;
	}

	//--------------------------------------------------
	public static void update_sent_app_requests(List<string> friend_ids, string app_request_type)
	{
		// Empty input is ignored, so a null type never reaches the dictionary lookups.
		if (friend_ids == null || friend_ids.Count == 0 || string.IsNullOrEmpty(app_request_type))
		{
			return;
		}

		List<string> friendIdRequestList = null;
		// Uses the cached list when present and edits it in place.
		s_friend_id_requests.TryGetValue(app_request_type, out friendIdRequestList);

		if (friendIdRequestList == null)
		{
			friendIdRequestList = new List<string>(friend_ids.Count);
		}

		// Sorted for the BinarySearch below; ids not found are appended at the end.
		friendIdRequestList.Sort();

		// Add the new elements if they aren't already in the list
		for (int i = 0; i < friend_ids.Count; i++)
		{
			string id = friend_ids[i];
			// Ids already present are skipped; the merged list is then saved comma-joined, the
			// format build_friend_id_request_list splits.
			if (friendIdRequestList.BinarySearch(id) < 0)
			{
				friendIdRequestList.Add(id);
			}
		}

		// Update the save data
		SaveSystem.set_string(get_save_key_request_list(app_request_type), string.Join(",", friendIdRequestList.ToArray()));
	}

	//--------------------------------------------------
	public static int get_num_requests_sent(string app_request_type)
	{
		List<string> friendIdRequestList = null;
		// Loads from save when nothing is cached for the type.
		s_friend_id_requests.TryGetValue(app_request_type, out friendIdRequestList);

		if (friendIdRequestList == null)
		{
			friendIdRequestList = build_friend_id_request_list(app_request_type);
		}

		return friendIdRequestList != null ? friendIdRequestList.Count : 0;
	}

	//--------------------------------------------------
	public static int get_num_requests_remaining(string app_request_type)
	{
		// A limit of 10 with 4 stored ids gives 6; more ids than the limit gives 0.
		return Mathf.Max(0, ABVariables.SOCIAL_REQUEST_LIMIT_PER_DAY.Value - get_num_requests_sent(app_request_type));
	}

	//--------------------------------------------------
	private static void build_friend_rewards()
	{
		// Replaces the list, so a rebuild drops the earlier reward objects.
		s_friend_rewards = new List<RewardPlayerResource>(s_friend_count_requirements.Count);

		if( string.IsNullOrEmpty( ABVariables.SOCIAL_FRIEND_REWARDS.Value ) )
		{
			return;
		}
		
		// Names that resolve to Invalid are skipped, so later rewards move to lower tiers.
		string[] rewards_components = ABVariables.SOCIAL_FRIEND_REWARDS.Value.Split('|');

		for ( int x = 0; x < rewards_components.Length; x++ )
		{
			PlayerResourceType type = PlayerResourceManager.get_player_resource_type(rewards_components[x]);
			if( type != PlayerResourceType.Invalid )
			{
				// Each tier reward is an amount of 1.0 with the Facebook source.
				s_friend_rewards.Add( new RewardPlayerResource( type, 1.0, RewardSouce.Facebook ) );
			}
		}
	}

	//--------------------------------------------------
	private static List<string> build_friend_id_request_list(string app_request_type)
	{
		List<string> friendIdRequestList = null;
		// The saved value is the comma-joined id list written by update_sent_app_requests.
		string data = SaveSystem.get_string(get_save_key_request_list(app_request_type));

		if (string.IsNullOrEmpty(data))
		{
			// Splitting an empty string would yield one empty id, so an empty or missing value
			// becomes an empty list instead.
			friendIdRequestList = new List<string>(0);
		}
		else
		{
			friendIdRequestList = new List<string>(data.Split(','));
		}

		// Overwrites any list already cached for the type.
		s_friend_id_requests[app_request_type] = friendIdRequestList;

		return friendIdRequestList;
	}

	//--------------------------------------------------
	private static void clear_friend_id_request_list(string app_request_type)
	{
		// Empties both the saved and the cached list for the type.
		SaveSystem.set_string(get_save_key_request_list(app_request_type), string.Empty);
		s_friend_id_requests[app_request_type] = new List<string>(0);
	}

	//--------------------------------------------------
	private static string get_save_key_request_list(string app_request_type)
	{
		string saveKey = string.Empty;
		if (!s_save_key_request_list.TryGetValue(app_request_type, out saveKey))
		{
			// For a type "Gift" the key is "Social::RequestTypeGift".
			saveKey = string.Format(SAVE_KEY_FACEBOOK_REQUEST_LIST, app_request_type);
			s_save_key_request_list[app_request_type] = saveKey;
		}

		return saveKey;
	}

	//--------------------------------------------------
	private static string get_save_key_request_time(string app_request_type)
	{
		string saveKey = string.Empty;
		if (!s_save_key_request_time.TryGetValue(app_request_type, out saveKey))
		{
			// Same caching as the list key, using the request-time format.
			saveKey = string.Format(SAVE_KEY_FACEBOOK_REQUEST_TIME, app_request_type);
			s_save_key_request_time[app_request_type] = saveKey;
		}

		return saveKey;
	}

	//--------------------------------------------------
	private static void add_listeners()
	{
		GCFacebookManager.on_app_invite_completed_event += on_app_invite_completed_listener;
		GCFacebookManager.on_friends_loaded_event += on_friends_loaded_listener;
	}

	//--------------------------------------------------
	private static void on_app_invite_completed_listener(List<string> friend_ids, string request_id)
	{
		// Empty results and requests with the id "AppInvite" are not counted against the daily
		// limit.
		if (friend_ids == null || friend_ids.Count == 0 || string.IsNullOrEmpty(request_id) || request_id == "AppInvite")
		{
			return;
		}

		// Counts each invited friend, so one call inviting 3 friends uses 3 of the day's invites.
		NumDailyInviteSent += friend_ids.Count;
	}

	//--------------------------------------------------
	private static void on_friends_loaded_listener()
	{
		// Friend data is only used while a current user is set.
		if (GCFacebookManager.Instance.CurrentUser == null)
		{
			return;
		}

		// Never lowers the saved total, even when fewer friend ids load than before.
		NumFriends = Mathf.Max(NumFriends, GCFacebookManager.Instance.FriendIds.Count);

		// Set the initial number of friends
		// This is done incase a player initially loads into facebook
		// and doesn't get a new reward
		if (!SaveSystem.has_key(SAVE_KEY_FACEBOOK_NUM_FRIENDS_CLAIMED, SaveKeyType.Other))
		{
			// Assigns the current total to claimed and then to viewed, so friends present at the
			// first load never count as new.
			NumFriendsViewed = NumFriendsClaimed = NumFriends;
		}
	}
}
