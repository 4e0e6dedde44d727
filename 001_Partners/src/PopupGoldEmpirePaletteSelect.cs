/*
 * Palette picker for a franchise building. The gilded tier derived from the franchise's gilded
 * level decides which palette buttons are available and which lock overlays show. Clicking a
 * button sets the franchise's ActivePalette to the button's array index cast to PaletteType, and
 * refresh then updates the preview, the selection markers, the locks and the label. Button order
 * in m_buttons_palette therefore has to match the PaletteType values, while the marker and lock
 * arrays are indexed through PALETTE_INDEX and TIER_TYPE_INDEX.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGoldEmpirePaletteSelect : PopupBase
{
    /// <summary>
    /// Maps each palette to its slot in m_displays_selected. A palette missing from this table
    /// makes the lookup in refresh throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<PaletteType, int> PALETTE_INDEX = new Dictionary<PaletteType, int>
    {
        { PaletteType.Default, 0 },
        { PaletteType.Gold, 1 },
        { PaletteType.Platinum, 2 }
    };

    /// <summary>
    /// Maps a tier to the highest unlocked button index. Gold gives 1, so buttons 0 and 1 are
    /// available and only slot 2 shows a lock, while Invalid gives -1 and locks every slot.
    /// </summary>
    private readonly Dictionary<TierType, int> TIER_TYPE_INDEX = new Dictionary<TierType, int>
    {
        { TierType.Invalid, -1 },
        { TierType.None, 0 },
        { TierType.Gold, 1 },
        { TierType.Platinum, 2 }
    };
    
    [SerializeField]
    private WidgetWorldObjectBuilding m_widget_building;

    [SerializeField]
    private UILabel m_label_franchise_name;

    [SerializeField]
    private UILabel m_label_palette;

    [SerializeField]
    private WidgetIcon2D m_icon_franchise;

    [SerializeField]
    private UIButton[] m_buttons_palette;

    [SerializeField]
    private GameObject[] m_displays_lock;

    [SerializeField]
    private GameObject[] m_displays_selected;

    private BuildingFranchise m_franchise;

    // PopupBase (abstract) Interface

    public override void show(params object[] args)
    {
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get<BuildingFranchise>(args), args);
        }
    }

    // Event Handlers

    public void on_gold_empire_click()
    {
        dismiss();
        ScreenManager.show<ScreenGoldEmpire>();
    }

    public void on_palette_click()
    {
        // The button's array index is cast straight to PaletteType, and a sender outside the array
        // gives -1. The cast value is rejected only when it equals PaletteType.Invalid.
        PaletteType palette = (PaletteType)Array.IndexOf(m_buttons_palette, UIButton.current);

        if (palette == PaletteType.Invalid)
        {
            return;
        }

        m_franchise.ActivePalette = palette;
        refresh();
    }

    public void on_palette_unavailable_click()
    {
        // The index only confirms that the sender is one of the palette buttons before the
        // locked-info widget opens at that button.
        int index = Array.IndexOf(m_buttons_palette, UIButton.current);

        if (index < 0)
        {
            return;
        }

        show_widget_unavailable_info(UIButton.current.transform, Localization.Get("DESCRIPTION_LOCKED_GOLD_EMPIRE"));
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        m_widget_building.populate(m_franchise);
        m_icon_franchise.change_sprite(m_franchise.Definition.SpriteIcon);
        UIHelper.set_value(m_label_franchise_name, m_franchise.DisplayName);

        // The tier is computed again in refresh, and both places use the same TIER_TYPE_INDEX
        // rule.
        TierType tier_active = m_franchise.Definition.get_gilded_tier(m_franchise.GildedLevel);

        for (int i = 0; i < m_buttons_palette.Length; ++i)
        {
            // Button i is available when the tier index is at least i, which is the complement of
            // the lock rule in refresh.
            m_buttons_palette[i].IsAvailable = (TIER_TYPE_INDEX[tier_active] >= i);
        }

        refresh();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        m_franchise = null;
        m_widget_building.populate(null);
    }

    // Member Functions

    private void invoke_show(BuildingFranchise franchise, params object[] args)
    {
        m_franchise = franchise;

        if (m_franchise == null)
        {
            return;
        }

        base.show(args);
    }

    private void refresh()
    {
        // Guards calls that arrive after on_dismiss_start has cleared the franchise.
        if (m_franchise == null)
        {
            return;
        }

        m_widget_building.set_palette(m_franchise.ActivePalette);

        for (int i = 0; i < m_displays_selected.Length; ++i)
        {
            NGUITools.SetActive(m_displays_selected[i], PALETTE_INDEX[m_franchise.ActivePalette] == i);
        }

        TierType tier_active = m_franchise.Definition.get_gilded_tier(m_franchise.GildedLevel);

        for (int i = 0; i < m_displays_lock.Length; ++i)
        {
            // A lock shows for slot i exactly when button i is unavailable.
            NGUITools.SetActive(m_displays_lock[i], TIER_TYPE_INDEX[tier_active] < i);
        }

        string palette_label = string.Empty;

        switch (m_franchise.ActivePalette)
        {
            case PaletteType.Default: palette_label = "PHRASE_PALETTE_EQUIPPED_00"; break;
            case PaletteType.Gold: palette_label = "PHRASE_PALETTE_EQUIPPED_01"; break;
            case PaletteType.Platinum: palette_label = "PHRASE_PALETTE_EQUIPPED_02"; break;
        }

        // A palette outside the three cases leaves the key empty and blanks the label instead of
        // looking up a phrase.
        UIHelper.set_value(m_label_palette, string.IsNullOrEmpty(palette_label) ? string.Empty : Localization.Get(palette_label));
    }
}
