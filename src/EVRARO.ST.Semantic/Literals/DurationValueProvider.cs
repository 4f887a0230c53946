using System;
using System.Globalization;
using System.Text.RegularExpressions;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for TIME and LTIME literals, e.g. <c>T#1d2h3m4s5ms6us7ns</c>, <c>TIME#-1.5s</c>, <c>LT#25h_15m</c>.
    /// </summary>
    /// <remarks>
    /// The units (d, h, m, s, ms, us, ns; any case) must appear in this order, each at most once; only the last one may have a fraction.
    /// Only the first (most significant) unit may "overflow" (e.g. <c>T#25h</c>); the following ones must stay below
    /// 24 h, 60 m, 60 s, 1000 ms, 1000 us and 1000 ns. Fractions of a nanosecond are truncated.
    /// </remarks>
    internal sealed class DurationValueProvider : IValueProvider<HighPrecisionTimeSpan>
    {
        /// <summary>
        /// The sign sits between the prefix and the first digit and applies to the whole duration.
        /// </summary>
        private static readonly Regex Duration = new Regex("^(?:.+#)(?<sign>[+-])?(?<components>\\d.*)$", RegexOptions.Compiled);

        /// <summary>
        /// \G anchors each match at the end of the previous one, so stray text stops the loop
        /// rather than being skipped. ms, us and ns are listed before m and s so "5ms" is not read
        /// as 5 minutes followed by a dangling 's'. '_' is consumed only before a digit.
        /// </summary>
        private static readonly Regex Component = new Regex("\\G(?<value>\\d(?:_?\\d)*(?:\\.(?<fraction>\\d(?:_?\\d)*))?)(?<unit>ms|us|ns|d|h|m|s)(?:_(?=\\d))?", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// The index order is the required order of the units and also indexes UnitInNanos and
        /// UnitLimit.
        /// </summary>
        private static readonly string[] Units = { "d", "h", "m", "s", "ms", "us", "ns" };

        private static readonly decimal[] UnitInNanos =
        {
            DateTimeConstants.DayInNanos,
            DateTimeConstants.HourInNanos,
            DateTimeConstants.MinuteInNanos,
            DateTimeConstants.SecondInNanos,
            DateTimeConstants.MillisInNanos,
            DateTimeConstants.MicrosInNanos,
            1,
        };

        /// <summary>
        /// The exclusive upper limit of each unit when it is not the first one of the literal.
        /// </summary>
        private static readonly decimal[] UnitLimit = { decimal.MaxValue, 24, 60, 60, 1000, 1000, 1000 };

        /// <inheritdoc />
        public HighPrecisionTimeSpan GetValue(string literal)
        {
            Match match = Duration.Match(literal);
            if (!match.Success)
            {
                throw InvalidLiteral(literal);
            }

            string components = match.Groups["components"].Value;
            decimal nanoseconds = decimal.Zero;
            int position = 0;
            // -1 means no unit has been read yet. It marks the first unit, which is exempt from
            // UnitLimit.
            int previousUnit = -1;
            bool hadFraction = false;
            for (Match component = Component.Match(components); component.Success; component = component.NextMatch())
            {
                int unit = Array.IndexOf(Units, component.Groups["unit"].Value.ToLowerInvariant());
                if (unit <= previousUnit || hadFraction)
                {
                    // units out of order, repeated, or a fraction that is not on the last unit
                    throw InvalidLiteral(literal);
                }

                // The value includes its fraction, e.g. "1.5" for 1.5h. It is unsigned because the
                // sign was taken by the outer pattern.
                decimal value = component.Groups.GetValue("value", s => decimal.Parse(s, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
                // Fractional values are compared too: T#1h59.5m passes, T#1h60.5m fails. The first
                // unit may exceed the limit, e.g. T#25h.
                if (previousUnit >= 0 && value >= UnitLimit[unit])
                {
                    throw new FormatException($"Invalid duration literal '{literal}': the value of unit '{Units[unit]}' must be less than {UnitLimit[unit]}.");
                }

                nanoseconds += value * UnitInNanos[unit];
                hadFraction = component.Groups["fraction"].Success;
                previousUnit = unit;
                position = component.Index + component.Length;
            }

            // This rejects literals with no unit at all (T#5) and leftovers the loop could not
            // consume (T#5s!).
            if (previousUnit < 0 || position != components.Length)
            {
                throw InvalidLiteral(literal);
            }

            var result = new HighPrecisionTimeSpan(nanoseconds);
            return match.Groups["sign"].Value == "-" ? result.Negate() : result;
        }

        private static FormatException InvalidLiteral(string literal) => new FormatException($"Invalid duration literal '{literal}'");
    }
}
