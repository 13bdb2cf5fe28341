/*
 * Limits a comparable value to the inclusive range from min to max; for example, 12.Clamp(0, 10)
 * returns 10.
 */
using System;

namespace Bravora.UI.Common
{
    public static class Extension
    {
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            if (val.CompareTo(max) > 0) return max;
            return val;
        }
    }
}
