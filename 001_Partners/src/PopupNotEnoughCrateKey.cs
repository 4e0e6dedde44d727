/*
 * Shown when the player lacks crate keys, and offers ways to get them: buying keys, a Facebook
 * request or an offer wall. On show it picks the offer-wall or default display from an A/B flag.
 * It shows one of three Facebook groups: connect when logged out, inbox when requests are pending,
 * and request otherwise. It also shows one of two crate key widgets.
 */
using UnityEngine;

public class PopupNotEnoughCrateKey : PopupBase
{
    [SerializeField]
    private GameObject m_display_default;

    [SerializeField]
    private GameObject m_display_iron_source;

    [SerializeField]
    private GameObject[] m_display_facebook_connect;

    [SerializeField]
    private GameObject[] m_display_facebook_inbox;

    [SerializeField]
    private GameObject[] m_display_facebook_request;

    [SerializeField]
    private WidgetPlayerResource m_widget_crate_key_a;

    [SerializeField]
    private WidgetPlayerResource m_widget_crate_key_b;

    // Event Handlers

    public void on_add_keys_click()
    {
        // Forwards to the inherited overload with this popup's source tag.
        on_add_keys_click(UIShowSource.PopupNotEnoughCrateKeyButtonCrateKey);
    }

    public void on_facebook_request_click()
    {
        show_facebook_request(PlayerResourceType.CrateKey);
    }

    public void on_free_keys_click()
    {
        dismiss();
        // The offer wall type is recorded before branching, so it is set in both paths.
        IncentivizeManager.LastOfferWallType = OfferWallType.IronSource;

        // When offer wall rewards already exist, the reward vault opens instead of the offer wall.
        if (IncentivizeManager.IronsSourceOfferWallRewards.Count > 0)
        {
            PopupManager.show<PopupRewardVault>();
        }
        else
        {
            on_offer_wall_click(WebRedirectSource.FreeCrateKeys);
        }
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        NGUITools.SetActive(m_display_default, !ABVariables.IRON_SOURCE_OFFER_WALL_ENABLED.Value);
        NGUITools.SetActive(m_display_iron_source, ABVariables.IRON_SOURCE_OFFER_WALL_ENABLED.Value);

        // The three Facebook conditions exclude one another, so exactly one group is active.
        NGUITools.SetActive(m_display_facebook_connect, !GCFacebookManager.Instance.IsLoggedIn);
        NGUITools.SetActive(m_display_facebook_inbox, GCFacebookManager.Instance.IsLoggedIn && GCFacebookManager.Instance.AreRequestsPending);
        NGUITools.SetActive(m_display_facebook_request, GCFacebookManager.Instance.IsLoggedIn && !GCFacebookManager.Instance.AreRequestsPending);

        NGUITools.SetActive(m_widget_crate_key_a, ABVariables.SOCIAL_CRATE_KEY_PRODUCT_AVAILABLE.Value);
        // Reads widget A's state from the previous line, so widget B shows exactly when A is
        // hidden.
        NGUITools.SetActive(m_widget_crate_key_b, !m_widget_crate_key_a.gameObject.activeSelf);
    }
}
