/*
 * Wraps a two-argument delegate as an IComparer<T>, so a lambda can be used where a comparer
 * object is required; Compare simply forwards to it.
 */
using System;
using System.Collections.Generic;

public class FunctionalComparer<T> : IComparer<T>
{
    private Func<T, T, int> m_comparer;
    public FunctionalComparer(Func<T, T, int> comparer)
    {
        // A null delegate is rejected here, so Compare never calls a null.
        if (comparer == null)
            throw new ArgumentNullException();

        m_comparer = comparer;
    }

    public int Compare(T x, T y)
    {
        return m_comparer(x, y);
    }

    public static IComparer<T> Create(Func<T, T, int> comparer)
    {
        return new FunctionalComparer<T>(comparer);
    }

}
