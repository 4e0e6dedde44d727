using UnityEngine;

/// <summary>
/// Matches are plain substring checks, case-sensitive, and the first rule that matches wins.
/// </summary>
public static class ExceptionWhitelist
{
    public static bool is_whitelisted( string message )
    {
        // Leanplum 'library not initialized' errors are caused by Unity not waiting
        // for the Leanplum SDK to initialized, but it's not a detriment to the game.
        if( message.Contains( "Please start the SDK before" ) )
        {
            return true;
        }

        if( message.Contains( "TrackGooglePlayPurchase" ) )
        {
            return true;
        }

        // Leanplum FileNotFoundException is when Leanplum.setApplicationContext() is not called.
        if( message.Contains( "Leanplum Error: java.io.FileNotFoundException" ) )
        {
            return true;
        }

        // Leanplum UnknownHostException if there is no Internet.
        if( message.Contains( "Leanplum Error: java.net.UnknownHostException" ) )
        {
            return true;
        }

        // 'No current session' errors are spurious when bootstrapping, and it doesn't matter.
        if( message.Contains( "Leanplum Error: No current session found" ) )
        {
            return true;
        }

        if( message.Contains( "failed to connect to www.leanplum.com" ) )
        {
            return true;
        }

        // 'WWW:get_texture() error' is not possible to work around actually detecting,
        // because we can't ensure the bytes being downloaded are a texture byte array before downloading.
        if( message.Contains( "WWW:get_texture()" ) )
        {
            return true;
        }

        // Metrics can only be initialized after ABTestManager.
        if( message.Contains( "ABTestManager.initialize must be called separately, before Metrics is initialized" ) )
        {
            return true;
        }

        // Both words must appear somewhere in the message, in any order.
        if( message.Contains( "Orphan" ) && message.Contains( "pool" ) )
        {
            return true;
        }

        if( message.Contains( "Value is greater than Char.MaxValue or less than Char.MinValue" ) )
        {
            return true;
        }

        if( message.Contains( "<RI.Hid>" ) )
        {
            return true;
        }

        if( message.Contains( "A notification is missing a name, will not be processed" ) )
        {
            return true;
        }

        // Spurious errors from GooglePlay Silent Sign In
        if( message.Contains( "GCGooglePlayGamesManager" ) )
        {
            return true;
        }

        // Matches this exact code and text anywhere in the message.
        if( message.Contains( "50002:ServerError" ) )
        {
            return true;
        }

        // This http request 404s spuriously and bloats the console output
        if( message.Contains( "graph.facebook.com" ) )
        {
            return true;
        }

        if( message.Contains( "Tapjoy doesn't support WindowsEditor" ) )
        {
            return true;
        }

        // Needs both terms, so other Prime31 messages are still reported.
        if( message.Contains( "Prime31" ) && message.Contains( "Destroy" ) )
        {
            return true;
        }

        if( message.Contains( "TrackIOSInAppPurchase is not supported on the current platform" ) )
        {
            return true;
        }

        if( message.Contains( "skipping banners" ) )
        {
            return true;
        }

        if( message.Contains( "skipping InMobi" ) )
        {
            return true;
        }

        if( message.Contains( "TapjoyAdapter: on_connect_success_listener" ) )
        {
            return true;
        }

        // Only the DownloadManager early-call message is ignored, not every "not ready" message.
        if( message.Contains( "DownloadManager" ) &&
            message.Contains( "Called before System is ready" ) )
        {
            return true;
        }

        // Editor-only rules are checked last, and only when running in the editor; on devices
        // these messages are still reported.
        if( Application.isEditor )
        {
            return is_whitelisted_in_editor( message );
        }

        return false;
    }

    private static bool is_whitelisted_in_editor( string message )
    {
        // AB Test Manager initialized early
        if( message.Contains( "ABTestManager.initialize must be called separately, before Metrics is initialized" ) )
        {
            return true;
        }

        // no-OSX build of tapjoy sdk on mac
        if( message.Contains( "Tapjoy doesn't support OSXEditor" ) )
        {
            return true;
        }

        // In the editor the server time can match or trail the stored time, so this warning is
        // ignored there.
        if( message.Contains( "NetworkTime: new date from server is <= last stored datetime." ) )
        {
            return true;
        }

        if( message.Contains( "FacebookANAdapter was missing" ) )
        {
            return true;
        }

        if( message.Contains( "You are using the facebook SDK in the Unity Editor" ) )
        {
            return true;
        }

        if( message.Contains("It looks like there is a newer version of the prime") )
        {
            return true;
        }

        if( message.Contains( "You cannot show two modal windows at once" ) )
        {
            return true;
        }

        // A layout exception from editor GUI repaint; matched on the full exception prefix.
        if( message.Contains( "ArgumentException: Getting control 0's position in a group with only 0 controls when doing Repaint" ) )
        {
            return true;
        }

        return false;
    }
}
