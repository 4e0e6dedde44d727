/*
 * Records the state of the game's UI for an automation system by listening to show and dismiss
 * events from popups, toasts and screens. Each shown instance is kept in a static list, and a
 * dictionary describing it is sent to Automation.log. The public poll methods walk those lists and
 * return descriptions of the instances whose game objects are active in the hierarchy, plus the
 * HUD buttons. Every description starts with Identifier and Event; a type-specific branch then
 * adds fields, and button lists (name, availability, device position) are gathered only for Poll
 * and Show events, as is_visible decides. Several branches read non-public fields of other UI
 * classes by name through AutomationHelper, and the code treats a null result as absent data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutomationDumpManager : MonoBehaviour
{
    /// <summary>
    /// Kind of event that produced a dump; Show and Dismiss come from the UI event listeners, Poll
    /// from the public poll methods.
    /// </summary>
    private enum DumpEventType
    {
        Poll,
        Show,
        Dismiss
    }
    
    #region Tables
    //Table for the event type string
    private static readonly Dictionary<DumpEventType,string> DUMP_EVENT_TYPE = new Dictionary<DumpEventType, string>
    {
        {DumpEventType.Poll, "Poll"},
        {DumpEventType.Show, "Show"},
        {DumpEventType.Dismiss, "Dismiss"},
    };
    #endregion

    /// <summary>
    /// Every popup shown since startup, added on show and never removed on dismiss, so poll_popups
    /// must filter by activeInHierarchy; static, so it is shared and outlives any one component.
    /// </summary>
    private static List<PopupBase> s_popups = new List<PopupBase>();
    /// <summary>
    /// Every screen shown since startup; like s_popups it only grows and is filtered when polled.
    /// </summary>
    private static List<ScreenBase> s_screens = new List<ScreenBase>();
    /// <summary>
    /// Every toast whose show tweens finished; like s_popups it only grows and is filtered when
    /// polled.
    /// </summary>
    private static List<ToastBase> s_toasts = new List<ToastBase>();


    /// <summary>
    /// True for Poll and Show, false for Dismiss; on Dismiss, popups and screens dump only
    /// Identifier and Event, and toasts add their four fields but no Buttons.
    /// </summary>
    private static bool is_visible(DumpEventType dump_event_type)
    {
        return dump_event_type == DumpEventType.Poll || DumpEventType.Show == dump_event_type;
    }

    private void Awake()
    {
        // When automation is off the component destroys itself, and the event subscriptions live
        // only in Start.
        if(!Singleton<Automation>.Instance.IsEnabled)
            Destroy(this);
    }

    private void Start()
    {      
        // Popups and screens are logged when their show and dismiss events fire, while toasts
        // subscribe to the tweens-finished events, so a toast is logged once its show or dismiss
        // animation has ended.
        PopupBase.on_popup_show_event += on_popup_show_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
        ToastBase.on_show_tweens_finished_event += on_toast_show_listener;
        ToastBase.on_dismiss_tweens_finished_event += on_toast_dismiss_listener;
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
    }

    private static void on_popup_show_listener(PopupBase popup)
    {
        // The popup is recorded before logging so a poll during or after this call already sees
        // it.
        s_popups.add_unique(popup);
        log_popup_data(popup, DumpEventType.Show);
    }

    /// <summary>
    /// Dismiss only logs; the popup stays in s_popups, and later polls drop it while its game
    /// object is inactive in the hierarchy.
    /// </summary>
    private static void on_popup_dismiss_listener(PopupBase popup)
    {
        log_popup_data(popup, DumpEventType.Dismiss);
    }

    private static void on_toast_show_listener(ToastBase toast)
    {
        // Recorded when the show tweens finish, not when the toast first appears.
        s_toasts.add_unique(toast);
        log_toast_data(toast, DumpEventType.Show);
    }

    private static void on_toast_dismiss_listener(ToastBase toast)
    {
        // Logs Identifier, Event and the toast fields; Buttons is left out because is_visible is
        // false for Dismiss.
        log_toast_data(toast, DumpEventType.Dismiss);
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
        // Recorded before logging, as with popups.
        s_screens.add_unique(screen);
        log_screen_data(screen, DumpEventType.Show);
    }

    private static void on_screen_dismiss_listener(ScreenBase screen)
    {
        // The screen stays in s_screens; only its Identifier and Event are logged.
        log_screen_data(screen, DumpEventType.Dismiss);
    }
    #region Poll
    /// <summary>
    /// Returns {"Popups": list}, one entry per recorded popup active in the hierarchy, in the order
    /// first shown; for example three popups shown and one later deactivated give two entries, each
    /// with Event "Poll". With none, the list is empty.
    /// </summary>
    public static Dictionary<string, object> poll_popups()
    {
        List<Dictionary<string, object>> popup_data = new List<Dictionary<string, object>>();
        for (int i = 0; i < s_popups.Count; i++)
        {
            PopupBase popup = s_popups[i];
            // Inactive popups are still in the list, so this check is what removes dismissed ones
            // from the poll.
            if (popup.gameObject.activeInHierarchy)
                popup_data.Add(get_popup_data(popup, DumpEventType.Poll));
        }
        Dictionary<string, object> dict = new Dictionary<string, object>
        {
            { "Popups", popup_data }
        };
        return dict;
    }

    /// <summary>
    /// Same shape as poll_popups, under the key "Toasts", for toasts active in the hierarchy.
    /// </summary>
    public static Dictionary<string, object> poll_toasts()
    {
        List<Dictionary<string, object>> toast_data = new List<Dictionary<string, object>>();
        for (int i = 0; i < s_toasts.Count; i++)
        {
            ToastBase toast = s_toasts[i];
            if (toast.gameObject.activeInHierarchy)
                toast_data.Add(get_toast_data(toast, DumpEventType.Poll));
        }
        Dictionary<string, object> dict = new Dictionary<string, object>
        {
            { "Toasts", toast_data }
        };
        return dict;
    }

    /// <summary>
    /// Same shape as poll_popups, under the key "Screens", for screens active in the hierarchy.
    /// </summary>
    public static Dictionary<string, object> poll_screens()
    {
        List<Dictionary<string, object>> screen_data = new List<Dictionary<string, object>>();
        for (int i = 0; i < s_screens.Count; i++)
        {
            ScreenBase screen = s_screens[i];
            if (screen.gameObject.activeInHierarchy)
                screen_data.Add(get_screen_data(screen, DumpEventType.Poll));
        }
        Dictionary<string, object> dict = new Dictionary<string, object>
        {
            { "Screens", screen_data }
        };
        return dict;
    }

    /// <summary>
    /// Returns {"Buttons": list} with the bottom HUD buttons followed by the top HUD buttons; no
    /// list of HUD objects is kept, so this reads UIManager directly.
    /// </summary>
    public static Dictionary<string, object> poll_hud()
    {
        Dictionary<string, object> hud_data = new Dictionary<string, object>
        {
            //HUD
            { "Buttons", get_hud_buttons() }
        };
        return hud_data;
    }
    #endregion

    #region Popup
    private static void log_popup_data(PopupBase popup, DumpEventType dump_event_type)
    {
        // Builds the same dictionary a poll would, but with the given Show or Dismiss event, and
        // logs it under the category "Popup".
        Automation.log("Popup", get_popup_data(popup, dump_event_type));
    }

    /// <summary>
    /// The type checks run in order and the first match wins. Only the else branch calls
    /// add_popup_base_data directly; the lucky event branch calls it itself, while fast travel and
    /// the gold offer build their own Buttons list so widget buttons get their own entries.
    /// </summary>
    private static Dictionary<string, object> get_popup_data(PopupBase popup, DumpEventType dump_event_type)
    {
        Dictionary<string, object> popup_data = new Dictionary<string, object>
        {
            { "Identifier", popup.ClassName },
            { "Event", DUMP_EVENT_TYPE[dump_event_type] }
        };
        // A popup matching none of the three special types gets only the base buttons.
        if (popup is PopupFastTravel)
            add_popup_fast_travel_data(popup_data, popup as PopupFastTravel, dump_event_type);
        else if(popup is PopupLuckyEvent)
            add_popup_lucky_event_data(popup_data, popup as PopupLuckyEvent, dump_event_type);
        else if(popup is PopupCurrencyGoldEmpireOffer)
            add_popup_currency_gold_empire_offer(popup_data, popup as PopupCurrencyGoldEmpireOffer, dump_event_type);                
        else
            add_popup_base_data(popup_data, popup, dump_event_type); //Popup Base
        return popup_data;
    }
    #endregion

    #region Toast

    private static void log_toast_data(ToastBase toast, DumpEventType dump_event_type)
    {
        // Logged under the category "Toast".
        Automation.log("Toast", get_toast_data(toast, dump_event_type));
    }

    private static Dictionary<string, object> get_toast_data(ToastBase toast, DumpEventType dump_event_type)
    {
        Dictionary<string, object> toast_data = new Dictionary<string, object>
        {
            { "Identifier", toast.ClassName },
            { "Event", DUMP_EVENT_TYPE[dump_event_type] }
        };
        // These four fields are set for every event, Dismiss included; Side is turned into its
        // name through the EnumCache.TOAST_SIDE table.
        toast_data["DismissByPopup"] = toast.DismissByPopup;
        toast_data["IgnoreCooldown"] = toast.IgnoreCooldown;
        toast_data["RemainingWait"] = toast.RemainingWait;
        toast_data["Side"] = EnumCache.TOAST_SIDE[toast.Side];
        // Buttons are read only while the toast is shown or polled.
        if (is_visible(dump_event_type))
            toast_data["Buttons"] = get_buttons_data(toast);
        return toast_data;
    }

    #endregion

    #region Screen

    private static void log_screen_data(ScreenBase screen, DumpEventType dump_event_type)
    {
        // Logged under the category "Screen".
        Automation.log("Screen", get_screen_data(screen, dump_event_type));
    }

    private static Dictionary<string, object> get_screen_data(ScreenBase screen, DumpEventType dump_event_type)
    {
        Dictionary<string, object> screen_data = new Dictionary<string, object>
        {
            { "Identifier", screen.ClassName },
            { "Event", DUMP_EVENT_TYPE[dump_event_type] }
        };

        // Shop screens write their own Buttons list, map screens write HUD instead of Buttons, and
        // only prestige screens get both their extra data and the base Buttons.
        if (screen is ScreenShop)
            add_screen_shop_data(screen_data, screen as ScreenShop, dump_event_type);
        else if (screen is ScreenMap)
            add_screen_map_data(screen_data, screen as ScreenMap, dump_event_type);
        else if (screen is ScreenPrestige)
        {
            // Prestige data goes under PrestigePerks and base data under Buttons, so the two calls
            // never overwrite each other.
            add_screen_prestige_data(screen_data, screen as ScreenPrestige, dump_event_type);
            add_screen_base_data(screen_data, screen, dump_event_type); //Screen Base
        }
        else
            add_screen_base_data(screen_data, screen, dump_event_type); //Screen Base
        return screen_data;
    }

    private static void add_screen_shop_data(Dictionary<string, object> data, ScreenShop screen_shop, DumpEventType dump_event_type)
    {
        // Nothing shop-specific, not even Buttons, is dumped on Dismiss.
        if (!is_visible(dump_event_type))
            return;

        UIScrollableBase scrollable_base;
        // The scroll view is read from the non-public m_scrollable_base field declared on
        // ScreenScrollable; each helper below returns an empty list when it is null.
        AutomationHelper.try_get_non_public_field(typeof(ScreenScrollable), screen_shop, "m_scrollable_base", out scrollable_base);
        // Available products
        data["AvailableProducts"] = get_available_shop_products(scrollable_base);
        // Products packs widgets
        data["VisibleProductsPack"] = get_visible_shop_products_pack(scrollable_base);
        // Products tier widgets
        data["VisibleProductsAdvisor"] = get_visible_shop_products_advisor(scrollable_base);
        // Products multiplier widgets
        data["VisibleProductsMultiplier"] = get_visible_shop_products_multiplier(scrollable_base);
        // Products currency premium widgets
        data["VisibleProductsCurrencyPremium"] = get_visible_shop_products_currency_premium(scrollable_base);

        //Shop Screen Buttons
        data["Buttons"] = get_screen_shop_buttons_data(screen_shop, scrollable_base);
    }

    /// <summary>
    /// Gets the buttons data for the scroll and the title bar
    /// </summary>
    /// <param name="screen_shop">The shop screen instance</param>
    /// <param name="scrollable_base">the scroll view or null if none is provided</param>
    /// <returns></returns>
    private static List<Dictionary<string, object>> get_screen_shop_buttons_data(ScreenShop screen_shop, UIScrollableBase scrollable_base)
    {
        // Without a scroll view the shop reports no screen buttons at all, not even title bar
        // ones.
        if (scrollable_base == null)
            return new List<Dictionary<string, object>>();
        Transform strip_container = scrollable_base.ScrollViewTransform;
        // Buttons of the whole screen minus those under the scroll view's transform, so product
        // buttons, which are reported inside the product widget entries, are not listed twice.
        UIButton[] buttons_in_screen = screen_shop.gameObject.get_sorted_component_list<UIButton>(false);
        UIButton[] buttons_in_strip_container = strip_container.GetComponentsInChildren<UIButton>();
        List<Dictionary<string, object>> screen_buttons_data = get_buttons_data(buttons_in_screen.remove(buttons_in_strip_container));
        return screen_buttons_data;
    }

    private static void add_screen_map_data(Dictionary<string, object> data, ScreenMap screen_map, DumpEventType dump_event_type)
    {
        // Only the visible kingdom and the HUD buttons are added; the map screen's own buttons are
        // not listed.
        if (!is_visible(dump_event_type))
            return;
        // Current Visible Kingdom of Map
        data["VisibleKingdomType"] = EnumCache.KINGDOM_TYPE[screen_map.VisibleKingdomType];
        // HUD
        data["HUD"] = get_hud_buttons();
    }

    private static void add_screen_prestige_data(Dictionary<string, object> data, ScreenPrestige screen_prestige, DumpEventType dump_event_type)
    {
        // Perks are dumped only for Poll and Show.
        if (!is_visible(dump_event_type))
            return;
        // Perks
        Dictionary<string, object> perks_data = new Dictionary<string, object>();
        // Only perks of the currently active lineage are listed.
        List<PerkPrestige> perks = PerkManager.get_perks(KingdomManager.ActiveLineage);
        foreach (PerkPrestige perk in perks)
        {
            // Accessibility
            Dictionary<string, object> perk_accessibility = new Dictionary<string, object>();
            // Perk is unlocked by the player
            perk_accessibility["IsAvailable"] = KingdomManager.is_lineage_available(perk.LineageType);
            // The same requirement object feeds both IsUnlocked and RequiredCurrency, so the two
            // values always agree.
            PlayerResourceChangeData required_currency = perk.get_requirement(true);
            perk_accessibility["IsUnlocked"] = PlayerResourceManager.has_amount(required_currency);
            // Perk required currency
            perk_accessibility["RequiredCurrency"] = required_currency.Amount;
            // Is perk purchased
            perk_accessibility["IsPurchased"] = perk.IsActive;
            // Perk cost
            perk_accessibility["CostAmount"] = perk.get_cost(true).Amount;

            // Perk Information
            Dictionary<string, object> perk_information = new Dictionary<string, object>();
            // Kingdom
            perk_information["PerkType"] = EnumCache.PERK_TYPE[perk.PerkType];
            // Perk target of
            Dictionary<string, object> perk_target_of = new Dictionary<string, object>();
            // Kingdom
            perk_target_of["KingdomType"] = EnumCache.KINGDOM_TYPE[perk.KingdomType];
            // Franchise Category
            perk_target_of["FranchiseCategory"] = EnumCache.FRANCHISE_CATEGORY[perk.FranchiseCategory];
            // Franchise Type
            perk_target_of["FranchiseType"] = EnumCache.FRANCHISE_TYPE[perk.FranchiseType];
            // The perk target is nested: kingdom, franchise category and franchise type, each
            // turned into its name through EnumCache.
            perk_information["TargetOfPerk"] = perk_target_of;
            // Perk Value
            perk_information["Value"] = perk.Value;

            // Perk information
            Dictionary<string, object> perk_info = new Dictionary<string, object>();
            // Each perk is reported as {"Accessibility": ..., "PerkInformation": ...}.
            perk_info["Accessibility"] = perk_accessibility;
            perk_info["PerkInformation"] = perk_information;

            // Perks are keyed by display name, so if two perks share one, the later perk
            // overwrites the earlier.
            perks_data[perk.DisplayName] = perk_info;
        }
        data["PrestigePerks"] = perks_data;
    }

    /// <summary>
    /// Adds the data from the screen base in the Dictionary
    /// </summary>
    /// <param name="data">The Dictionary that will have the new data added to it</param>
    /// <param name="screen_base">The screen base that we are reading the data from</param>
    /// <param name="dump_event_type">The type of event that triggered this</param>
    private static void add_screen_base_data(Dictionary<string, object> data, ScreenBase screen_base, DumpEventType dump_event_type)
    {
        // On Dismiss no Buttons key is written.
        if (!is_visible(dump_event_type))
            return;
        data["Buttons"] = get_buttons_data(screen_base);
    }
    #endregion

    #region Popups Extra Data
    private static void add_popup_fast_travel_data(Dictionary<string,object> data, PopupFastTravel popup, DumpEventType dump_event_type)
    {
        // Nothing is added on Dismiss, not even Buttons.
        if (!is_visible(dump_event_type))
            return;
        // Buttons are collected in three passes: kingdom widget buttons, then lineage widget
        // buttons, then every other button in the popup. For example with 4 kingdom buttons, 2
        // lineage buttons and 9 buttons in the popup, the last pass reports the remaining 3, and
        // each button appears once.
        List<Dictionary<string, object>> all_buttons_data = new List<Dictionary<string, object>>();
        UIButton[] kingdoms_buttons;
        // The out arrays are used only to exclude these buttons in the final pass; they come back
        // empty if the widget field cannot be read.
        add_widget_fast_travel_kingdom_buttons(all_buttons_data, popup, out kingdoms_buttons);
        UIButton[] lineages_buttons;
        add_widget_fast_travel_lineage_buttons(all_buttons_data, popup, out lineages_buttons);
        // The remaining buttons keep their game object names as identifiers, unlike the widget
        // buttons, which are named after their kingdom or lineage.
        all_buttons_data.AddRange(get_buttons_data(button_diff(popup, kingdoms_buttons, lineages_buttons)));
        data["Buttons"] = all_buttons_data;
    }

    private static void add_popup_lucky_event_data(Dictionary<string,object> data, PopupLuckyEvent popup, DumpEventType dump_event_type)
    {
        // The labels are skipped on Dismiss along with the buttons.
        if (!is_visible(dump_event_type))
            return;
        // Base buttons are added first, then the label texts as extra top-level keys.
        add_popup_base_data(data, popup, dump_event_type);
        // Each of the three named labels is stored under its own name; if several labels share a
        // name, the last one found wins.
        foreach (UILabel label in popup.transform.GetComponentsInChildren<UILabel>())
        {
            switch (label.name)
            {
                case "LabelFlavor":
                case "LabelEventValue":
                case "LabelDuration":
                    data[label.name] = label.text;
                    break;
                default:
                    break;
            }
        }
    }

    private static void add_popup_currency_gold_empire_offer(Dictionary<string, object> data, PopupCurrencyGoldEmpireOffer popup, DumpEventType dump_event_type)
    {
        // The Products, Pack and Buttons keys are all set at the end, so either early return below
        // leaves the dictionary with Identifier and Event only.
        if (!is_visible(dump_event_type))
            return;
        WidgetProductBase[] widgets_product;
        // The product widgets are read from the non-public m_widgets_product field declared on
        // PopupProducts.
        AutomationHelper.try_get_non_public_field(typeof(PopupProducts), popup, "m_widgets_product", out widgets_product);
        if (widgets_product == null)
            return;
        List<UIButton> buttons = new List<UIButton>();
        List<Dictionary<string, object>> products = new List<Dictionary<string, object>>();
        for (int i = 0; i < widgets_product.Length; i++)
        {
            // Each widget is cast directly, so every element must be a WidgetProductPlayerResource
            // or the cast throws.
            WidgetProductPlayerResource widget_product = (WidgetProductPlayerResource) widgets_product[i];
            ProductStandardPlayerResource player_resource = widget_product.Product;
            PlayerResourceChangeData price = player_resource.Price;
            PlayerResourceChangeData amount = player_resource.Amount;
            UIButton[] widget_buttons = widget_product.GetComponentsInChildren<UIButton>();
            // The widget's buttons are kept so the final popup Buttons list can leave them out.
            buttons.AddRange(widget_buttons);
            products.Add(new Dictionary<string, object>
            {
                {"UniqueID", player_resource.UniqueID},
                {"DisplayName", player_resource.DisplayName},
                {"AmountResource", EnumCache.PLAYER_RESOURCE_TYPE[amount.PlayerResourceType]},
                {"Amount", amount.Amount},
                {"PriceResource", EnumCache.PLAYER_RESOURCE_TYPE[price.PlayerResourceType]},
                {"Price", price.Amount},
                {"Buttons", get_buttons_data(widget_buttons)},
            });
        }

        WidgetProductPack widget_product_pack;
        // The pack widget is read from the non-public m_widget_pack_product field on
        // PopupCurrencyGoldEmpireOffer; if it is missing, the products gathered above are not
        // written.
        AutomationHelper.try_get_non_public_field(typeof(PopupCurrencyGoldEmpireOffer), popup, "m_widget_product_pack",  out widget_product_pack);
        if (widget_product_pack == null)
            return;
        UIButton[] widget_product_pack_buttons;
        Dictionary<string, object> product_pack = get_widget_product_pack_data(widget_product_pack, out widget_product_pack_buttons);
        // Popup-level buttons are all child buttons minus the product and pack widget buttons,
        // which are already reported inside Products and Pack.
        List<Dictionary<string, object>> popup_buttons = get_buttons_data(button_diff(popup, buttons, widget_product_pack_buttons));

        data["Products"] = products;
        data["Pack"] = product_pack;
        data["Buttons"] = popup_buttons;
    }
    #endregion

    #region Additional Data

    /// <summary>
    /// Takes every UIButton under the behaviour through GetComponentsInChildren and removes those
    /// in any of the given lists; called with no lists, it returns every button.
    /// </summary>
    private static UIButton[] button_diff(MonoBehaviour mono_behaviour, params IList<UIButton>[] buttons_to_remove)
    {
        UIButton[] all_buttons = mono_behaviour.GetComponentsInChildren<UIButton>();
        return all_buttons.remove(buttons_to_remove);
    }

    private static void add_widget_fast_travel_kingdom_buttons(List<Dictionary<string, object>> buttons_data, PopupFastTravel popup, out UIButton[] buttons)
    {
        List<UIButton> widget_buttons_data = new List<UIButton>();
        // Assigned before any early return so the caller always gets an array to exclude, empty
        // when the widget field cannot be read.
        buttons = new UIButton[0];
        WidgetFastTravelKingdom[] widgets_kingdom;
        if (!AutomationHelper.try_get_non_public_field(typeof(PopupFastTravel), popup, "m_widgets_kingdom", out widgets_kingdom))
            return;
        if (widgets_kingdom == null)
            return;
        for (int i = 0; i < widgets_kingdom.Length; i++)
        {
            WidgetFastTravelKingdom widget = widgets_kingdom[i];
            KingdomType kingdom_type;
            // Widgets whose m_kingdom field cannot be read, or whose game object is inactive in
            // the hierarchy, are skipped entirely.
            if (!AutomationHelper.try_get_non_public_field(typeof(WidgetFastTravelKingdom), widget, "m_kingdom", out kingdom_type) || !widget.gameObject.activeInHierarchy)
                continue;
            // Only the first UIButton under each widget is taken, and it is reported with the
            // kingdom type name as its Identifier.
            UIButton widget_button = widget.GetComponentInChildren<UIButton>();
            widget_buttons_data.Add(widget_button);
            Dictionary<string, object> widget_buttons_datum = get_button_data(widget_button, EnumCache.KINGDOM_TYPE[kingdom_type]);
            buttons_data.Add(widget_buttons_datum);
        }
        buttons = widget_buttons_data.ToArray();
    }

    private static void add_widget_fast_travel_lineage_buttons(List<Dictionary<string, object>> buttons_data, PopupFastTravel popup, out UIButton[] buttons)
    {
        List<UIButton> widget_buttons_data = new List<UIButton>();
        // Assigned up front for the same reason as in the kingdom version.
        buttons = new UIButton[0];
        WidgetFastTravelLineage[] widgets_lineage;
        if (!AutomationHelper.try_get_non_public_field(typeof (PopupFastTravel), popup, "m_widgets_lineage", out widgets_lineage))
            return;
        if (widgets_lineage == null)
            return;
        for (int i = 0; i < widgets_lineage.Length; i++)
        {
            WidgetFastTravelLineage widget = widgets_lineage[i];
            // Unlike the kingdom version, widgets are not checked for being active here.
            LineageType lineage_type = widget.LineageType;
            UIButton widget_button;
            // The travel button is read from the non-public m_button_travel field rather than
            // searched for; widgets where that read fails are skipped.
            if(!AutomationHelper.try_get_non_public_field(typeof(WidgetFastTravelLineage), widget, "m_button_travel", out widget_button))
                continue;
            widget_buttons_data.Add(widget_button);
            // Identifier is the lineage type name from EnumCache.LINEAGE_TYPE.
            Dictionary<string, object> widget_buttons_datum = get_button_data(widget_button, EnumCache.LINEAGE_TYPE[lineage_type]);
            buttons_data.Add(widget_buttons_datum);
        }
        buttons = widget_buttons_data.ToArray();
    }

    private static void add_popup_base_data(Dictionary<string,object> data, PopupBase popup, DumpEventType dump_event_type)
    {
        // On Dismiss no Buttons key is written.
        if (!is_visible(dump_event_type))
            return;
        data["Buttons"] = get_buttons_data(popup);
    }

    /// <summary>
    /// Gets the available shop product names
    /// </summary>
    /// <param name="scrollable_base"></param>
    /// <returns>The list of available products in the scroll view or an empty list if none is provided</returns>
    private static List<string> get_available_shop_products(UIScrollableBase scrollable_base)
    {
        // Names come from the scroll view's Data items rather than from its widgets, unlike the
        // Visible* lists below.
        List<string> list = new List<string>();

        if (scrollable_base == null || scrollable_base.Data == null)
            return list;
        
        foreach (ISortable item in scrollable_base.Data)
        {
            // Only WidgetScrollableShop.WidgetData items carry products; other item types are
            // skipped.
            WidgetScrollableShop.WidgetData data = item as WidgetScrollableShop.WidgetData;
            if (data == null)
                continue;
            List<ProductBase> products = data.Products;
            for (int i = 0; i < products.Count; i++)
            {
                ProductBase product = products[i];
                string product_name;
                // The non-public m_display_name is preferred; DisplayName is used when that read
                // fails or yields null or empty.
                if (!AutomationHelper.try_get_non_public_field(typeof(ProductBase), product, "m_display_name", out product_name) || string.IsNullOrEmpty(product_name))
                    product_name = product.DisplayName;
                list.Add(product_name);
            }
        }
        return list;
    }

    /// <summary>
    /// Gets the list of pack widgets data that are visible
    /// </summary>
    /// <param name="scrollable_base"></param>
    /// <returns>The list of visible pack widgets data in the screen shop</returns>
    private static List<Dictionary<string, object>> get_visible_shop_products_pack(UIScrollableBase scrollable_base)
    {
        // Products pack widgets
        List<WidgetProductPack> product_pack_widgets = get_visible_shop_widgets<WidgetProductPack>(scrollable_base);
        // Products pack widgets data 
        List<Dictionary<string, object>> products_pack_widget_data = get_widgets_product_pack_data(product_pack_widgets);

        return products_pack_widget_data;
    }

    /// <summary>
    /// One dictionary per widget, in the same order; non-pack products give empty dictionaries that
    /// are still added.
    /// </summary>
    private static List<Dictionary<string, object>> get_widgets_product_pack_data(List<WidgetProductPack> widgets)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        for (int i = 0; i < widgets.Count; i++)
        {
            WidgetProductPack widget = widgets[i];
            Dictionary<string, object> pack_widget_data_dict = get_widget_product_pack_data(widget);
            list.Add(pack_widget_data_dict);
        }

        return list;
    }

    private static Dictionary<string, object> get_widget_product_pack_data(WidgetProductPack widget)
    {
        // Overload for callers that don't need the widget's buttons; the out array is thrown away.
        UIButton[] _;
        return get_widget_product_pack_data(widget, out _);
    }

    private static Dictionary<string, object> get_widget_product_pack_data(WidgetProductPack widget, out UIButton[] buttons)
    {
        // Starts empty so a non-pack product returns with no buttons and an empty dictionary.
        buttons = new UIButton[0];
        Dictionary<string, object> pack_widget_data_dict = new Dictionary<string, object>();

        ProductIAPCurrencyPremium product = widget.Product as ProductIAPCurrencyPremium;
        // Products that are neither a pack nor a starter pack are skipped and produce an empty
        // dictionary.
        if (!product.IsPack && !product.IsStarterPack)
            return pack_widget_data_dict;
            
        List<Dictionary<string, object>> Gifts = new List<Dictionary<string, object>>();
        // Get the pack gifts data
        List<GiftWithPurchase> gifts = product.Gifts;
        for (int j = 0; j < gifts.Count; j++)
        {
            GiftWithPurchase gift = gifts[j];
            // Only gifts of type Pack are listed. Each of their player resources becomes its own
            // entry, so one Pack gift holding gold and gems gives two entries.
            if (gift.GiftWithPurchaseType != GiftWithPurchaseType.Pack)
                continue;
            List<PlayerResourceChangeData> player_resources = gift.fetch_player_resources();
            for (int k = 0; k < player_resources.Count; k++)
            {
                PlayerResourceChangeData resource = player_resources[k];
                Dictionary<string, object> pack_widget_data_gifts_data = new Dictionary<string, object>
                {
                    {"Type", EnumCache.PLAYER_RESOURCE_TYPE[resource.PlayerResourceType]},
                    {"Amount", resource.Amount}
                };
                Gifts.Add(pack_widget_data_gifts_data);
            }
        }
        // The buttons are set only after the gift loop, both for the Buttons key and for the
        // caller's out array.
        buttons = widget.GetComponentsInChildren<UIButton>();
        // Starter packs use the StarterPack timer; every other pack uses the timer on
        // ProductManager.
        double time_remaining = product.IsStarterPack ? StarterPack.SecondsRemaining : ProductManager.SecondsRemainingPacks;
        pack_widget_data_dict.Add("DisplayName", product.DisplayName);
        // Same get_amount call and arguments as the currency premium list below.
        pack_widget_data_dict.Add("ItemAmount", product.get_amount(PlayerResourceType.CurrencyPremium, true, true));
        pack_widget_data_dict.Add("DisplayPrice", product.DisplayPrice);
        pack_widget_data_dict.Add("SecondsRemaining", time_remaining);
        pack_widget_data_dict.Add("Gifts", Gifts);
        pack_widget_data_dict.Add("Buttons", get_buttons_data(buttons));
        
        return pack_widget_data_dict;
    }

    private static List<Dictionary<string, object>> get_visible_shop_products_advisor(UIScrollableBase scrollable_base)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        List<WidgetProductShopAdvisor> product_advisor_widgets = get_visible_shop_widgets<WidgetProductShopAdvisor>(scrollable_base);
        for (int i = 0; i < product_advisor_widgets.Count; i++)
        {
            WidgetProductShopAdvisor widget = product_advisor_widgets[i];
            // The product is read with an as cast; advisor products without an advisor are
            // skipped.
            ProductShopAdvisor product = widget.Product as ProductShopAdvisor;
            AdvisorBase advisor = product.Advisor;
            if (advisor == null)
                continue;
            // The lineage is turned into its name through EnumCache.LINEAGE_TYPE, and the price is
            // the amount of the product's Price.
            Dictionary<string, object> widget_data_dict = new Dictionary<string, object>
                {
                    {"DisplayName", advisor.DisplayName},
                    {"Lineage", EnumCache.LINEAGE_TYPE[advisor.LineageType]},
                    {"Price", product.Price.Amount },
                    {"Buttons", get_buttons_data(widget)}
                };
            list.Add(widget_data_dict);
        }
        return list;
    }

    private static List<Dictionary<string, object>> get_visible_shop_products_multiplier(UIScrollableBase scrollable_base)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        // The widgets are those in each shop strip's m_widgets_shop field.
        List<WidgetProductShop> product_multiplier_widgets = get_visible_shop_widgets<WidgetProductShop>(scrollable_base);
        for (int i = 0; i < product_multiplier_widgets.Count; i++)
        {
            WidgetProductShop widget = product_multiplier_widgets[i];
            ProductShop product = widget.Product;
            Dictionary<string, object> widget_data_dict = new Dictionary<string, object>
                {
                    {"DisplayName", product.DisplayName},
                    {"Price", product.Price.Amount},
                    {"Buttons", get_buttons_data(widget)}
                };
            list.Add(widget_data_dict);
        }
        return list;
    }

    private static List<Dictionary<string, object>> get_visible_shop_products_currency_premium(UIScrollableBase scrollable_base)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        List<WidgetProductIAP> product_iap_widgets = get_visible_shop_widgets<WidgetProductIAP>(scrollable_base);
        for (int i = 0; i < product_iap_widgets.Count; i++)
        {
            WidgetProductIAP widget = product_iap_widgets[i];
            // IAP widgets whose product is not a ProductIAPCurrencyPremium are skipped.
            if (!(widget.Product is ProductIAPCurrencyPremium))
                continue;
            ProductIAPCurrencyPremium product = (ProductIAPCurrencyPremium)widget.Product;
            Dictionary<string, object> widget_data_dict = new Dictionary<string, object>
                {
                    {"Variant", EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[product.ProductVariant]},
                    {"ItemAmount", product.get_amount(PlayerResourceType.CurrencyPremium, true, true)},
                    {"DisplayPrice", product.DisplayPrice},
                    {"Buttons", get_buttons_data(widget)}
                };
            list.Add(widget_data_dict);
        }
        return list;
    }

    private static List<Dictionary<string, object>> get_hud_buttons()
    {
        // Bottom HUD buttons come before top HUD buttons in the result.
        List<Dictionary<string, object>> buttons_data = new List<Dictionary<string, object>>();

        //Hud Bottom
        buttons_data.AddRange(get_buttons_data(UIManager.HUDBottom));
        //Hud Top
        buttons_data.AddRange(get_buttons_data(UIManager.HUDTop));

        return buttons_data;
    }

    /// <summary>
    /// The Transform and MonoBehaviour overloads both go through the GameObject overload, so they
    /// use the same button lookup.
    /// </summary>
    private static List<Dictionary<string, object>> get_buttons_data(Transform transform)
    {
        return get_buttons_data(transform.gameObject);
    }

    private static List<Dictionary<string, object>> get_buttons_data(MonoBehaviour script)
    {
        return get_buttons_data(script.gameObject);
    }

    private static List<Dictionary<string, object>> get_buttons_data(GameObject game_object)
    {
        // Buttons are found through get_sorted_component_list with false, as in
        // get_screen_shop_buttons_data.
        UIButton[] script_buttons = game_object.get_sorted_component_list<UIButton>(false);
        return get_buttons_data(script_buttons);
    }

    /// <summary>
    /// One entry per button, in array order; an empty array gives an empty list.
    /// </summary>
    private static List<Dictionary<string, object>> get_buttons_data(UIButton[] buttons)
    {
        /* For Each button, get button identifier and coordinates */
        List<Dictionary<string, object>> buttons_data = new List<Dictionary<string, object>>();
        for (int i = 0; i < buttons.Length; i++)
        {
            UIButton button = buttons[i];
            Dictionary<string, object> button_data = get_button_data(button);
            buttons_data.Add(button_data);
        }
        return buttons_data;
    }

    private static Dictionary<string,object> get_button_data(UIButton button, string identifier_override = null)
    {
        Transform t = button.transform;
        // A given override, such as a kingdom or lineage name, replaces the game object name.
        string identifier = identifier_override ?? t.gameObject.name;
        // WorldToScreenPoint returns a Vector3; assigning it to a Vector2 drops the depth.
        Vector2 screen_pos = UIManager.Camera2D.WorldToScreenPoint(t.position);
        // Screen pixels are converted to device coordinates through DeviceUtilities, and the
        // result is stored as a two-element [x, y] float list.
        Vector2 device_position = DeviceUtilities.transform_unity_to_device_coordinates(screen_pos);
        Dictionary<string, object> button_data_dict = new Dictionary<string, object>
            {
                //Button Name
                {"Identifier", identifier},
                //Is Button interactable
                {"IsAvailable", button.IsAvailable},
                //Screen Coordinates
                {"ScreenPosition", new List<float> {device_position.x, device_position.y}}
            };
        return button_data_dict;
    }

    /// <summary>
    /// Gets the widgets from an scroll view that are visible in the screen
    /// </summary>
    /// <param name="scrollable_base">The scroll view component</param>
    /// <returns>The Inner Widgets that contains the products for shop scroll view or an empty list if none is provided</returns>
    private static List<T> get_visible_shop_widgets<T>(UIScrollableBase scrollable_base) where T : WidgetProductBase
    {
        // Returns an empty list when there is no scroll view or it has no widgets.
        List<T> widgets = new List<T>();

        if (scrollable_base == null || scrollable_base.Widgets == null)
            return widgets;

        foreach (WidgetScrollable item in scrollable_base.Widgets)
        {
            WidgetScrollableShop widget_scrollable_shop = item as WidgetScrollableShop;
            // Only active WidgetScrollableShop strips are searched; other scroll items are
            // ignored.
            if (widget_scrollable_shop == null || !widget_scrollable_shop.gameObject.activeInHierarchy)
                continue;

            // The types are compared exactly, not by inheritance, so T must be one of the four
            // types below; any other T gives an empty list.
            if (typeof(WidgetProductShopAdvisor) == typeof(T))
            {
                WidgetProductShopAdvisor[] widgets_advisor;
                // Each branch reads a non-public array on the strip and keeps entries that are not
                // null and have Data; a strip whose field is null is skipped.
                AutomationHelper.try_get_non_public_field(typeof(WidgetScrollableShop), widget_scrollable_shop, "m_widgets_advisor", out widgets_advisor);
                if (widgets_advisor == null)
                    continue;
                for (int i = 0; i < widgets_advisor.Length; i++)
                {
                    WidgetProductShopAdvisor w = widgets_advisor[i];
                    // w as T cannot fail here, because T has just been checked to be this type.
                    if (w != null && w.Data != null)
                        widgets.Add(w as T);
                }
            }
            else if (typeof(WidgetProductIAP) == typeof(T))
            {
                WidgetProductIAP[] widgets_iap;
                AutomationHelper.try_get_non_public_field(typeof(WidgetScrollableShop), widget_scrollable_shop, "m_widgets_iap", out widgets_iap);
                if (widgets_iap == null)
                    continue;
                for (int i = 0; i < widgets_iap.Length; i++)
                {
                    WidgetProductIAP w = widgets_iap[i];
                    if (w != null && w.Data != null)
                        widgets.Add(w as T);
                }
            }
            else if (typeof(WidgetProductShop) == typeof(T))
            {
                WidgetProductShop[] widgets_shop;
                AutomationHelper.try_get_non_public_field(typeof(WidgetScrollableShop), widget_scrollable_shop, "m_widgets_shop", out widgets_shop);
                if (widgets_shop == null)
                    continue;
                for (int i = 0; i < widgets_shop.Length; i++)
                {
                    WidgetProductShop w = widgets_shop[i];
                    if (w != null && w.Data != null)
                        widgets.Add(w as T);
                }
            }
            else if (typeof(WidgetProductPack) == typeof(T))
            {
                WidgetProductPack pack02;
                // Packs are held in two separate fields, not an array; the 02 pack is added before
                // the 03 pack, each only when present and holding Data.
                AutomationHelper.try_get_non_public_field(typeof(WidgetScrollableShop), widget_scrollable_shop, "m_widget_pack_02", out pack02);
                WidgetProductPack pack03;
                AutomationHelper.try_get_non_public_field(typeof(WidgetScrollableShop), widget_scrollable_shop, "m_widget_pack_03", out pack03);
                if (pack02 != null && pack02.Data != null)
                    widgets.Add(pack02 as T);
                if (pack03 != null && pack03.Data != null)
                    widgets.Add(pack03 as T);
            }
        }
        // Widgets from every active strip are combined in strip order.
        return widgets;
    }
    #endregion
}
