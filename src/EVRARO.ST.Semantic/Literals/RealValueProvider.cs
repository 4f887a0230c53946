using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for REAL and LREAL literals, e.g. <c>1.5</c>, <c>-1.0E-3</c>, <c>REAL#1_000.25</c>, <c>LREAL#5</c>.
    /// </summary>
    internal sealed class RealValueProvider : IValueProvider<double>
    {
        /// <summary>
        /// A digit is required before the point, so ".5" and "1." fail. An exponent without a
        /// point, like 1E3, is accepted.
        /// </summary>
        private static readonly Regex Real = new Regex("^(?:[A-Za-z_][A-Za-z0-9_]*#)?(?<number>[+-]?\\d(?:_?\\d)*(?:\\.\\d(?:_?\\d)*)?(?:[eE][+-]?\\d(?:_?\\d)*)?)$", RegexOptions.Compiled);

        /// <inheritdoc />
        public double GetValue(string literal)
        {
            Match match = Real.Match(literal);
            if (!match.Success)
            {
                // e.g. REAL#16#FF: a based integer is no real literal
                throw new FormatException($"The literal '{literal}' is not a valid real literal.");
            }

            // The invariant culture keeps '.' as the decimal point whatever the current culture.
            double value = match.Groups.GetValue("number", s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
            // double.Parse can return infinity for huge values such as 1E400 instead of throwing;
            // this reports that as an overflow. Underflow to zero is not rejected.
            if (double.IsInfinity(value))
            {
                throw new OverflowException($"The literal '{literal}' exceeds the range of a real number.");
            }

            return value;
        }
    }
}
