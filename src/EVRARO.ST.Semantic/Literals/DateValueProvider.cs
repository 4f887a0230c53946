using System;
using System.Text.RegularExpressions;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for DATE and LDATE literals, e.g. <c>D#2024-02-29</c>, <c>DATE#1970-01-01</c>, <c>LD#2262-04-11</c>.
    /// </summary>
    internal sealed class DateValueProvider : IValueProvider<HighPrecisionDateTime>
    {
        /// <summary>
        /// Any prefix ending in '#' is accepted (D#, DATE#, LD#, ...). The prefix does not select
        /// the type.
        /// </summary>
        private static readonly Regex Date = new Regex("^(?:.+#)(?<year>\\d(?:_?\\d)*)-(?<month>\\d(?:_?\\d)*)-(?<day>\\d(?:_?\\d)*)$", RegexOptions.Compiled);

        /// <inheritdoc />
        public HighPrecisionDateTime GetValue(string literal)
        {
            Match match = Date.Match(literal);
            if (!match.Success)
            {
                throw new FormatException($"Invalid date literal '{literal}'");
            }

            var result = new HighPrecisionDateTime();
            SetDate(result, match.Groups, literal);
            return result;
        }

        /// <summary>
        /// Sets year, month and day of <paramref name="result"/> from the groups <c>year</c>, <c>month</c> and <c>day</c>.
        /// </summary>
        /// <exception cref="FormatException">The date does not exist (e.g. month 13, February 30th, year 0).</exception>
        internal static void SetDate(HighPrecisionDateTime result, GroupCollection groups, string literal)
        {
            // A year above 65535 throws OverflowException from ushort.Parse before the range check
            // below.
            ushort year = groups.GetValue("year", ushort.Parse);
            byte month = groups.GetValue("month", byte.Parse);
            byte day = groups.GetValue("day", byte.Parse);
            // The month is range-checked before DaysInMonth because DaysInMonth throws for a month
            // outside 1 to 12. Example: 2023-02-29 fails (28 days), while 2024-02-29 passes.
            if (year < 1 || year > HighPrecisionDateTime.MaxYear || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
            {
                throw new FormatException($"Invalid date literal '{literal}': the date does not exist.");
            }

            result.Year = year;
            result.Month = month;
            result.Day = day;
            // DayOfWeek counts Sunday as 0, so Weekday runs from 1 (Sunday) to 7 (Saturday).
            // Example: 2024-02-29 is a Thursday, giving 4 + 1 = 5.
            result.Weekday = (byte)((int)new DateTime(year, month, day).DayOfWeek + 1);
        }
    }
}
