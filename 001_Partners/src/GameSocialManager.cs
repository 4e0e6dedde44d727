/*
 * Picks the login service by platform: Game Center on iOS, and Google Play Games on any other
 * platform except Amazon, which gets no login. Each service's results are re-raised through two
 * shared events carrying a silent flag. setup must run before login so the listeners are attached
 * and the service starts with the saved auto-login choice. Each explicit login turns auto-login
 * on, and a Google Play Games failure or logout turns it off.
 */
using System;
using UnityEngine;

//! Wrapper for the GC (Game Center on iOS) and (Google Play Games) GC features
/*!
    This allows us to control how the GC features behave on different platforms.

    You can extend this anytime to make use of more features via GC
*/
public static class GameSocialManager
{
#region Fields/Properties
    private const string SAVE_KEY_AUTO_LOGIN = "GameSocialManager::AutoLogin";

    public static bool IsAutoLoginEnabled
    {
        // Defaults to true when nothing is saved; always false in the editor, whatever is saved.
        get { return ( UnityEngine.Application.isEditor == false ) ? SaveSystem.get_bool( SAVE_KEY_AUTO_LOGIN, true ) : false; }
        set { SaveSystem.set_bool( SAVE_KEY_AUTO_LOGIN, value ); }
    }

    public static bool IsLoggedIn
    {
        // Any non-iOS platform, Amazon included, reads the Google Play Games state.
        get { return ( Platforms.IsiOS ) ? GCGameCenterManager.IsLoggedIn : GCGooglePlayGamesManager.Instance.IsLoggedIn; }
    }
#endregion

#region Events
    public static event Action< bool > on_login_complete_event;
    public static event Action< bool > on_login_failed_event;
#endregion

#region Interface
    public static void login( bool silent = true )
    {
        IsAutoLoginEnabled = true;

        if ( Platforms.IsiOS )
        {
            GCGameCenterManager.login();
        }
        else if ( Platforms.IsAmazon == false )
        {
            GCGooglePlayGamesManager.Instance.login( silent );
        }
    }

    public static void setup()
    {
        if ( Platforms.IsiOS )
        {
            // Listeners are attached before initialize so that a login started during
            // initialization still reaches them.
            GCGameCenterManager.on_login_complete_event += on_game_center_login_complete_listener;
            GCGameCenterManager.on_login_failed_event += on_game_center_login_failed_listener;
            GCGameCenterManager.initialize( IsAutoLoginEnabled );
        }
        else if ( Platforms.IsAmazon == false )
        {
            GCGooglePlayGamesManager.on_login_complete_event += on_google_play_games_login_complete_listener;
            GCGooglePlayGamesManager.on_login_failed_event += on_google_play_games_login_failed_listener;
            GCGooglePlayGamesManager.on_logout_complete_event += on_google_play_games_logout_complete__listener;
            GCGooglePlayGamesManager.Instance.initialize( IsAutoLoginEnabled, false, false );
        }
    }
#endregion

#region Implementation
    private static void on_game_center_login_complete_listener()
    {
        if ( on_login_complete_event != null )
        {
            // Game Center gives no silent flag, so its results are forwarded as not silent.
            on_login_complete_event( false );
        }
    }

    private static void on_game_center_login_failed_listener()
    {
        if ( on_login_failed_event != null )
        {
            on_login_failed_event( false );
        }
    }

    private static void on_google_play_games_login_complete_listener( bool silent )
    {
        if ( on_login_complete_event != null )
        {
            on_login_complete_event( silent );
        }
    }

    private static void on_google_play_games_login_failed_listener( bool silent )
    {
        // After a failed Google Play Games login, later setups do not log in automatically until
        // login is called again.
        IsAutoLoginEnabled = false;

        if ( on_login_failed_event != null )
        {
            on_login_failed_event( silent );
        }
    }

    private static void on_google_play_games_logout_complete__listener()
    {
        IsAutoLoginEnabled = false;
    }
#endregion
}
