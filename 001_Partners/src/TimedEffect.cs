/*
 * A timed effect whose begin time, end time and multiplier are kept in the save system. The keys
 * are built by appending fixed suffixes to a prefix given at construction. The multiplier reads as
 * 0 once no seconds remain, but the stored value stays until clear deletes all three keys.
 * patch_keys copies values saved under another prefix into the current keys.
 */
using UnityEngine;

public class TimedEffect : TimedEffectBase
{
    #region fields

    private const string SAVE_KEY_TIME_BEGIN = "DateBegin";
    
    private const string SAVE_KEY_TIME_END = "DateEnd";

    private const string SAVE_KEY_MULTIPLIER = "Multiplier";

    private string m_save_key_date_begin;

    private string m_save_key_date_end;

    private string m_save_key_multiplier;

    #endregion // fields

    public TimedEffect(string save_key_prefix)
    {
        // For example, the prefix 'Boost' gives the keys 'BoostDateBegin', 'BoostDateEnd' and
        // 'BoostMultiplier'.
        m_save_key_date_begin = save_key_prefix + SAVE_KEY_TIME_BEGIN;
        m_save_key_date_end = save_key_prefix + SAVE_KEY_TIME_END;
        m_save_key_multiplier = save_key_prefix + SAVE_KEY_MULTIPLIER;
    }

    #region interface

    public override double TimeBegin
    {
        get { return SaveSystem.get_double(m_save_key_date_begin); }

        protected set { SaveSystem.set_double(m_save_key_date_begin, value); }
    }

    public override double TimeEnd
    {
        get { return SaveSystem.get_double(m_save_key_date_end); }

        protected set { SaveSystem.set_double(m_save_key_date_end, value); }
    }

    public override double Multiplier
    {
        // Expiry is checked on every read, so the multiplier switches to 0 without any write to
        // the save.
        get { return SecondsRemaining > 0d ? SaveSystem.get_double(m_save_key_multiplier) : 0d; }

        set { SaveSystem.set_double(m_save_key_multiplier, value); }
    }

    public virtual void clear()
    {
        SaveSystem.delete_key(m_save_key_date_begin, SaveKeyType.Other);
        SaveSystem.delete_key(m_save_key_date_end, SaveKeyType.Other);
        SaveSystem.delete_key(m_save_key_multiplier, SaveKeyType.Other);
    }

    public void patch_keys(string old_save_key_prefix)
    {
        // Each value is copied with CopyOld from the old prefix plus the same suffix the
        // constructor uses.
        SaveSystem.patch_double(old_save_key_prefix + SAVE_KEY_TIME_BEGIN, m_save_key_date_begin, SavePatchType.CopyOld);
        SaveSystem.patch_double(old_save_key_prefix + SAVE_KEY_TIME_END, m_save_key_date_end, SavePatchType.CopyOld);
        SaveSystem.patch_double(old_save_key_prefix + SAVE_KEY_MULTIPLIER, m_save_key_multiplier, SavePatchType.CopyOld);
    }


    #endregion // interface
}
