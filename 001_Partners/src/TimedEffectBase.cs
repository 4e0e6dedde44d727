/*
 * Base for a timed multiplier that applies between TimeBegin and TimeEnd on the Main.CurrentTime
 * clock. It has helpers to extend or set that window and to apply the multiplier to a value or to
 * a duration.
 */
using System;
using UnityEngine;

// Abstract for any type of timed Bonus.
public abstract class TimedEffectBase
{
#region Fields/Properties
    public virtual double TimeBegin { get; protected set; }
    public virtual double TimeEnd { get; protected set; }
    public virtual double Multiplier { get; set; }
    public double SecondsRemaining { get { return Math.Max( 0d, TimeEnd - Main.CurrentTime ); } }
#endregion

#region Interface
    public void add_time( double seconds )
    {
        // If expired, everything starts here.
        if ( TimeEnd < Main.CurrentTime )
        {
            TimeBegin = Main.CurrentTime;
            TimeEnd = TimeBegin;
        }

        // While the effect is active this extends the current end; once it has expired, the window
        // restarts from now.
        TimeEnd += seconds;
    }

    public void set_time( double seconds )
    {
        // We assume that all elements are reset when they expire.
        if ( TimeEnd < Main.CurrentTime )
        {
            TimeBegin = Main.CurrentTime;
            TimeEnd = TimeBegin;
        }

        TimeEnd = Main.CurrentTime + seconds;
    }

    public double get_duration_bonus( double duration, double begin )
    {
        if ( Multiplier <= 0d )
        {
            return duration;
        }

        // Works out how long duration units of work starting at begin take when time inside the
        // window counts Multiplier times. For example, window 10 to 30, Multiplier 2, begin 0 and
        // duration 100 give 10 before the window, 20 inside it covering 40, and 50 after, for a
        // total of 80.
        double non_multiplied_before = Math.Min( duration, Math.Max( 0d, TimeBegin - begin ) );
        double multiplied_duration = Math.Max( 0d, TimeEnd - begin - non_multiplied_before );
        double multiplied_after = Math.Max( 0d, Math.Min( multiplied_duration, ( duration - non_multiplied_before ) / Multiplier ) );
        double non_multiplied_after = Math.Max( 0d, duration - non_multiplied_before - ( multiplied_after * Multiplier ) );

        return non_multiplied_before + multiplied_after + non_multiplied_after;
    }

    public double get_bonus( double value, double time )
    {
        // The value comes back unchanged when the multiplier is not positive or time lies outside
        // the window; otherwise it is multiplied.
        bool is_active = ( Multiplier <= 0d || time < TimeBegin || time > TimeEnd );

        return ( is_active ) ? value : Multiplier * value;
    }
#endregion
}
