/*
 * Picks a list element at random, with a chance proportional to its weight; null entries and
 * negative weights count as zero.
 */
using System.Collections.Generic;
using UnityEngine;

public static class WeightedObjectHelper
{
    public static T get_random_object< T >( IList< T > objects ) where T : IWeightedObject
    {
        if ( objects.Count <= 0 ) { return default(T); }

        int total = objects.get_total_weight();
        if ( total == 0 ) { return default(T); }

        // The int overload of Random.Range excludes total, so the roll runs from 0 to total-1. For
        // example, weights 3, 0, 2 with a roll of 3 go to 0, stay at 0, then reach -2, so the
        // third entry is picked.
        int randomWeight = Random.Range( 0, total );

        for ( int i = 0; i < objects.Count; ++i )
        {
            if ( objects[i] == null ) { continue; }

            randomWeight -= Mathf.Max( objects[i].Weight, 0 );

            if ( randomWeight < 0 ) { return objects[i]; }
        }

        return default( T );
    }

    public static int get_total_weight< T >( this IList< T > objects ) where T : IWeightedObject
    {
        int result = 0;

        for ( int i = 0; i < objects.Count; ++i )
        {
            if ( objects[i] == null ) { continue; }

            result += Mathf.Max( objects[i].Weight, 0 );
        }

        return result;
    }

    public static T get_random_weighted_entry< T >( this IList< T > source ) where T : IWeightedObject
    {
        return get_random_object( source );
    }
}
