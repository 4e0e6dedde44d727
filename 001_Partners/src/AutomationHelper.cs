/*
 * Reads fields, reads or writes properties, and invokes methods on an object by name through
 * reflection, including non-public members. Each public helper chooses a MemberAccessType and
 * forwards to try_access_non_public_member, which looks the member up on declaring_type, performs
 * the access, and casts any returned value to the caller's T. A missing member or a failed cast is
 * reported through Automation.log under one error name, with the text in a "Message" entry, and
 * the helper returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// IMPORTANT: This assumes the using code gives access to these members specifically
// because it should only be used as a temporary measure when the target framework is outdated.
public static class AutomationHelper
{
    //--------------------------------------------------------------------------
    public enum MemberAccessType
    {
        /// <summary>
        /// Field reads a field value, GetProperty and SetProperty both resolve a PropertyInfo but
        /// one reads and one writes, and Method invokes; the value picks the reflection call made
        /// in try_access_non_public_member.
        /// </summary>
        Field,
        GetProperty,
        SetProperty,
        Method
    }

    //--------------------------------------------------------------------------
    static readonly Dictionary<MemberAccessType, string> MEMBER_TYPE = new Dictionary<MemberAccessType, string>
    {
        { MemberAccessType.Field      , "Field"    },
        { MemberAccessType.GetProperty, "Property" },
        { MemberAccessType.SetProperty, "Property" },
        { MemberAccessType.Method     , "Method"   },
    };

    /// <summary>
    /// Event name under which every failure from this class is sent to Automation.log.
    /// </summary>
    static readonly string AUTOMATION_ERROR                    = "AutomationError";
    /// <summary>
    /// {0} comes from MEMBER_TYPE, so a missing field named m_count on type Shop is logged as
    /// "Failed to get FieldInfo for Shop::m_count".
    /// </summary>
    static readonly string LOG_ERROR_FORMAT_REFLECTION         = "Failed to get {0}Info for {1}::{2}";
    /// <summary>
    /// Used when the member exists but its value cannot be cast to the requested T, with the target
    /// type's short name as {2}.
    /// </summary>
    static readonly string LOG_ERROR_FORMAT_TYPE_MISMATCH      = "{0}::{1} return type did not match {2}";
    static readonly string MESSAGE                             = "Message";

    //--------------------------------------------------------------------------
    public static bool try_get_non_public_field<T>(Type declaring_type, object obj, string field_name, out T result)
    {
        return try_access_non_public_member(declaring_type, obj, field_name, MemberAccessType.Field, out result);
    }

    //--------------------------------------------------------------------------
    public static bool try_get_non_public_property<T>(Type declaring_type, object obj, string property_name, out T result)
    {
        return try_access_non_public_member(declaring_type, obj, property_name, MemberAccessType.GetProperty, out result);
    }

    //--------------------------------------------------------------------------
    public static bool try_set_non_public_property<T>(Type declaring_type, object obj, string property_name, T value)
    {
        // The new value travels as the only element of args and is read back as args[0]; the
        // result is discarded as object, so the call succeeds once the property is found and
        // written.
        return try_access_non_public_member(declaring_type, obj, property_name, MemberAccessType.SetProperty, out object result, value);
    }

    //--------------------------------------------------------------------------
    public static bool try_invoke_non_public_method<T>(Type declaring_type, object obj, string method_name, out T result, params object[] args)
    {
        return try_access_non_public_member(declaring_type, obj, method_name, MemberAccessType.Method, out result, args);
    }

    //--------------------------------------------------------------------------
    public static bool try_invoke_non_public_method(Type declaring_type, object obj, string method_name, params object[] args)
    {
        // Uses T = object, so any return value casts, including the null a void method yields, and
        // success depends only on finding and invoking the method.
        return try_access_non_public_member(declaring_type, obj, method_name, MemberAccessType.Method, out object result, args);
    }

    //--------------------------------------------------------------------------
    public static bool try_access_non_public_member<T>(Type declaring_type, object obj, string member_name, MemberAccessType member_access_type, out T result, params object[] args)
    {
        // Set first so every early return leaves the out parameter at its default.
        result = default;
        // Instance members of any visibility are searched, public ones included; static members
        // are not found with these flags.
        BindingFlags binding_flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        MethodInfo method          = null;
        FieldInfo field            = null;
        PropertyInfo property      = null;
        object value               = null;
        switch (member_access_type)
        {
            case MemberAccessType.Field:
                field = declaring_type.GetField(member_name, binding_flags);
                if (field == null)
                {
                    log_error_reflection(declaring_type, member_name, member_access_type);
                    return false;
                }
                // Exceptions thrown by GetValue, SetValue or Invoke are not caught here and reach
                // the caller.
                value = field.GetValue(obj);
                break;
            case MemberAccessType.GetProperty:
                property = declaring_type.GetProperty(member_name, binding_flags);
                if (property == null)
                {
                    log_error_reflection(declaring_type, member_name, member_access_type);
                    return false;
                }
                value = property.GetValue(obj);
                break;
            case MemberAccessType.SetProperty:
                property = declaring_type.GetProperty(member_name, binding_flags);
                if (property == null)
                {
                    log_error_reflection(declaring_type, member_name, member_access_type);
                    return false;
                }
                // This branch leaves value null, so the cast below succeeds for any reference-type
                // T.
                property.SetValue(obj, args[0]);
                break;
            case MemberAccessType.Method:
                // The lookup is by name alone, so an overloaded name makes GetMethod throw
                // AmbiguousMatchException instead of returning false.
                method = declaring_type.GetMethod(member_name, binding_flags);
                if (method == null)
                {
                    log_error_reflection(declaring_type, member_name, member_access_type);
                    return false;
                }
                value = method.Invoke(obj, args);
                break;
        }
        // Only InvalidCastException is caught: a field holding a boxed int and requested as long
        // fails here, because unboxing needs the exact type, so the mismatch is logged and false
        // is returned with result still at its default.
        try
        {
            result = (T)value;
        }
        catch (InvalidCastException)
        {
            log_error(LOG_ERROR_FORMAT_TYPE_MISMATCH, declaring_type.Name, member_name, typeof(T).Name);
            return false;
        }
        return true;
    }

    //--------------------------------------------------------------------------
    private static void log_error_reflection(Type type, string member_name, MemberAccessType member_access_type)
    {
        // GetProperty and SetProperty both map to "Property", so the log does not say whether a
        // read or a write was attempted.
        log_error(LOG_ERROR_FORMAT_REFLECTION, MEMBER_TYPE[member_access_type], type.Name, member_name);
    }

    //--------------------------------------------------------------------------
    private static void log_error(string format, params object[] args)
    {
        // Formats the text and wraps it in a dictionary under the "Message" key, the shape
        // Automation.log is given here.
        var message = string.Format(format, args);
        var data    = new Dictionary<string, object>
        {
            { MESSAGE, message },
        };
        Automation.log(AUTOMATION_ERROR, data);
    }
}
