/*
 * A row in a scrollable Facebook list. WidgetData holds a friend, an optional request, a resource
 * amount, a state and a selection, and populate maps these onto the portrait, the resource widget,
 * the state displays and the message. Data built from a request becomes Accept or Send according
 * to its type string. Data built from a friend and a resource type becomes Request and is
 * preselected when the friend's sort weight beats an AB threshold. A missing picture is requested,
 * then polled each frame by a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public class WidgetScrollableFacebook : WidgetScrollable {
  // Note: Must match exactly the keys in localization.
  private const string KEY_ACCEPT  = "PHRASE_ACCEPT";
  private const string KEY_REQUEST = "PHRASE_REQUEST";
  private const string KEY_SEND    = "PHRASE_SEND";

  [SerializeField] private UIToggle           m_toggle;
  [SerializeField] private UILabel            m_lable_message;
  [SerializeField] private UITexture          m_texture_portrait_default;
  [SerializeField] private UITexture          m_texture_portrait_friend;
  [SerializeField] private GameObject         m_display_accept;
  [SerializeField] private GameObject         m_display_request;
  [SerializeField] private GameObject         m_display_send;
  [SerializeField] private WidgetPlayerResourceChangeData m_widget_player_resource;

  private WidgetData m_data;
  public override ISortable Data { get { return m_data; } }
  public bool IsSelected {
    get { return m_toggle.value; }
    // The getter reads the toggle; the setter writes both the data and the toggle, and does
    // nothing without data.
    set { if (m_data != null) { m_data.IsSelected = value; m_toggle.value = value; } }
  }

  public enum State {
    Accept,
    Request,
    Send,
  }

  public class WidgetData : ISortable {
    string m_message = string.Empty;

    public WidgetData(GCFacebookRequest request) {
      this.Friend = ((request) == null) ? null : request.Friend;
      // The weight is computed here too, but a request entry always starts unselected.
      this.compute_sort_weight();
      this.Request = request;
      this.build_player_resource();
      this.IsSelected = false;
    }

    public WidgetData(GCFacebookFriend friend, PlayerResourceType player_resource_type) {
      this.Friend = friend;
      this.compute_sort_weight();
      this.build_player_resource(player_resource_type);
      // Preselection is strict: a weight equal to the threshold stays unselected.
      this.IsSelected = (this.SortWeight > ABVariables.SOCIAL_SCORE_PRESELECTION.Value);
    }

    public GCFacebookFriend Friend { get; private set; }
    public GCFacebookRequest Request { get; private set; }
    public PlayerResourceChangeData PlayerResource { get; private set; }
    public State State { get; set; }
    public int SortWeight { get; private set; }
    public bool HasVIP { get; private set; }
    public bool IsSelected { get; set; }

    public string DisplayName { get { return ((Friend == null) ? string.Empty : Friend.FullName); } }
    public string UniqueID    { get { return ((Friend == null) ? string.Empty : Friend.FullName); } }

    public override string ToString() {
      // Empty unless build_player_resource reached its message step.
      return m_message;
    }

  #region Private Methods
    /// <summary>
    /// Defaults to Request. A request type containing "Agreement" becomes Accept, and "XAgreement"
    /// is looked up as "X". Any other request type becomes Send and is looked up as it is.
    /// </summary>
    void build_player_resource(PlayerResourceType player_resource_type = PlayerResourceType.Invalid) {
      State = State.Request;
      HasVIP = false;

      int amount = 0;
      string key = KEY_REQUEST;
      if (Request != null && !string.IsNullOrEmpty(Request.RequestType)) {
        if (Request.RequestType.Contains("Agreement")) {
          State = State.Accept;
          key = KEY_ACCEPT;
          player_resource_type = PlayerResourceManager.get_player_resource_type(Request.RequestType.Replace("Agreement", string.Empty));
        } else {
          State = State.Send;
          key = KEY_SEND;
          player_resource_type = PlayerResourceManager.get_player_resource_type(Request.RequestType);
        }
      }

      if (player_resource_type == PlayerResourceType.Invalid) {
        // An Invalid type leaves PlayerResource unset and the message empty.
        return;
      }

      // Only crate keys get a non-zero amount. Accepting adds the VIP keys: an AB amount of 1 plus
      // 2 VIP keys gives 3, with HasVIP true.
      if (player_resource_type == PlayerResourceType.CrateKey) {
        amount = ABVariables.SOCIAL_CRATE_KEY_REQUEST_AMOUNT.Value;
        if (State == State.Accept && VIPManager.NumCrateKey > 0) {
          HasVIP = true;
          amount += VIPManager.NumCrateKey;
        }
      }

      PlayerResource = new PlayerResourceChangeData(player_resource_type, amount);
      m_message = Localization.Format(key, DisplayName, StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[player_resource_type]);
    }

    void compute_sort_weight() {
      if (Friend == null) {
        return;
      }

      // Any exception is swallowed and SortWeight keeps its default of 0.
      try {
        int apps_accepted_total  = ((Friend.TotalAppRequestsAccepted  != null) ? Friend.TotalAppRequestsAccepted.Count  : 0);
        int apps_accepted_recent = ((Friend.RecentAppRequestsAccepted != null) ? Friend.RecentAppRequestsAccepted.Count : 0);
        int apps_sent_recent     = ((Friend.RecentAppRequestsSent     != null) ? Friend.RecentAppRequestsSent.Count     : 0);
        // Example: 4 accepted in total, 1 recent, 0 sent, last played 14 days ago: 1 + 3^0.32
        // (about 1.42) + 0 + (0.5-0.6)^2*20 (0.2) is about 2.62, which rounds to 3. The days term
        // is capped at 28 days, worth 3.2 at the cap and 7.2 for today.
        float days_last_played   = (float)(Main.Date - Friend.LastPlayedTime).TotalDays;
        // Note: update ABVariables.SOCIAL_SCORE_PRESELECTION accordingly if tweaking here.
        SortWeight = Mathf.RoundToInt(apps_accepted_recent + Mathf.Pow(apps_accepted_total - apps_accepted_recent, 0.32f) + Mathf.Pow(apps_sent_recent, 0.4f) + Mathf.Pow(Mathf.Min(1f, days_last_played / 28f) - 0.6f, 2f) * 20f);
      } catch (Exception) {}
    }
  #endregion
  }

  #region Widget Methods
  public override void populate(object data) {
    // Anything other than WidgetData hides the row.
    m_data = (data as WidgetData);
    if (m_data == null) {
      NGUITools.SetActive(gameObject, false);
      return;
    }

    // The portrait setter returns false while the picture is not loaded, and only then is a load
    // requested and polling started.
    if (!set_portrait_texture()) {

      // Note: Don't bother loading all of them if picture is already loaded or if we already failed.
      GCFacebookManager.Instance.load_friend_picture(m_data.Friend);

      // Note: Catch exception if scrolling too fast.
      if (gameObject.activeInHierarchy) {
        // Stopping earlier coroutines first keeps a single picture poller per widget.
        StopAllCoroutines();
        StartCoroutine(picture_coroutine());
      }
    }

    m_widget_player_resource.populate(m_data.PlayerResource, m_data.HasVIP);
    NGUITools.SetActive(m_display_accept,  m_data.State == State.Accept);
    NGUITools.SetActive(m_display_request, m_data.State == State.Request);
    NGUITools.SetActive(m_display_send,    m_data.State == State.Send);

    refresh();
  }

  public override void refresh() {
    if (m_data == null) {
      return;
    }
    UIHelper.set_value(m_lable_message, m_data.ToString());
    // Copies the stored selection back into the toggle through the setter.
    IsSelected = m_data.IsSelected;
  }

  public void on_widget_toggle() {
    if (m_data == null) {
      return;
    }

    // Called when the toggle changes, so the selection is kept in WidgetData.
    m_data.IsSelected = m_toggle.value;
  }
  #endregion

  #region Private Methods
  bool set_portrait_texture() {
    // Both portraits are hidden first, so exactly one ends up shown.
    NGUITools.SetActive(m_texture_portrait_friend,  false);
    NGUITools.SetActive(m_texture_portrait_default, false);
    if (m_data == null || m_data.Friend == null || !m_data.Friend.PictureLoaded) {
      NGUITools.SetActive(m_texture_portrait_default, true);
      return false;
    }
    try {
      m_texture_portrait_friend.mainTexture = m_data.Friend.Picture;
      NGUITools.SetActive(m_texture_portrait_friend, true);
    } catch (Exception) {
      NGUITools.SetActive(m_texture_portrait_default, true);
      return false;
    }
    return true;
  }

  IEnumerator picture_coroutine() {
    // Waits a frame at a time until the picture loads or the data is cleared; it keeps running
    // while the picture never loads.
    while (m_data != null && m_data.Friend != null && !m_data.Friend.PictureLoaded) {
      yield return null;
    }
    set_portrait_texture();
  }
  #endregion
}
