/*
 * Base for tutorial overlays. When shown, it can block input on the HUDs, the toaster, the top
 * popup and the top screen, hide the bottom HUD or the map widgets and duck the music; it always
 * suppresses taps and raises a faded background. on_dismiss_start undoes each of these using the
 * same flags. After dismissal it raises a static event and destroys its own game object, so each
 * instance is shown only once. An optional interaction object is switched on after a delay and
 * checked on every UI refresh, and the tutorial is dismissed when that object leaves the vertical
 * range.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class TutorialBase : UIBase
{
    /// <summary>
    /// Raised from sealed overrides, so subclasses cannot suppress these events.
    /// </summary>
    public static event Action<TutorialBase> on_tutorial_show_event;
    public static event Action<TutorialBase> on_tutorial_dismiss_event;

    /// <summary>
    /// Each flag is read again in on_dismiss_start to undo what on_show_start did, so changing one
    /// while the tutorial is shown would leave the two sides unbalanced.
    /// </summary>
    [SerializeField] protected bool m_disable_ui;
    [SerializeField] protected bool m_dismisses_on_hardware;
    [SerializeField] protected bool m_duck_music;
    [SerializeField] protected bool m_hide_hud_bottom;
    [SerializeField] protected bool m_hide_map_widgets;
    [SerializeField] protected GameObject m_interaction;
    /// <summary>
    /// In seconds. Above zero, activation is delayed with wait_to_call; zero activates at once; a
    /// negative value leaves the object as it was authored.
    /// </summary>
    [SerializeField] protected float m_interaction_delay;
    [SerializeField] protected FadedBackgroundType m_faded_background_type = FadedBackgroundType.Tutorial;

    public FadedBackgroundType FadedBackgroundType { get { return m_faded_background_type; } }

    /// <summary>
    /// A tutorial that does not dismiss on hardware back reports that it did not handle the press,
    /// instead of absorbing it.
    /// </summary>
    public override bool navigate_backwards()
    {
        // Should return false if m_dismisses_on_hardware is false to prevent blocking hardware back
        return m_dismisses_on_hardware && base.navigate_backwards();
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        
        if(m_interaction != null)
        {
            if(m_interaction_delay > 0.0f)
            {
                // Hidden first so that the object cannot be used before the delay runs out.
                NGUITools.SetActive(m_interaction, false);
                GameHelper.wait_to_call(this, set_interaction_active, m_interaction_delay, false);
            }
            else if(m_interaction_delay == 0.0f)
            {
                set_interaction_active();
            }
        }
        
        if(m_disable_ui)
        {
            if(UIManager.is_active<HUDBottom>())
            {
                UIManager.HUDBottom.disable_input(this);
            }
            
            if(UIManager.is_active<HUDTop>())
            {
                UIManager.HUDTop.disable_input(this);
            }
            
            if(UIManager.is_active<Toaster>())
            {
                UIManager.Toaster.disable_input(this);
            }
            
            // Passing this tutorial as the requester lets on_dismiss_start re-enable input for the
            // same requester on each target.
            PopupManager.toggle_input_top_popup(this, false);
            ScreenManager.toggle_input_top_screen(this, false);
        }
        
        if(m_hide_hud_bottom)
        {
            UIManager.HUDBottom.dismiss();
        }
        
        if(m_hide_map_widgets)
        {
            ScreenMap screen_map = ScreenManager.get<ScreenMap>();
            if(screen_map != null)
            {
                screen_map.toggle_widgets_on_sockets(false);
            }
        }
        
        if(m_duck_music)
        {
            SoundManager.duck_music(0.0f);
        }
        
        TapManager.IsSupressed = true;
        
        UIManager.enable_faded_background(this, FadedBackgroundType, false);
    }

    /// <summary>
    /// Sealed so that every tutorial raises the show event.
    /// </summary>
    protected sealed override void on_show_complete()
    {
        if(on_tutorial_show_event != null)
        {
            on_tutorial_show_event(this);
        }
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        
        if(m_disable_ui)
        {
            if(UIManager.is_active<HUDBottom>())
            {
                UIManager.HUDBottom.enable_input(this);
            }
            
            if(UIManager.is_active<HUDTop>())
            {
                UIManager.HUDTop.enable_input(this);
            }
            
            if(UIManager.is_active<Toaster>())
            {
                UIManager.Toaster.enable_input(this);
            }
            
            PopupManager.toggle_input_top_popup(this, true);
            ScreenManager.toggle_input_top_screen(this, true);
        }
        
        if(m_hide_hud_bottom)
        {
            UIManager.HUDBottom.show();
        }
        
        if(m_hide_map_widgets)
        {
            ScreenMap screen_map = ScreenManager.get<ScreenMap>();
            if(screen_map != null)
            {
                screen_map.toggle_widgets_on_sockets(true);
            }
        }
        
        if(m_duck_music)
        {
            SoundManager.lift_music(0.0f);
        }
        
        TapManager.IsSupressed = false;
        
        UIManager.disable_faded_background(this, FadedBackgroundType, false);
    }

    /// <summary>
    /// The object is destroyed after the event is raised, so listeners still get a live instance.
    /// </summary>
    protected sealed override void on_dismiss_complete()
    {
        base.on_dismiss_complete();
        
        if(on_tutorial_dismiss_event != null)
        {
            on_tutorial_dismiss_event(this);
        }
        
        Destroy(gameObject);
    }

    /// <summary>
    /// After a game state load, a tutorial that is already marked complete is dismissed at once
    /// instead of staying on screen.
    /// </summary>
    protected override void on_load_game_state_finished_listener(bool success)
    {
        base.on_load_game_state_finished_listener(success);
        
        // Remove this tutorial if it completed already - Useful if a user closed app just as it was gonna disappear
        if(TutorialManager.has_completed(this))
        {
            dismiss();
        }
    }

    /// <summary>
    /// Subclasses can position the interaction before calling this, so the validation coroutine
    /// still runs.
    /// </summary>
    protected virtual void position_interaction()
    {
        StartCoroutine(interaction_validation_coroutine());
    }

    protected virtual void set_interaction_active()
    {
        NGUITools.SetActive(m_interaction, true);
        position_interaction();
    }

    /// <summary>
    /// Passes true here, whereas on_show_start and on_dismiss_start pass false.
    /// </summary>
    protected override void on_tombstone()
    {
        base.on_tombstone();
        
        UIManager.disable_faded_background(this, FadedBackgroundType, true);
    }
    
    /// <summary>
    /// Waits one UI refresh first so that the layout is settled. It then checks every refresh and
    /// dismisses the tutorial when the active interaction's world y leaves the range -1 to 1. For
    /// example, y = 1.3 dismisses it and y = 0.5 keeps it. The loop ends only when the coroutine is
    /// stopped, for example when the object is destroyed.
    /// </summary>
    private IEnumerator interaction_validation_coroutine()
    {
        yield return UIManager.WAIT_FOR_UI_REFRESH;
        
        if(m_interaction == null)
        {
            yield break;
        }
        
        var interaction_transform = m_interaction.transform;
        
        while(true)
        {
            // Check every frame for more exact positoning
            yield return UIManager.WAIT_FOR_UI_REFRESH;
            
            // Don't bother checking while the interaction isn't active since it can't become invalid
            if(m_interaction.gameObject.activeSelf)
            {
                if(interaction_transform.position.y < -1.0f || interaction_transform.position.y > 1.0f)
                {
                    dismiss();
                }
            }
        }
    }
}
