/*
 * Popup offering a rebuild. It is free when the player holds a prestige token; otherwise it costs
 * PlayerManager.PremiumPrestigePrice. The buy button either confirms at once, opens a
 * not-enough-currency popup and marks the rebuild Pending, or asks for premium confirmation.
 * Confirming or declining clears Pending. Either path can then open ScreenPrestige, depending on
 * the bool passed when the popup was shown.
 */
using System;
using UnityEngine;

public class PopupRebuild : PopupBase
{
    #region Events

    public static event Action on_rebuild_decline_event = null;

    #endregion

    #region Properties

    /// <summary>
    /// Static flag set when the player lacked currency, so show_if_pending can reopen this popup
    /// later. It is cleared on confirm or decline.
    /// </summary>
    public static bool Pending { get; set; }

    #endregion

    #region Data Members

    [SerializeField] private WidgetPlayerResource m_widget_player_resource;
    [SerializeField] private UILabel m_label_price;
    private bool m_show_screen_prestige;

    #endregion

    #region Public Methods

    public static bool show_if_pending()
    {
        if (!Pending)
        { return false; }

        // Reopens with true, so ScreenPrestige follows either button.
        PopupManager.show<PopupRebuild>(true);

        return true;
    }

    public override void show(params object[] args)
    {
        // If the first argument is a bool it chooses whether ScreenPrestige follows; with no
        // arguments it defaults to true.
        invoke_show(args.Length > 0 ? GameHelperTycoon.get_bool(args, 0) : true, args);
    }

    public void on_purchase_click()
    {
        // free
        if (PlayerResourceManager.has_amount(PlayerResourceType.TokenPrestige, 1d))
        {
            on_confirm();
        }
        // not enough currency
        else if (!PlayerResourceManager.has_amount(PlayerManager.PremiumPrestigePrice))
        {
            PopupManager.show<PopupNotEnoughCurrency>(PlayerManager.PremiumPrestigePrice, UIShowSource.PopupPrestigeConfirmationButtonReset);

            // Set after the shortfall popup opens, so the rebuild can be offered again once the
            // player has currency.
            Pending = true;
        }
        else
        {
            string description = Localization.Format("DESCRIPTION_CONFIRM_REBUILD", StringDefinitions.build_string(PlayerManager.PremiumPrestigePrice, 0, 2, true));

            PopupManager.show<PopupConfirmationPremium>(Localization.Get("TITLE_CONFIRM_REBUILD")
                        , description
                        , UIShowSource.PopupRebuildButtonPurchase);

            // Uses the premium confirmation's static callback, which is cleared after it is
            // invoked.
            PopupConfirmationPremium.OnConfirm = on_confirm;
        }
    }

    public void on_decline_click()
    {
        dismiss();

        Pending = false;

        if (m_show_screen_prestige)
        { ScreenManager.show<ScreenPrestige>(); }

        if (on_rebuild_decline_event != null)
        { on_rebuild_decline_event(); }
    }

    #endregion

    #region Protected Methods

    protected override void on_show_start()
    {
        base.on_show_start();

        // Any positive token count shows the resource widget and the localized "free" label in
        // place of the price.
        bool has_free_rebuild = PlayerResourceManager.get_amount(PlayerResourceType.TokenPrestige) > 0;

        NGUITools.SetActive(m_widget_player_resource, has_free_rebuild);
        UIHelper.set_value(m_label_price, has_free_rebuild ? Localization.Get("LABEL_FREE") : PlayerManager.PremiumPrestigePrice.Amount.double_to_string(2));
    }

    #endregion

    #region Private Methods

    private void invoke_show(bool show_screen_prestige, params object[] args)
    {
        m_show_screen_prestige = show_screen_prestige;

        base.show(args);
    }

    private void on_confirm()
    {
        dismiss();

        Pending = false;

        // Rebuilds the buildings, then reactivates the previous perks.
        BuildingManager.rebuild_buildings();
        PerkManager.reactivate_previous_perks();

        if (m_show_screen_prestige)
        { ScreenManager.show<ScreenPrestige>(); }
    }

    #endregion
}
