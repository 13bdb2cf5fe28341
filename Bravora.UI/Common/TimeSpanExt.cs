/*
 * Converts a TimeSpan to a DateTime by adding it to one fixed base time.
 */
using System;

namespace Bravora.UI.Common
{
    public static class TimeSpanExt
    {
        static readonly DateTime CommonTime = new DateTime(1, 1, 1, 1, 0, 0);

        public static DateTime ToDateTime(this TimeSpan span)
        {
            return CommonTime + span;
        }
    }
}
