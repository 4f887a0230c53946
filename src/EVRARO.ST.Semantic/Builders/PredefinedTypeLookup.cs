using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    /// <summary>
    ///     Determines the type of a literal from its token (kind and text).
    /// </summary>
    /// <remarks>
    ///     <list type="bullet">
    ///         <item>An integer without type prefix (decimal or based) gets the first type that holds it: a negative one the first of
    ///         SINT, INT, DINT, LINT; a non-negative one the first of USINT, INT, UINT, DINT, UDINT, LINT, ULINT. Under the implicit conversions
    ///         of <see cref="PredefinedTypeDeclarations"/> this order makes the literal assignable to the most integer types (e.g. USINT
    ///         converts to all wider signed and unsigned types, SINT only to the signed ones; INT before UINT since INT is the more common).</item>
    ///         <item>A real without type prefix gets REAL if it lies within the REAL range, otherwise LREAL.</item>
    ///         <item><c>TRUE</c> and <c>FALSE</c> get BOOL.</item>
    ///         <item>A literal with a type prefix (<c>INT#5</c>, <c>T#1s</c>, <c>TOD#12:00:00</c>, <c>CHAR#'a'</c>, ...) gets the named
    ///         elementary type.</item>
    ///         <item>A string gets a STRING[n] or WSTRING[n] type sized to its length (<see cref="TypeBuilder.DeclareStringLiteralType(ISyntaxToken, IScope)"/>);
    ///         an untyped string of exactly one character gets CHAR or WCHAR instead, which is assignable to both the character and the string types.</item>
    ///         <item>Anything else gets <see cref="UndefinedTypeDeclaration.Instance"/>.</item>
    ///     </list>
    /// </remarks>
    internal sealed class PredefinedTypeLookup
    {
        /// <summary>
        ///     The elementary types by the names a type prefix may use (full and short names), case-insensitive.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<string, ITypeDeclaration> TypesByPrefix = new Dictionary<string, ITypeDeclaration>(StringComparer.OrdinalIgnoreCase)
        {
            { "SINT", PredefinedTypeDeclarations.SInt },
            { "INT", PredefinedTypeDeclarations.Int },
            { "DINT", PredefinedTypeDeclarations.DInt },
            { "LINT", PredefinedTypeDeclarations.LInt },
            { "USINT", PredefinedTypeDeclarations.USInt },
            { "UINT", PredefinedTypeDeclarations.UInt },
            { "UDINT", PredefinedTypeDeclarations.UDInt },
            { "ULINT", PredefinedTypeDeclarations.ULInt },
            { "BYTE", PredefinedTypeDeclarations.Byte },
            { "WORD", PredefinedTypeDeclarations.Word },
            { "DWORD", PredefinedTypeDeclarations.DWord },
            { "LWORD", PredefinedTypeDeclarations.LWord },
            { "REAL", PredefinedTypeDeclarations.Real },
            { "LREAL", PredefinedTypeDeclarations.LReal },
            { "BOOL", PredefinedTypeDeclarations.Bool },
            { "CHAR", PredefinedTypeDeclarations.Char },
            { "WCHAR", PredefinedTypeDeclarations.WChar },
            { "STRING", PredefinedTypeDeclarations.String },
            { "WSTRING", PredefinedTypeDeclarations.WString },
            { "TIME", PredefinedTypeDeclarations.Time },
            { "T", PredefinedTypeDeclarations.Time },
            { "LTIME", PredefinedTypeDeclarations.LTime },
            { "LT", PredefinedTypeDeclarations.LTime },
            { "DATE", PredefinedTypeDeclarations.Date },
            { "D", PredefinedTypeDeclarations.Date },
            { "LDATE", PredefinedTypeDeclarations.LDate },
            { "LD", PredefinedTypeDeclarations.LDate },
            { "TIME_OF_DAY", PredefinedTypeDeclarations.TOD },
            { "TOD", PredefinedTypeDeclarations.TOD },
            { "LTIME_OF_DAY", PredefinedTypeDeclarations.LTOD },
            { "LTOD", PredefinedTypeDeclarations.LTOD },
            { "DATE_AND_TIME", PredefinedTypeDeclarations.DT },
            { "DT", PredefinedTypeDeclarations.DT },
            { "LDATE_AND_TIME", PredefinedTypeDeclarations.LDT },
            { "LDT", PredefinedTypeDeclarations.LDT },
        };

        /// <summary>
        ///     The types an untyped negative integer literal may get, in the order they are tried.
        /// </summary>
        [NotNull]
        private static readonly IScalarTypeDeclaration[] NegativeIntegerTypes =
        {
            PredefinedTypeDeclarations.SInt, PredefinedTypeDeclarations.Int, PredefinedTypeDeclarations.DInt, PredefinedTypeDeclarations.LInt,
        };

        /// <summary>
        ///     The types an untyped non-negative integer literal may get, in the order they are tried.
        /// </summary>
        [NotNull]
        private static readonly IScalarTypeDeclaration[] NonNegativeIntegerTypes =
        {
            PredefinedTypeDeclarations.USInt, PredefinedTypeDeclarations.Int, PredefinedTypeDeclarations.UInt, PredefinedTypeDeclarations.DInt,
            PredefinedTypeDeclarations.UDInt, PredefinedTypeDeclarations.LInt, PredefinedTypeDeclarations.ULInt,
        };

        /// <summary>
        ///     Finds the type of the given literal.
        /// </summary>
        /// <param name="scope">The scope the literal is used in; sized string types are declared here.</param>
        /// <param name="literal">The literal.</param>
        /// <returns>The type of the literal, or <see cref="UndefinedTypeDeclaration.Instance"/> if it can't be determined.</returns>
        [NotNull]
        public ITypeDeclaration FindType([NotNull] IScope scope, [NotNull] ILiteralSyntax literal)
        {
            ISyntaxToken token = literal.LiteralToken;
            string text = token.Text;
            if (string.IsNullOrEmpty(text))
            {
                return UndefinedTypeDeclaration.Instance;
            }

            if (IsQuoted(text))
            {
                return FindStringType(scope, token, text, text[0] == '\'');
            }

            if (string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "FALSE", StringComparison.OrdinalIgnoreCase))
            {
                return PredefinedTypeDeclarations.Bool;
            }

            int hash = text.IndexOf('#');
            if (hash > 0 && !char.IsDigit(text[0]) && text[0] != '+' && text[0] != '-')
            {
                return FindPrefixedType(scope, token, text.Substring(0, hash), text.Substring(hash + 1));
            }

            if (token.SyntaxKind == SyntaxKind.RealLiteral || text.IndexOf('.') >= 0 || (hash < 0 && text.IndexOfAny(new[] { 'e', 'E' }) >= 0))
            {
                return FindRealType(text);
            }

            return FindIntegerType(text);
        }

        [NotNull]
        private static ITypeDeclaration FindPrefixedType([NotNull] IScope scope, [NotNull] ISyntaxToken token, [NotNull] string prefix, [NotNull] string value)
        {
            ITypeDeclaration type = TypesByPrefix[prefix];
            if (type is IStringTypeDeclaration stringType)
            {
                // STRING#'abc', WSTRING#"abc": sized to the value like an untyped string, but of the named string type
                return FindStringType(scope, token, token.Text, !stringType.IsWString, typed: true);
            }

            // CHAR#'a' and WCHAR#"a" as well as numbers, durations, dates and times have exactly the named type
            return type;
        }

        [NotNull]
        private static ITypeDeclaration FindStringType([NotNull] IScope scope, [NotNull] ISyntaxToken token, [NotNull] string text, bool isString, bool typed = false)
        {
            if (!typed && StCharAndStringUtils.SingleCharUntypedStringPattern.IsMatch(text))
            {
                return isString ? PredefinedTypeDeclarations.Char : PredefinedTypeDeclarations.WChar;
            }

            bool kindIsString = token.SyntaxKind == SyntaxKind.StringLiteral || token.SyntaxKind == SyntaxKind.TypedStringLiteral;
            bool kindIsWString = token.SyntaxKind == SyntaxKind.WStringLiteral || token.SyntaxKind == SyntaxKind.TypedWStringLiteral;
            if (isString ? kindIsString : kindIsWString)
            {
                return TypeBuilder.DeclareStringLiteralType(token, scope);
            }

            // the token kind does not tell the string type (e.g. WSTRING#'abc'): size it here
            int length;
            try
            {
                IStringTypeDeclaration stringType = isString ? PredefinedTypeDeclarations.String : PredefinedTypeDeclarations.WString;
                length = stringType.GetLiteralValue<string>(text).Length;
            }
            catch (FormatException)
            {
                int quote = text.IndexOfAny(new[] { '\'', '"' });
                length = Math.Max(0, text.Length - quote - 2);
            }

            return TypeBuilder.DeclareStringLiteralType(scope, token.Location, length, isString);
        }

        [NotNull]
        private static ITypeDeclaration FindIntegerType([NotNull] string text)
        {
            decimal value;
            try
            {
                if (!DecimalValueProvider.TryParse(text, out value))
                {
                    // not an integer: the literals check reports the text with the type's value provider
                    return PredefinedTypeDeclarations.DInt;
                }
            }
            catch (OverflowException)
            {
                return PredefinedTypeDeclarations.LInt;
            }

            IEnumerable<IScalarTypeDeclaration> candidates = value < decimal.Zero ? NegativeIntegerTypes : NonNegativeIntegerTypes;
            foreach (IScalarTypeDeclaration candidate in candidates)
            {
                var (lowerBound, _, upperBound) = candidate.GetBounds<decimal>();
                if (value >= lowerBound && value <= upperBound)
                {
                    return candidate;
                }
            }

            // too large for any integer type: the literals check reports it against the range of the largest type
            return value < decimal.Zero ? PredefinedTypeDeclarations.LInt : PredefinedTypeDeclarations.ULInt;
        }

        [NotNull]
        private static ITypeDeclaration FindRealType([NotNull] string text)
        {
            try
            {
                double value = PredefinedTypeDeclarations.LReal.GetLiteralValue<double>(text);
                return Math.Abs(value) <= float.MaxValue ? PredefinedTypeDeclarations.Real : PredefinedTypeDeclarations.LReal;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                return PredefinedTypeDeclarations.LReal;
            }
        }

        private static bool IsQuoted([NotNull] string text) =>
            text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0];
    }
}
