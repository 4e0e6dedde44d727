/*
 * Runs a support screen that collects save values and a message for one target user and sends them
 * in a single step. on_validate_click is the step that must come first. It resolves the user ID
 * through find_friend_id, copies each widget's value into static typed dictionaries, and decides
 * whether the form is valid. The send button appears only for a valid form and a logged-in
 * session. Any input change makes the form invalid again. Sending runs send_coroutine, which shows
 * a sending panel, waits a second, runs the email coroutine and then shows the completion panel.
 * fetch_body_text builds a text receipt from the same dictionaries that validation filled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

public class ScreenCloudPatch : ScreenBase
{
	#region CONSTANTS

	private const string EDITOR_EMAIL		= "editor@company.example";
	private const string DEVELOPER_EMAIL	= "editor@company.example, developer1@company.example, developer2@company.example, developer3@company.example";

	/// <summary>
	/// Placeholder values. Validation rejects any user ID or message that starts with "&lt;", so
	/// while these defaults remain the form stays invalid.
	/// </summary>
	private const string DEFAULT_MESSAGE_TO_USER	= "<message_to_user>";
	private const string DEFAULT_USER_ID			= "<user_id>";

	private const string EMAIL_SUFFIX	= "@company.example";
	private const string LABEL_USER_ID	= "User ID";
	private const string PASSWORD_64	= "<password_base64>";

	private const string SAVE_FILE_NAME_PATCH = "CloudPatchTycoon";

	/// <summary>
	/// Separates the receipt header, the message and the block of patched values in
	/// fetch_body_text.
	/// </summary>
	private const string SEPARATOR = "\n\n--------------------\n\n";

	#endregion

	#region FIELDS

	[SerializeField] private GameObject m_display_advanced		= null;
	[SerializeField] private GameObject m_display_complete		= null;
	[SerializeField] private GameObject m_display_form			= null;
	[SerializeField] private GameObject m_display_login			= null;
	[SerializeField] private GameObject m_display_sending		= null;
	[SerializeField] private UIButton	m_button_send			= null;
	[SerializeField] private UIButton	m_button_validate		= null;
	[SerializeField] private UIInput	m_input_admin			= null;
	[SerializeField] private UIInput	m_input_message			= null;
	[SerializeField] private UIInput	m_input_password		= null;
	[SerializeField] private UIInput	m_input_user_id			= null;
	[SerializeField] private UILabel	m_label_sending			= null;
	[SerializeField] private UILabel	m_label_user_id			= null;
	[SerializeField] private UIPopupList m_list_user_id			= null;
	[SerializeField] private UISprite	m_error_admin			= null;
	[SerializeField] private UISprite	m_error_password		= null;

	/// <summary>
	/// Gathered in Awake from this screen's components, sorted. Each widget supplies at most one
	/// value to the dictionaries during validation.
	/// </summary>
	private WidgetCloudPatch[] m_widgets_cloud_patch = null;

	private GCFacebookFriend	m_admin_user		= null;
	private string				m_admin_email		= null;
	private string				m_user_id			= null;

	/// <summary>
	/// The four dictionaries are static, so every instance shares them. Each validation clears them
	/// and fills them again, and fetch_body_text reads them. The string dictionary also holds the
	/// user message under the key "CloudPatchHandler::MessageToUser".
	/// </summary>
	private static Dictionary<string, int> s_dictionary_int = new Dictionary<string, int>();
	private static Dictionary<string, float> s_dictionary_float = new Dictionary<string, float>();
	private static Dictionary<string, double> s_dictionary_double = new Dictionary<string, double>();
	private static Dictionary<string, string> s_dictionary_string = new Dictionary<string, string>();

	private bool m_is_advanced		= false;
	private bool m_is_form_valid	= false;
	private bool m_is_logged_in		= false;

	/// <summary>
	/// Written only by callback, together with the fail count and sending flag below.
	/// </summary>
	private static string s_error_string = null;

	/// <summary>
	/// Counts consecutive failed or cancelled sends and goes back to 0 on any successful
	/// completion.
	/// </summary>
	private static int s_fail_count = 0;
	/// <summary>
	/// callback clears this after every outcome: success, error or cancellation.
	/// </summary>
	private static bool s_is_sending = false;

	#endregion

	#region DALRATEC

	/// <summary>
	/// Toggles the advanced panel and redraws both the panels and the buttons, so the two stay
	/// consistent.
	/// </summary>
	public void on_advanced_click()
	{
		m_is_advanced = !m_is_advanced;
		refresh_displays();
		refresh_form_buttons();
	}

	public void on_login_click()
	{
	}

	/// <summary>
	/// Any edit makes the last validation stale. Clearing the flag hides the send button and shows
	/// the validate button until validation runs again.
	/// </summary>
	public void on_input_changed()
	{
		m_is_form_valid = false;
		refresh_form_buttons();
	}

	/// <summary>
	/// A user ID is resolved only once the admin user is known.
	/// </summary>
	public void on_popup_list_changed()
	{
		if (m_list_user_id != null && m_admin_user != null) {
			find_friend_id(m_list_user_id.value);
		}
	}

	/// <summary>
	/// Puts both inputs back to the placeholders that validation rejects. It also empties the
	/// stored user ID, then resets the form state.
	/// </summary>
	public void on_reset_all_click()
	{
		m_input_message.value = DEFAULT_MESSAGE_TO_USER;
		m_input_user_id.value = DEFAULT_USER_ID;
		m_user_id = string.Empty;
		on_reset_form_click();
	}

	/// <summary>
	/// Only the widgets and flags are reset. The static dictionaries keep their contents until the
	/// next validation clears them.
	/// </summary>
	public void on_reset_form_click()
	{
		m_is_advanced = false;
		m_is_form_valid = false;
		for (uint i = 0; i < m_widgets_cloud_patch.Length; ++i) {
			m_widgets_cloud_patch[i].reset();
		}
		refresh_displays();
		refresh_form_buttons();
	}

	/// <summary>
	/// Runs as a coroutine so that the one-second wait and the email step do not block the frame.
	/// </summary>
	public void on_send_click()
	{
		StartCoroutine(send_coroutine());
	}

	/// <summary>
	/// The order matters. The dictionaries and label are cleared first, so no value from an earlier
	/// validation survives. The ID is resolved next, which may rewrite the input. Then the widget
	/// values and message are collected, and validity is judged last, on the resolved ID.
	/// </summary>
	public void on_validate_click()
	{
		// Clear
		s_dictionary_int.Clear();
		s_dictionary_float.Clear();
		s_dictionary_double.Clear();
		s_dictionary_string.Clear();
		UIHelper.set_value(m_label_user_id, LABEL_USER_ID);

		// Validate ID
		m_input_user_id.value = m_input_user_id.value.Trim();
		// On a match, find_friend_id replaces the input with that friend's Id and sets the label
		// to their name. With no match, the label keeps the generic "User ID" text set above.
		find_friend_id(m_input_user_id.value);

		// Validate Save Data
		for (uint i = 0; i < m_widgets_cloud_patch.Length; ++i) {
			WidgetCloudPatch widget = m_widgets_cloud_patch[i];
			widget.validate();

			// Player resources go into the double dictionary, keyed by the resource type's cached
			// name. Save data is routed by its key type. A widget that is neither is skipped. If
			// two widgets use the same key, the later one overwrites the earlier, because the
			// indexer assigns.
			if (widget.IsPlayerResource) {
				s_dictionary_double[EnumCache.PLAYER_RESOURCE_TYPE[widget.PlayerResourceType]] = widget.SaveValueDouble;
			}
			else if (widget.IsSaveData) {
				if (widget.IsSaveKeyInt) {
					s_dictionary_int[widget.SaveKey] = widget.SaveValueInt;
				}
				else if (widget.IsSaveKeyFloat) {
					s_dictionary_float[widget.SaveKey] = widget.SaveValueFloat;
				}
				else if (widget.IsSaveKeyDouble) {
					s_dictionary_double[widget.SaveKey] = widget.SaveValueDouble;
				}
				else if (widget.IsSaveKeyString) {
					s_dictionary_string[widget.SaveKey] = widget.SaveValueString;
				}
			}
		}

		// Validate Message
		string message = m_input_message.value.Trim();
		// The message goes under a fixed key. fetch_body_text skips that key because it prints the
		// message on its own.
		s_dictionary_string["CloudPatchHandler::MessageToUser"] = message;

		// Finish
		m_user_id = m_input_user_id.value.Trim();
		// Example: the user ID "<user_id>" fails, and so does an ID of "123" paired with the
		// message "<message_to_user>". An empty message still passes, because it neither is
		// empty-checked nor starts with "<".
		m_is_form_valid = (!string.IsNullOrEmpty(m_user_id) && !m_user_id.StartsWith("<") && !message.StartsWith("<"));
		refresh_form_buttons();
	}

	/// <summary>
	/// Back is always consumed. It opens the quit popup only when no other popup is active.
	/// </summary>
	public override bool navigate_backwards() {
		if (!PopupManager.is_any_active()) {
			PopupManager.show<PopupQuitGame>();
		}
		return true;
	}

	/// <summary>
	/// The panels are drawn from the current flags before the widgets fill in their values.
	/// </summary>
	protected override void on_show_start() {
		base.on_show_start();

		refresh_displays();
		refresh_form_buttons();

		for (uint i = 0; i < m_widgets_cloud_patch.Length; ++i) {
			m_widgets_cloud_patch[i].populate();
		}
	}

	private void post() {
	}

	/// <summary>
	/// The sending panel is always hidden here. Only send_coroutine switches it on.
	/// </summary>
	private void refresh_displays() {
		NGUITools.SetActive(m_display_advanced, m_is_advanced);
		NGUITools.SetActive(m_display_form, m_is_logged_in);
		NGUITools.SetActive(m_display_login, !m_is_logged_in);
		NGUITools.SetActive(m_display_sending, false);
	}

	/// <summary>
	/// Example: validated but not logged in leaves both buttons hidden. Logged in and not validated
	/// shows only the validate button.
	/// </summary>
	private void refresh_form_buttons() {
		NGUITools.SetActive(m_button_send, m_is_logged_in && m_is_form_valid);
		NGUITools.SetActive(m_button_validate, !m_is_form_valid);

		m_input_user_id.keyboardType = UIInput.KeyboardType.NumberPad;
	}

	/// <summary>
	/// Builds a receipt in this order: header, admin email, sending account, target ID, message,
	/// then every int, float, double and string entry. m_admin_user is read directly, so it must be
	/// set before this runs. The trailing newline is trimmed.
	/// </summary>
	private string fetch_body_text() {
		StringBuilder body = new StringBuilder(1024);
		body.AppendLine("Receipt of Customer Support Transaction\n");
		body.AppendLine(string.Format("Admin: {0}", m_admin_email));
		body.AppendLine(string.Format("Sent Via: {0}  [{1}]", m_admin_user.FullName, m_admin_user.Id));
		body.AppendLine(string.Format("Target User ID: {0}", m_user_id));
		body.AppendLine(SEPARATOR);
		body.AppendLine(m_input_message.value.Trim());
		body.AppendLine(SEPARATOR);
		foreach (KeyValuePair<string, int> pair in s_dictionary_int) {
			body.AppendLine(string.Format("{0}: {1}", pair.Key, pair.Value));
		}
		foreach (KeyValuePair<string, float> pair in s_dictionary_float) {
			body.AppendLine(string.Format("{0}: {1}", pair.Key, pair.Value));
		}
		foreach (KeyValuePair<string, double> pair in s_dictionary_double) {
			body.AppendLine(string.Format("{0}: {1}", pair.Key, pair.Value));
		}
		foreach (KeyValuePair<string, string> pair in s_dictionary_string) {
			if (pair.Key != "CloudPatchHandler::MessageToUser") {
				body.AppendLine(string.Format("{0}: {1}", pair.Key, pair.Value));
			}
		}
		return body.ToString().Trim();
	}

	#region VALIDATION

	/// <summary>
	/// An empty value returns at once and changes nothing.
	/// </summary>
	private void find_friend_id(string value) {
		if (string.IsNullOrEmpty(value)) {
			return;
		}
		// A leading "@" forces a name search, so names made of digits can still be found. A value
		// that parses as a long becomes an exact ID match. Anything else becomes a name search.
		// Example: "12345" sets target_id_string to "12345" and leaves target_name as "NULL". A
		// lowercased name never contains that uppercase text, so only the ID can match. Example:
		// "@Ann" searches names for "ann".
		long target_id = -1;
		string target_name = "NULL";
		string target_id_string = string.Empty;

		if (value.StartsWith("@")) {
			target_name = value.Substring(1).ToLower();
		}
		else if (long.TryParse(value, out target_id)) {
			target_id_string = target_id.ToString();
		}
		else {
			target_name = value.ToLower();
		}
		// The admin's own account is checked before any friend.
		if (m_admin_user != null && (m_admin_user.FullName.ToLower().Contains(target_name) || m_admin_user.Id == target_id_string)) {
			m_input_user_id.value = m_admin_user.Id;
			UIHelper.set_value(m_label_user_id, m_admin_user.FullName);
		}
		else {
			// The friends are copied into a new list before sorting, so the manager's list keeps
			// its order. Because the copy is sorted by FullName, the first match in alphabetical
			// order wins. Example: "an" matching both "Anna" and "Dan" picks "Anna".
			List<GCFacebookFriend> sorted_friends = new List<GCFacebookFriend>(GCFacebookManager.Instance.Friends);
			sorted_friends.Sort((x, y) => {
				return x.FullName.CompareTo(y.FullName);
			});
			foreach (GCFacebookFriend friend in sorted_friends) {
				if (friend.FullName.ToLower().Contains(target_name) || friend.Id == target_id_string) {
					m_input_user_id.value = friend.Id;
					UIHelper.set_value(m_label_user_id, friend.FullName);
					break;
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// Input stays disabled through the whole wait-and-send sequence. It is re-enabled only after
	/// the email coroutine returns and the completion panel shows.
	/// </summary>
	private IEnumerator send_coroutine() {
		disable_input(this);
		NGUITools.SetActive(m_display_sending, true);
		NGUITools.SetActive(m_display_complete, false);
		NGUITools.SetActive(m_label_sending, true);
		post();
		yield return GameHelperTycoon.WAIT_FOR_SECOND;
		yield return StartCoroutine(send_email_coroutine());
		NGUITools.SetActive(m_display_complete, true);
		NGUITools.SetActive(m_label_sending, false);
		enable_input(this);
	}

	#region CLOUD PATCH

	private IEnumerator send_email_coroutine() {
		yield return null;
	}

	/// <summary>
	/// This has the AsyncCompletedEventArgs completion signature, and it expects UserState to be a
	/// string token. An error takes precedence over cancellation. Any completion clears the sending
	/// flag.
	/// </summary>
	private void callback(object sender, AsyncCompletedEventArgs e) {
		string token = (string)e.UserState;
		if (e.Error != null) {
			s_error_string = string.Format("ScreenCloudPatch: {0}] {1}", token, e.Error.ToString());
			++s_fail_count;
		}
		else if (e.Cancelled) {
			s_error_string = string.Format("ScreenCloudPatch: [{0}] Send canceled", token);
			++s_fail_count;
		}
		else {
			s_fail_count = 0;
		}
		s_is_sending = false;
	}

	#endregion

	#endregion

	#region MONO BEHAVIOUR

	/// <summary>
	/// The widgets are gathered here so the array exists before on_show_start and the reset and
	/// validate handlers loop over it.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		m_widgets_cloud_patch = GameHelper.get_sorted_component_list<WidgetCloudPatch>(this);
	}

	#endregion
}
