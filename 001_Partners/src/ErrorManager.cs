/*
 * Gathers warning and error log messages on developer devices into a queue that other code reads
 * one at a time through peek and dismiss. Awake subscribes two listeners only when
 * DebugManager.IsDeveloperDevice is true, and shut_down removes them. Each listener drops a
 * message that is a substring of an already queued error, then hands it to enqueue. Enqueue raises
 * the count of an identical viewed error, sends whitelisted messages straight to the viewed list,
 * and queues the rest. The queue and viewed list are static, so every instance shares them.
 */
using UnityEngine;

using System.Text;
using System.Collections.Generic;

public class ErrorManager : MonoBehaviourSingleton<ErrorManager>
{
    #region Types
    /// <summary>
    /// One captured message; its whitelist status is fixed at construction, and Count starts at 1
    /// and grows when the same text arrives again after being viewed.
    /// </summary>
    public class Error
    {
        public Error( LogType log_type, string message, bool is_dev_log )
        {
            Count = 1;
            LogType = log_type;
            Message = message;
            IsDevLog = is_dev_log;
            IsWhitelisted = ExceptionWhitelist.is_whitelisted( message );
        }
        public LogType LogType { get; private set; }
        public string Message { get; private set; }
        public bool IsDevLog { get; private set; }
        public bool IsWhitelisted { get; private set; }
        public int Count { get; set; }
    }
    #endregion
    #region Constants
    /// <summary>
    /// Prefix of the stack frame for the DebugManager logging call; handle_log keeps only the
    /// frames after it.
    /// </summary>
    private const string DEBUG_MANAGER_CALL_STACK = "DebugManager:log";
    #endregion
    #region Variables
    private static Queue<Error> s_errors = new Queue<Error>(10);
    private static List<Error> s_errors_viewed = new List<Error>(10);
    #endregion
    #region Properties
    public static bool HasErrors { get { return s_errors.Count > 0; } }
    public static int NumErrors { get { return s_errors.Count; } }
    public static List<Error> ErrorsViewed { get { return s_errors_viewed; } }
    #endregion

    /// <summary>
    /// Any level other than ERROR or WARNING maps to LogType.Log.
    /// </summary>
    public static LogType transpose_enum( LogLevel log_level )
    {
        switch( log_level )
        {
            case LogLevel.ERROR:
                return LogType.Error;

            case LogLevel.WARNING:
                return LogType.Warning;

            default:
                return LogType.Log;
        }
    }

    public static void shut_down()
    {
        DebugManager.OnLogEvent -= on_debug_log_listener;

        Application.logMessageReceived -= handle_log;
    }

    public static Error peek()
    {
        if( s_errors.Count > 0 )
        {
            return s_errors.Peek();
        }
        return null;
    }

    /// <summary>
    /// Moving the front error to the viewed list makes later identical messages only raise its
    /// Count; an empty queue is left alone.
    /// </summary>
    public static void dismiss()
    {
        if( s_errors.Count > 0 )
        {
            ErrorsViewed.Add( s_errors.Dequeue() );
        }
    }

    public override void editor_validate()
    {
    }

    private static void enqueue( LogType log_type, string message, bool is_dev_log = false )
    {
        // prevent loops from happening with repeat errors
        for( int i = 0; i < s_errors_viewed.Count; i++ )
        {
            if( message == s_errors_viewed[i].Message )
            {
                s_errors_viewed[i].Count++;
                return;
            }
        }

        Error error = new Error( log_type, message, is_dev_log );

        // is whitelisted? don't consume it but add it to the viewed pile
        // for debugging purposes
        if( error.IsWhitelisted )
        {
            ErrorsViewed.Add( error );
        }
        else // not whitelisted? queue it
        {
            s_errors.Enqueue( error );
        }
    }

    #region Listeners
    private static void on_debug_log_listener( LogLevel log_level, string message )
    {
        if( ( log_level == LogLevel.ERROR ||
            log_level == LogLevel.WARNING ) == false )
        {
            return;
        }

        foreach( Error error in s_errors )
        {
            if( error.Message.Contains( message ) )
            {
                return;
            }
        }

        enqueue( transpose_enum( log_level ), message, true );
    }

    private static void handle_log( string message, string stack_trace, LogType log_type )
    {
        // Plain Log messages are ignored; warnings, errors, asserts and exceptions go on.
        if( log_type == LogType.Log )
        {
            return;
        }

        // gets the complete exception details from callstack.
        int index = 0;
        // The search starts at frame 1, and index stays 0 when no frame has the prefix, so the
        // whole trace is kept; for frames "A", "DebugManager:log()", "Game.Update()" only
        // "Game.Update()" is kept.
        StringBuilder err_msg = new StringBuilder( stack_trace.Length );

        string[] stack_lines = stack_trace.Split( '\n' );
        for( int i = 1; i < stack_lines.Length; i++ )
        {
            if( stack_lines[i].StartsWith( DEBUG_MANAGER_CALL_STACK ) )
            {
                index = i + 1;
                break;
            }
        }

        for( int i = index; i < stack_lines.Length; i++ )
        {
            // Each kept frame is preceded by a blank line.
            err_msg.AppendLine( string.Empty );
            err_msg.AppendLine( stack_lines[i] );
        }

        // The duplicate check below compares this combined text, so the same message from a
        // different call site is queued separately.
        message = message + "\n\n" + err_msg.ToString();

        foreach( Error error in s_errors )
        {
            if( error.Message.Contains( message ) )
            {
                return;
            }
        }

        enqueue( log_type, message );
    }
    #endregion
    #region Monobehaviour
    protected override void Awake()
    {
        base.Awake();

        // Keeping the object across scene loads keeps the listeners subscribed.
        DontDestroyOnLoad( gameObject );

        if( DebugManager.IsDeveloperDevice )
        {
            DebugManager.OnLogEvent += on_debug_log_listener;

            Application.logMessageReceived += handle_log;
        }
    }
    #endregion
}
