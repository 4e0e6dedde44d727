/*
 * Shows a notice badge that reflects how many of the configured notice types are currently active.
 * While enabled, it recounts through NoticeManager on each notice event, switches between the
 * active and inactive displays, and writes the count to the optional label.
 */
using UnityEngine;

public class Notice : MonoBehaviour {
	#region API

	[SerializeField] private NoticeType[] m_notice_types;
	[SerializeField] private UILabel m_notice_label;
	[SerializeField] private GameObject m_display_active;
	[SerializeField] private GameObject m_display_inactive;

	#endregion	// API

	#region Helpers

	private void refresh() {
		// Recounts across all configured types rather than using the event's arguments.
		int num_notice_active = NoticeManager.num_notice_active(m_notice_types);

		NGUITools.SetActive(m_display_active, num_notice_active > 0);
		NGUITools.SetActive(m_display_inactive, num_notice_active <= 0);

		if(m_notice_label != null) {
			// The label shows the count, e.g. 3, and stays empty when no notice is active.
			UIHelper.set_value(m_notice_label, num_notice_active > 0 ? num_notice_active.ToString() : string.Empty);
		}
	}

	#region Event Listeners

	private void on_notice_active_listener(NoticeType notice_type, bool active) {
		refresh();
	}

	#endregion	// Event Listeners

	private void add_listeners() {
		NoticeManager.on_notice_active_event += on_notice_active_listener;
	}

	private void remove_listeners() {
		NoticeManager.on_notice_active_event -= on_notice_active_listener;
	}

	#region Unity

	private void OnEnable() {
		add_listeners();

		// Refreshes on enable because events raised while the component was disabled were not
		// received.
		refresh();
	}

	private void OnDisable() {
		remove_listeners();
	}

	#endregion	// Unity

	#endregion  // Helpers
}
