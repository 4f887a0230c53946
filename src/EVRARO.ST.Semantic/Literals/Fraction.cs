using System;
using System.Globalization;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// Conversion of the fractional digits of a seconds value (the digits after the decimal point).
    /// </summary>
    internal static class Fraction
    {
        private const int NanoDigits = 9;

        /// <summary>
        /// Gets the number of nanoseconds the fractional digits of a second stand for, e.g. <c>"5"</c> (.5 s) gives 500 000 000.
        /// Digits beyond the nanosecond are rounded (half away from zero), so the result can reach 1 000 000 000
        /// (a full second), which callers reject as out of range.
        /// </summary>
        /// <param name="fractionDigits">The decimal digits after the decimal point, without separators.</param>
        /// <exception cref="FormatException"><paramref name="fractionDigits"/> is empty or contains a non-digit.</exception>
        public static long GetNanos(string fractionDigits)
        {
            // An empty string would otherwise pad to nine zeros and give 0.
            if (string.IsNullOrEmpty(fractionDigits))
            {
                throw new FormatException("A fraction must have at least one digit.");
            }

            foreach (char digit in fractionDigits)
            {
                if (digit < '0' || digit > '9')
                {
                    throw new FormatException($"'{fractionDigits}' is not a valid fraction.");
                }
            }

            // Up to nine digits are exact by right padding: "5" gives 500 000 000 and "123" gives
            // 123 000 000.
            if (fractionDigits.Length <= NanoDigits)
            {
                // NumberStyles.None is enough because the digits were already checked; no sign or
                // whitespace is allowed.
                return long.Parse(fractionDigits.PadRight(NanoDigits, '0'), NumberStyles.None, CultureInfo.InvariantCulture);
            }

            decimal fraction = decimal.Parse("0." + fractionDigits, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            // Example: "1234567895" gives 123 456 789.5, rounded to 123 456 790; "9999999995"
            // rounds up to a full second.
            return (long)Math.Round(fraction * DateTimeConstants.SecondInNanos, MidpointRounding.AwayFromZero);
        }
    }
}
