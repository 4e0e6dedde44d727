/*
 * Keeps one cached instance per screen type in s_screens and a stack of shown screens in
 * s_screen_stack, and loads screen prefabs on demand. show<T> shows a cached screen straight away;
 * otherwise instantiate_coroutine starts request_coroutine, which waits for the prefab resource,
 * instantiates it under m_screens_root and caches it, and the pending show is applied afterwards.
 * A shared slot, s_coroutine_request, lets only one prefab request run at a time; preloads and
 * on-demand loads both wait for it. The stack is not changed by show calls directly: the
 * ScreenBase show and dismiss callbacks registered in setup push and pop screens and switch the
 * main camera off and on. setup must therefore run before any screen is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviourSingleton<ScreenManager>
{
    const float PRELOAD_DELAY = 8.0f;

    /// <summary>
    /// Entries are added on load or registration and are never removed in this class, so each
    /// screen type is created at most once and is reused afterwards.
    /// </summary>
    static Dictionary<Type, ScreenBase> s_screens = new Dictionary<Type, ScreenBase>();
    /// <summary>
    /// Ordered from bottom to top, so the last element is the top screen; it is changed only by
    /// on_screen_show_start and on_screen_dismiss_listener.
    /// </summary>
    static List<ScreenBase> s_screen_stack = new List<ScreenBase>();
    
    /// <summary>
    /// Set while instantiate_coroutine runs and cleared at its end; together with
    /// s_coroutine_request it makes IsInstantiating true, and show and show_if_instantiated drop
    /// their calls in that case.
    /// </summary>
    static Coroutine s_coroutine_instantiate = null;
    /// <summary>
    /// Holds the one running request_coroutine. Every starter loops until this is null before it
    /// starts its own, and request_coroutine sets it back to null as its last step.
    /// </summary>
    static Coroutine s_coroutine_request = null;

    [SerializeField] Transform m_screens_root;
    [SerializeField] ScreenMap m_screen_map;

    public static bool IsInstantiating { get { return s_coroutine_instantiate != null || s_coroutine_request != null; } }

    /// <summary>
    /// The map is put straight into the cache, so show&lt;ScreenMap&gt; never tries to load a
    /// prefab for it.
    /// </summary>
    public static void setup()
    {
        add_listeners();
        
        // Watch for screens that are shown so they can be added to the screen stack
        ScreenBase.register_on_show(on_screen_show_start);
        
        // Add the screen map to the screen roster so that it can be shown/hidden appropriately
        ScreenMap map = MonoBehaviourSingleton<ScreenManager>.Data.m_screen_map;
        if(map != null)
        {
            GameHelper.add_child_to_parent(map.transform, MonoBehaviourSingleton<ScreenManager>.Data.m_screens_root); 
            s_screens[typeof(ScreenMap)] = map;
        }
        
        // Listeners and the map are already in place by this point, so screens still stack
        // normally; they are just loaded on first show instead of being preloaded.
        if(CloudPatchHandler.IsCustomerSupportTool)
        {
            // Disable all preloading to avoid accidental exploits within the tool
            return;
        }
        
        // Preload some screens for a better experience later
        MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine());
    }

    /// <summary>
    /// Scans from the bottom of the stack and returns the first instance of T, or of a subclass
    /// because of the as cast, that is showing. A screen that is cached but not stacked, or stacked
    /// but not showing, gives null.
    /// </summary>
    public static T get<T>() where T : ScreenBase
    {
        for(int i = s_screen_stack.Count, j = 0; j < i; ++j)
        {
            T screen = s_screen_stack[j] as T;
            if(screen != null && screen.IsShowing)
            {
                return screen as T;
            }
        }
        
        return null;
    }

    /// <summary>
    /// The screens are popped over several frames by go_back_coroutine; when T is not stacked,
    /// on_complete is never called.
    /// </summary>
    public static void go_back_to<T>(Action on_complete = null) where T : ScreenBase
    {
        // Early out if the stack doesn't contain the screen T
        if(!is_on_stack<T>())
        {
            return;
        }
        
        MonoBehaviourSingleton<ScreenManager>.start_coroutine(go_back_coroutine<T>(on_complete));
    }

    public static bool is_active<T>() where T : ScreenBase
    {
        for(int i = s_screen_stack.Count, j = 0; j < i; ++j)
        {
            T screen = s_screen_stack[j] as T;
            if(screen != null && screen.IsShowing)
            {
                return true;
            }
        }
     
        return false;
    }

    public static bool is_any_active()
    {
        for(int i = s_screen_stack.Count, j = 0; j < i; ++j)
        {
            if(s_screen_stack[j].IsShowing)
            {
                return true;
            }
        }
        
        return is_active<ScreenBase>();
    }

    /// <summary>
    /// Looks only at the top screen, so a soft-currency request from a covered screen does not
    /// count.
    /// </summary>
    public static bool is_currency_soft_requested()
    {
        ScreenBase top_screen = s_screen_stack.last();
        if(top_screen == null || !top_screen.PullCurrencySoft)
        {
            return false;
        }
        
        return top_screen.PullCurrencySoft;
    }

    public static bool is_currency_premium_requested()
    {
        ScreenBase top_screen = s_screen_stack.last();
        if(top_screen == null || !top_screen.PullCurrencyPremium)
        {
            return false;
        }
        
        return top_screen.PullCurrencyPremium;
    }

    public static bool is_instantiated<T>() where T : ScreenBase
    {
        return s_screens.ContainsKey(typeof(T));
    }

    /// <summary>
    /// Unlike is_active, IsShowing is not checked, so tombstoned instances of T or its subclasses
    /// also count.
    /// </summary>
    public static bool is_on_stack<T>() where T : ScreenBase
    {

        for(int i = 0; i < s_screen_stack.Count; ++i)
        {
            T screen = s_screen_stack[i] as T;
            if(screen != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only the top screen handles the back action; on an empty stack this returns false so the
    /// caller can handle the back press elsewhere.
    /// </summary>
    public static bool navigate_backwards()
    {
        if(s_screen_stack.Count > 0)
        {
            return s_screen_stack[s_screen_stack.Count - 1].navigate_backwards();
        }

        return false;
    }

    /// <summary>
    /// A call made while any load is running is dropped, not queued. On a cache miss the args are
    /// captured in the callback and applied once the screen exists; if prefab creation fails,
    /// nothing is shown.
    /// </summary>
    public static void show<T>(params object[] args) where T : ScreenBase
    {
        if(IsInstantiating)
        {
            return;
        }
        
        ScreenBase screen = null;
        if(!s_screens.TryGetValue(typeof(T), out screen))
        {
            s_coroutine_instantiate = MonoBehaviourSingleton<ScreenManager>.start_coroutine(instantiate_coroutine<T>(
                (ScreenBase s) =>
                {
                    s.show(args);
                }
            ));
            
            return;
        }
        
        screen.show(args);
    }

    /// <summary>
    /// Follows the same drop rule as show but never starts a load.
    /// </summary>
    public static void show_if_instantiated<T>(params object[] args) where T : ScreenBase
    {
        if(IsInstantiating)
        {
            return;
        }
        
        // Early out if screen isn't instantiated
        ScreenBase screen = null;
        if(!s_screens.TryGetValue(typeof(T), out screen))
        {
            return;
        }
        
        screen.show(args);
    }

    /// <summary>
    /// Returns whether there was a top screen to toggle. TutorialBase calls this with false on show
    /// and with true on dismiss, passing itself as the requester.
    /// </summary>
    public static bool toggle_input_top_screen(MonoBehaviour requester, bool enable)
    {
        if(s_screen_stack.Count > 0)
        {
            ScreenBase screen = s_screen_stack.last();
            if(enable)
            {
                screen.enable_input(requester);
            }
            else
            {
                screen.disable_input(requester);
            }
            
            return true;
        }
        
        return false;
    }

    public override void editor_validate()
    {
                
    }

    /// <summary>
    /// Checks the cache first. Otherwise it creates the screen, parents it under m_screens_root and
    /// caches it. A failed creation returns null and caches nothing, so a later show will try
    /// again.
    /// </summary>
    static ScreenBase instantiate<T>() where T : ScreenBase
    {
        ScreenBase screen = null;
        if(s_screens.TryGetValue(typeof(T), out screen))
        {
            return screen;
        }
        
        screen = (ScreenBase)UIPrefabReferences.instantiate<T>();
        if(screen == null)
        {
            return null;
        }
        
        GameHelper.add_child_to_parent(screen.transform, MonoBehaviourSingleton<ScreenManager>.Data.m_screens_root);
        
        s_screens[typeof(T)] = screen;
        
        return screen;
    }

    /// <summary>
    /// show would drop its call while IsInstantiating is true, so this waits behind the loading
    /// background for any load, and for a pending save, before it shows the gacha spin screen.
    /// </summary>
    static IEnumerator gacha_coroutine()
    {
        UIManager.enable_faded_background<ScreenManager>(FadedBackgroundType.Loading);
        
        while(IsInstantiating || Main.IsWaitingForSave)
        {
            yield return UIManager.WAIT_FOR_UI_REFRESH;
        }
        
        UIManager.disable_faded_background<ScreenManager>(FadedBackgroundType.Loading);
        
        show<ScreenAdvisorGachaSpin>();
    }

    /// <summary>
    /// Starts a frame late. It then asks the top screen to navigate back, one per frame, until a
    /// screen whose exact type is T (not a subclass) is on top or the stack is empty. The stack
    /// shrinks through the dismiss listener. If a screen refuses to go back, the coroutine ends
    /// without calling on_complete.
    /// </summary>
    static IEnumerator go_back_coroutine<T>(Action on_complete = null) where T : ScreenBase
    {
        yield return null;
        
        while(s_screen_stack.Count > 0)
        {
            ScreenBase screen = s_screen_stack.last();
            if(screen.GetType() == typeof(T))
            {
                break;
            }
            
            if(!screen.navigate_backwards())
            {
                yield break;
            }
            
            yield return null;
        }
        
        if(on_complete != null)
        {
            on_complete();
        }
    }

    /// <summary>
    /// While the loading background and activity indicator are up, this waits for any running
    /// request and then runs its own non-preload request, which is the step that instantiates and
    /// caches the screen.
    /// </summary>
    static IEnumerator instantiate_coroutine<T>(Action<ScreenBase> on_instantiated) where T : ScreenBase
    {
        UIManager.enable_faded_background<ScreenManager>(FadedBackgroundType.Loading, true);
        yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(GameHelperTycoon.start_activity_indicator_coroutine());
        
        ScreenBase screen = null;
        s_screens.TryGetValue(typeof(T), out screen);
        if(screen == null)
        {
            // If a different request is in prgress, wait for it and use that to avoid network thread crashes
            while(s_coroutine_request != null)
            {
                yield return null;
            }
            s_coroutine_request = MonoBehaviourSingleton<ScreenManager>.start_coroutine(request_coroutine<T>(false));
            while(s_coroutine_request != null)
            {
                yield return null;
            }
        }
        
        // The screen can still be null here if prefab creation failed. The callback is then
        // skipped, but the cleanup below still runs, so IsInstantiating becomes false again.
        s_screens.TryGetValue(typeof(T), out screen);
        if(screen != null && on_instantiated != null)
        {
            on_instantiated(screen);
        }
        
        UIManager.disable_faded_background<ScreenManager>(FadedBackgroundType.Loading);
        Handheld.StopActivityIndicator();
        s_coroutine_instantiate = null;
    }

    /// <summary>
    /// Each step yields on the coroutine it started, so the screens preload one after another in
    /// this order. The last three are preloaded only if their feature applies at the moment the
    /// check is reached.
    /// </summary>
    static IEnumerator preload_coroutine()
    {
        yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;
        
        yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine<ScreenMenu>());
        yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine<ScreenAdvisorGachaSpin>());
        yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine<ScreenShop>());
        
        if(FestivalManager.IsAvailable)
        {
            yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine<ScreenFestivalObjectives>());
        }
        
        if(TournamentManager.IsEnrolled)
        {
            yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine<ScreenTournamentLeaderboard>());
        }
        
        if(QuestManager.IsAvailable)
        {
            yield return MonoBehaviourSingleton<ScreenManager>.start_coroutine(preload_coroutine<ScreenQuests>());
        }
    }

    /// <summary>
    /// Backs off in half-second steps while any load, tutorial or gacha spin is active. It checks
    /// the cache again afterwards, because a show may have loaded the screen in the meantime.
    /// </summary>
    static IEnumerator preload_coroutine<T>() where T : ScreenBase
    {
        yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;
        
        ScreenBase screen = null;
        if(s_screens.TryGetValue(typeof(T), out screen))
        {
            yield break;
        }
        
        // Don't mess with anything important as the others are more important to load faster
        while(IsInstantiating || TutorialManager.is_any_active() || is_active<ScreenAdvisorGachaSpin>())
        {
            yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;
        }
        
        // Early out if screen got loaded while waiting
        if(s_screens.TryGetValue(typeof(T), out screen))
        {
            yield break;
        }
        
        while(s_coroutine_request != null)
        {
            yield return null;
        }
        // Ends right after starting the request without waiting for it, so a caller yielding on
        // this coroutine waits only for the delays above.
        s_coroutine_request = MonoBehaviourSingleton<ScreenManager>.start_coroutine(request_coroutine<T>(true));
    }

    /// <summary>
    /// Reuses any existing request for the resource or starts a prefab request, then polls isDone
    /// every frame. Preloads only load the resource and never clear the request; a normal request
    /// instantiates the screen and clears the request only once the screen exists.
    /// </summary>
    static IEnumerator request_coroutine<T>(bool is_preload) where T : ScreenBase
    {
        yield return null;
        ResourceID resource_id = UIPrefabReferences.get_resrouce_id<T>();
        ResourceRequest request = ResourceManager.get_request(resource_id);
        if(request == null)
        {
            request = ResourceManager.request_prefab(resource_id);
        }
        
        if(request != null)
        {
            while(!request.isDone)
            {
                yield return null;
            }
            
            if(!is_preload)
            {
                ScreenBase screen = instantiate<T>();
                if(screen != null)
                {
                    ResourceManager.clear_request(resource_id);
                }
            }
        }

        // Reached even when no request could be made, so the single-request slot is always freed.
        s_coroutine_request = null;
    }

    /// <summary>
    /// These static subscriptions are never removed here, so a second setup call would add each
    /// handler a second time.
    /// </summary>
    static void add_listeners()
    {
        GameNotificationManager.on_game_notification_processed_event += on_game_notification_processed_listener;
        PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
        ProductBase.on_purchased_event += on_purchased_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
    }

    /// <summary>
    /// Both coupon-expiry notifications open the shop with the same variant and source; like any
    /// show, this is dropped while a load is running.
    /// </summary>
    static void on_game_notification_processed_listener(GameNotificationBase notification)
    {
        if(notification is GameNotificationProductCouponExpiringA || notification is GameNotificationProductCouponExpiringB)
        {
            show<ScreenShop>(ProductIAPCurrencyPremium.Variant.One, UIShowSource.GameNotificaion);
        }
    }

    /// <summary>
    /// Only a reset prestige counts. The screen opens when the prestige currency's lineage matches
    /// an active tournament's lineage, or otherwise only when exactly one Earth prestige has been
    /// recorded, which is the first one.
    /// </summary>
    static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
    {
        if(!reset)
        {
            return;
        }
        
        if(TournamentManager.IsAvailable && TournamentManager.FeatureState == FeatureState.Active && KingdomManager.get_lineage_type(currency_prestige_delta.PlayerResourceType) == TournamentManager.ActiveLineage)
        {
            show<ScreenPrestige>(currency_prestige_delta);
        }    
        else if(Statistics.get_num_prestiges(LineageType.Earth) == 1)
        {
            show<ScreenPrestige>(currency_prestige_delta);
        }
    }

    static void on_purchased_listener(ProductBase product, ProductSource source)
    {
        // Early out if product isn't an advisor gacha
        if(!(product is ProductAdvisorGachaSpin))
        {
            return;
        }
        
        MonoBehaviourSingleton<ScreenManager>.start_coroutine(gacha_coroutine());
    }

    /// <summary>
    /// The screen is removed wherever it sits in the stack. The new top, which was tombstoned when
    /// it was covered, is shown again; if the stack is now empty, the camera comes back on. The
    /// collection runs on every dismiss, including for screens that were never on the stack.
    /// </summary>
    static void on_screen_dismiss_listener(ScreenBase screen)
    {
        if(screen != null && s_screen_stack.Contains(screen))
        {
            s_screen_stack.Remove(screen);

            if (s_screen_stack.Count > 0)
            {
                s_screen_stack[s_screen_stack.Count - 1].show();
            }
            else
            {
                // Enable camera to render what's below screens
                Main.Camera.enabled = true;
            }
        }
        
        // Force garbage collection in case any huge screen like ScreenAchievements was just dismissed to avoid lag spikes when shop resource loads
        System.GC.Collect();
    }

    /// <summary>
    /// Skipping screens already on the stack means re-showing the uncovered top after a dismiss
    /// does not push it twice. Only a newly stacked screen tombstones the one below it; the first
    /// screen on the stack switches the camera off.
    /// </summary>
    static void on_screen_show_start(ScreenBase screen)
    {
        if(screen != null && !s_screen_stack.Contains(screen))
        {
            // Tombstone top-most screen if it is showing
            if(s_screen_stack.Count > 0)
            {
                s_screen_stack[s_screen_stack.Count - 1].tombstone();
            }
            else
            {
                // Disable camera because a screen is covering everything
                Main.Camera.enabled = false;
            }
            
            s_screen_stack.Add(screen);
        }
    }

    /// <summary>
    /// Refreshes every stacked screen, including tombstoned ones, so screens that are uncovered
    /// later already show the new language.
    /// </summary>
    void OnLocalize()
    {
        for(int i = 0; i < s_screen_stack.Count; ++i)
        {
            s_screen_stack[i].refresh();
        }
    }
}
