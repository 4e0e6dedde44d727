/*
 * Announces a newly unlocked palette for a franchise building. show takes a BuildingFranchise and
 * opens only when it is not null. On show it plays a sound, previews the building and names the
 * franchise's active palette. Dismissing clears the franchise reference and the widget.
 */
using UnityEngine;

public class PopupGoldEmpirePaletteReveal : PopupBase
{
    [SerializeField]
    private UILabel m_label_palette;

    [SerializeField]
    private WidgetWorldObjectBuilding m_widget_building;

    private BuildingFranchise m_franchise;

    // PopupBase (abstract) Interface

    public override void show(params object[] args)
    {
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get<BuildingFranchise>(args), args);
        }
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        SoundManager.play_sound(SoundType.UIGildedPaletteReveal);

        m_widget_building.populate(m_franchise);
        // m_franchise is non-null here because invoke_show calls base.show only for a non-null
        // franchise.
        UIHelper.set_loc(m_label_palette, "PHRASE_PALETTE_UNLOCKED", StringDefinitions.DISPLAY_NAMES_PALETTE[m_franchise.ActivePalette]);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Clearing both releases the franchise after dismissal, so the next show must supply a new
        // one.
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
}
