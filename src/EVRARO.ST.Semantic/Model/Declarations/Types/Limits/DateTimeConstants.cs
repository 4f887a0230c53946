/*
 * Fixed factors for converting time units to milliseconds and to nanoseconds.
 */
namespace EVRARO.ST.Semantic.Model.Declarations.Types.Limits
{
    internal static class DateTimeConstants
    {
        public const int    MicrosInNanos = 1000;
        public const long   MillisInNanos = 1_000_000L;
        public const int    SecondInMillis = 1000;
        public const long   SecondInNanos = 1_000_000_000L;
        public const int    MinuteInMillis = 60000;
        public const long   MinuteInNanos = 60_000_000_000L;
        public const int    HourInMillis = 3600000;
        public const long   HourInNanos = 3600_000_000_000L;
        public const int    DayInMillis = 86400000;
        public const long   DayInNanos = 86400_000_000_000L;
        /// <summary>
        /// 2,629,743,000 is larger than int.MaxValue (2,147,483,647), so this constant needs long.
        /// It is 2,629,743 s, about 30.44 days.
        /// </summary>
        public const long   MonthInMillis = 2629743000L;
        public const long   MonthInNanos = 2629743000000_000L;
        /// <summary>
        /// 31,556,926 s is about 365.24 days; the nanosecond value is this times 1,000,000 and
        /// still fits in long.
        /// </summary>
        public const long   YearInMillis = 31556926000L;
        public const long   YearInNanos = 31556926000000_000L;
    }
}
