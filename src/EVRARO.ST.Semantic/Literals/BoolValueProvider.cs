using System;
using System.Text.RegularExpressions;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for BOOL literals: <c>TRUE</c>, <c>FALSE</c>, <c>BOOL#TRUE</c>, <c>BOOL#0</c>, <c>BOOL#1</c>;
    /// the value is 1 for TRUE and 0 for FALSE (other integers are returned as written and are out of the BOOL range).
    /// </summary>
    internal sealed class BoolValueProvider : IValueProvider<decimal>
    {
        /// <summary>
        /// Any identifier prefix is accepted and not checked here. IgnoreCase also lets forms such
        /// as true or False match.
        /// </summary>
        private static readonly Regex Bool = new Regex("^(?:[A-Za-z_][A-Za-z0-9_]*#)?(?:(?<true>TRUE)|(?<false>FALSE))$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <inheritdoc />
        public decimal GetValue(string literal)
        {
            Match match = Bool.Match(literal);
            if (match.Success)
            {
                return match.Groups["true"].Success ? decimal.One : decimal.Zero;
            }

            // BOOL#0 and BOOL#1 land here, but so does any integer (e.g. 2 or -1), which is
            // returned unchanged for the caller's range check.
            if (DecimalValueProvider.TryParse(literal, out decimal value))
            {
                return value;
            }

            throw new FormatException($"The literal '{literal}' is not a valid BOOL literal.");
        }
    }
}
