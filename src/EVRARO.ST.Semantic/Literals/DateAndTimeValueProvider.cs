/*
 * Parses date-and-time literals in a fixed order. The regex splits the text after the prefix into
 * date and time groups, and `DateValueProvider.SetDate` checks and sets the date. Then hours,
 * minutes, seconds and an optional fraction are read without their `_` separators and
 * range-checked; each invalid part throws.
 */
using System;
using System.Text.RegularExpressions;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for DATE_AND_TIME and LDATE_AND_TIME literals, e.g. <c>DT#2024-02-29-13:45:00</c>,
    /// <c>LDT#1970-01-01-00:00:00.123456789</c>.
    /// </summary>
    internal sealed class DateAndTimeValueProvider : IValueProvider<HighPrecisionDateTime>
    {
        /// <summary>
        /// Any prefix ending in '#' is accepted here and not checked. Each number allows single
        /// underscores between digits, e.g. 2024-02-29-1_3:45:00.
        /// </summary>
        private static readonly Regex DateAndTime = new Regex("^(?:.+#)(?<year>\\d(?:_?\\d)*)-(?<month>\\d(?:_?\\d)*)-(?<day>\\d(?:_?\\d)*)-(?<hours>\\d(?:_?\\d)*):(?<minutes>\\d(?:_?\\d)*):(?<seconds>\\d(?:_?\\d)*)(\\.(?<fraction>\\d(?:_?\\d)*))?$", RegexOptions.Compiled);

        /// <inheritdoc />
        public HighPrecisionDateTime GetValue(string literal)
        {
            // Throws the same message as a failed match, so a too-large component looks like any
            // other malformed literal.
            void CheckUpperBound(long component, long max)
            {
                if (component > max)
                {
                    throw new FormatException($"Invalid date and time literal '{literal}'");
                }
            }

            Match match = DateAndTime.Match(literal);
            if (!match.Success)
            {
                throw new FormatException($"Invalid date and time literal '{literal}'");
            }

            GroupCollection groups = match.Groups;
            var result = new HighPrecisionDateTime();
            DateValueProvider.SetDate(result, groups, literal);
            // `byte.Parse` throws `OverflowException`, not `FormatException`, for values above 255
            // such as 300.
            byte hours = groups.GetValue("hours", byte.Parse);
            CheckUpperBound(hours, 23);
            result.Hour = hours;
            byte minutes = groups.GetValue("minutes", byte.Parse);
            CheckUpperBound(minutes, 59);
            result.Minute = minutes;
            byte seconds = groups.GetValue("seconds", byte.Parse);
            CheckUpperBound(seconds, 59);
            result.Second = seconds;
            if (!groups["fraction"].Success)
            {
                return result;
            }

            // `GetNanos` pads or rounds to nine digits, e.g. .5 gives 500000000. Rounding can
            // reach 1000000000, which the bound check rejects.
            long fraction = groups.GetValue("fraction", Fraction.GetNanos);
            CheckUpperBound(fraction, 999_999_999);
            result.Nanosecond = fraction;
            return result;
        }
    }
}
