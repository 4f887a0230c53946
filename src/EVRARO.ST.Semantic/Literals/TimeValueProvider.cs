/*
 * Parses time-of-day literals into a HighPrecisionDateTime and throws FormatException for a
 * literal that fails the pattern or has a component out of range.
 */
using System.Text.RegularExpressions;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

namespace EVRARO.ST.Semantic.Literals
{
    internal sealed class TimeValueProvider : IValueProvider<HighPrecisionDateTime>
    {
        /// <summary>
        /// Requires a prefix ending in '#', then hours, minutes and seconds separated by colons,
        /// and an optional fraction after a dot. Each part is a run of digits that may have single
        /// underscores between digits, as in "TOD#12:30:05.25".
        /// </summary>
        private static readonly Regex Time = new Regex("^(?:.+#)(?<hours>\\d(?:_?\\d)*):(?<minutes>\\d(?:_?\\d)*):(?<seconds>\\d(?:_?\\d)*)(\\.(?<fraction>\\d(?:_?\\d)*))?$", RegexOptions.Compiled);

        public HighPrecisionDateTime GetValue(string literal)
        {
            return Parse(literal);
        }

        private static HighPrecisionDateTime Parse(string value)
        {
            // Uses the same message as a failed match, so "TOD#24:00:00" fails here at the hours
            // check.
            void CheckUpperBound(long component, long max)
            {
                if (component > max)
                {
                    throw new System.FormatException($"Invalid time literal '{value}'");
                }
            }
            Match match = Time.Match(value);
            if (!match.Success)
            {
                throw new System.FormatException($"Invalid time literal '{value}'");
            }
            GroupCollection groups = match.Groups;
            var result = new HighPrecisionDateTime();
            var hours = groups.GetValue("hours", byte.Parse);
            CheckUpperBound(hours, 23);
            result.Hour = hours;
            var minutes = groups.GetValue("minutes", byte.Parse);
            CheckUpperBound(minutes, 59);
            result.Minute = minutes;
            var seconds = groups.GetValue("seconds", byte.Parse);
            CheckUpperBound(seconds, 59);
            result.Second = seconds;
            // Without a fraction, Nanosecond stays as constructed.
            if (!groups["fraction"].Success) { return result; }
            var fraction = groups.GetValue("fraction", Fraction.GetNanos);
            CheckUpperBound(fraction, 999_999_999);
            result.Nanosecond = fraction;
            return result;
        }
    }
}
