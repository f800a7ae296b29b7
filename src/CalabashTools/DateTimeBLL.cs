/*
 * Returns the current time as whole seconds since the Unix epoch, taken in UTC.
 */
using System;

namespace CalabashTools
{
    public class DateTimeBLL
    {
        // 当前 Unix 时间戳(秒)
        public static long CurrentSecondStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
