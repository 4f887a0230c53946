using System;
using System.Text.RegularExpressions;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for integer literals of the integer, bit string and character types:
    /// decimal (<c>-1_000</c>), based (<c>2#1010</c>, <c>8#17</c>, <c>16#FF</c>), optionally typed (<c>INT#-5</c>, <c>BYTE#16#FF</c>, <c>CHAR#65</c>).
    /// </summary>
    /// <remarks>
    /// The value is returned as written; whether it fits into the type is checked against the type's bounds by the callers
    /// (a based literal is not reinterpreted as two's complement, i.e. <c>SINT#16#FF</c> is 255 and thus out of range).
    /// </remarks>
    internal sealed class DecimalValueProvider : IValueProvider<decimal>
    {
        /// <summary>
        /// The sign comes before the base, so -16#FF is -255. Hex letters are accepted for every
        /// base; the loop below rejects digits too large for the base.
        /// </summary>
        private static readonly Regex Integer = new Regex("^(?:(?<type>[A-Za-z_][A-Za-z0-9_]*)#)?(?<sign>[+-])?(?:(?<base>2|8|16)#(?<based>[0-9A-Fa-f](?:_?[0-9A-Fa-f])*)|(?<digits>\\d(?:_?\\d)*))$", RegexOptions.Compiled);

        /// <summary>
        /// Constructs a new decimal value provider.
        /// </summary>
        /// <param name="kind">
        /// The id of the elementary type whose literals are read: 58 SINT, 59 INT, 60 DINT, 61 LINT, 62 USINT, 63 UINT, 64 UDINT,
        /// 65 ULINT, 68 BYTE, 69 WORD, 70 DWORD, 71 LWORD, 74 CHAR, 75 WCHAR (only used to name the type in messages).
        /// </param>
        public DecimalValueProvider(int kind)
        {
            this.Kind = kind;
        }

        /// <summary>
        /// Gets the id of the elementary type whose literals are read.
        /// </summary>
        public int Kind { get; }

        /// <inheritdoc />
        public decimal GetValue(string literal)
        {
            if (!TryParse(literal, out decimal value))
            {
                throw new FormatException($"The literal '{literal}' is not a valid {GetTypeName(this.Kind)} literal.");
            }

            return value;
        }

        /// <summary>
        /// Parses an (optionally typed, signed or based) integer literal.
        /// </summary>
        /// <returns><c>false</c> if <paramref name="literal"/> is no integer literal.</returns>
        /// <exception cref="OverflowException">The value exceeds the range of <see cref="decimal"/>.</exception>
        internal static bool TryParse(string literal, out decimal value)
        {
            value = decimal.Zero;
            // Null is treated as empty and simply fails to match, so it returns false instead of
            // throwing.
            Match match = Integer.Match(literal ?? string.Empty);
            if (!match.Success)
            {
                return false;
            }

            GroupCollection groups = match.Groups;
            if (groups["based"].Success)
            {
                // The pattern allows only 2, 8 or 16 here.
                int radix = groups.GetValue("base", int.Parse);
                string digits = groups.GetValue("based", s => s);
                foreach (char ch in digits)
                {
                    // Letters map to 10 to 15, e.g. 'f' gives 15. The pattern lets through only
                    // 0-9 and A-F.
                    int digit = ch <= '9' ? ch - '0' : char.ToUpperInvariant(ch) - 'A' + 10;
                    // This rejects literals like 2#102 or 8#19, which the pattern accepts.
                    if (digit >= radix)
                    {
                        return false;
                    }

                    // Decimal arithmetic throws OverflowException past the decimal range instead
                    // of wrapping. Example: 16#FF gives 15 * 16 + 15 = 255.
                    value = value * radix + digit;
                }
            }
            else
            {
                foreach (char ch in groups.GetValue("digits", s => s))
                {
                    value = value * 10 + (ch - '0');
                }
            }

            // The sign is applied after the magnitude is built, so based and decimal literals are
            // negated alike.
            if (groups["sign"].Value == "-")
            {
                value = -value;
            }

            return true;
        }

        /// <summary>
        /// Unknown kinds fall back to "integer"; the name is used only in messages.
        /// </summary>
        private static string GetTypeName(int kind)
        {
            switch (kind)
            {
                case 58: return "SINT";
                case 59: return "INT";
                case 60: return "DINT";
                case 61: return "LINT";
                case 62: return "USINT";
                case 63: return "UINT";
                case 64: return "UDINT";
                case 65: return "ULINT";
                case 68: return "BYTE";
                case 69: return "WORD";
                case 70: return "DWORD";
                case 71: return "LWORD";
                case 74: return "CHAR";
                case 75: return "WCHAR";
                default: return "integer";
            }
        }
    }
}
