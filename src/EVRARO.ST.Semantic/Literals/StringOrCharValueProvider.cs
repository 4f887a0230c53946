using System;
using System.Linq;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// A value provider for string and char literal values.
    /// This provider delegates int value retrieval to another value provider.
    /// </summary>
    internal sealed class StringOrCharValueProvider : IValueProvider<decimal>, IValueProvider<string>
    {
        /// <summary>
        /// Gets the decimal value provider used for providing int values.
        /// </summary>
        [NotNull]
        public IValueProvider<decimal> DecimalValueProvider { get; }

        /// <summary>
        /// Constructs a new string or char provider.
        /// </summary>
        /// <param name="decimalValueProvider">The decimal value provider to use for providing int values.</param>
        public StringOrCharValueProvider([NotNull] IValueProvider<decimal> decimalValueProvider)
        {
            DecimalValueProvider = decimalValueProvider;
        }

        /// <summary>
        /// The decimal value of a char literal is its char code. This goes through the char path,
        /// which also enforces exactly one character.
        /// </summary>
        decimal IValueProvider<decimal>.GetValue(string literal)
        {
            return GetCharValueInternal(literal, out _);
        }

        /// <inheritdoc />
        public string GetValue(string literal)
        {
            return GetStringValueInternal(literal, out _);
        }

        /// <summary>
        /// Gets the string value from the dissection of the given literal.
        /// </summary>
        /// <param name="literal">The string literal.</param>
        /// <param name="valueKind">The determined <see cref="StCharsValueKind"/>.</param>
        /// <returns>The string value.</returns>
        private string GetStringValueInternal(string literal, out StCharsValueKind valueKind)
        {
            (StCharsTypeKind typeKind, StCharsValueKind kind, string valueData) = GetDissection(literal);

            valueKind = kind;

            // The Int form hands the whole literal, prefix included, to the decimal provider. The
            // decimal-to-char cast throws OverflowException outside 0..65535.
            if (kind == StCharsValueKind.Int)
            {
                decimal charCode = DecimalValueProvider.GetValue(literal);
                return $"{(char)charCode}";
            }

            if (kind == StCharsValueKind.S_String || kind == StCharsValueKind.D_String)
            {
                (StCharsStringValueParseResult parseResult, string value) = StCharAndStringUtils.ParseStringValue(kind, valueData);

                // This throws on any quote or parse error before the value is returned, so a
                // partially parsed value never escapes.
                CheckParseAndDissectionErrors(literal, (typeKind, kind, valueData), (parseResult, value));
                return value;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the char value from the dissection of the given literal.
        /// </summary>
        /// <param name="literal">The char literal.</param>
        /// <param name="valueKind">The determined <see cref="StCharsValueKind"/>.</param>
        /// <returns>The char value.</returns>
        private char GetCharValueInternal(string literal, out StCharsValueKind valueKind)
        {
            (StCharsTypeKind typeKind, StCharsValueKind kind, string valueData) = GetDissection(literal);

            valueKind = kind;

            if (kind == StCharsValueKind.Int)
            {
                return (char)DecimalValueProvider.GetValue(literal);
            }

            if (kind == StCharsValueKind.S_String || kind == StCharsValueKind.D_String)
            {
                (StCharsStringValueParseResult parseResult, string value) = StCharAndStringUtils.ParseStringValue(kind, valueData);

                CheckParseAndDissectionErrors(literal, (typeKind, kind, valueData), (parseResult, value));

                // The length is checked after escapes are resolved: "'$N'" parses to "\r\n", which
                // has length 2 and is rejected even though it is one escape.
                if (value.Length != 1)
                {
                    // SafeEscape keeps raw control and direction chars of the literal out of the
                    // message text.
                    throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(literal) + "» does not represent exactly one character.");
                }

                return value[0];
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the dissection of the given literal using the <see cref="StCharAndStringUtils.DissectStringOrCharLiteral"/> method
        /// and checks whether that succeeded.
        /// </summary>
        /// <param name="literal">The literal to dissect.</param>
        /// <returns>The dissection of the literal.</returns>
        private static (StCharsTypeKind, StCharsValueKind, string) GetDissection(string literal)
        {
            (StCharsTypeKind typeKind, StCharsValueKind valueKind, string valueData) = StCharAndStringUtils.DissectStringOrCharLiteral(literal);

            if (valueKind == StCharsValueKind.Undefined)
            {
                throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(literal) + "» is invalid.");
            }

            return (typeKind, valueKind, valueData);
        }

        /// <summary>
        /// Checks the given values of a char and string dissection and a string value parse result for any unexpected parts.
        /// </summary>
        /// <param name="valueString">The value string.</param>
        /// <param name="dissection">The dissection of the value string.</param>
        /// <param name="parseData">The string value parse result.</param>
        private static void CheckParseAndDissectionErrors(string valueString, (StCharsTypeKind typeKind, StCharsValueKind valueKind, string valueData) dissection, (StCharsStringValueParseResult result, string value) parseData)
        {
            // CHAR and STRING require single quotes; WCHAR, WSTRING and untyped literals accept
            // either kind. These quote checks run before the parse result is examined, so a
            // wrongly quoted CHAR with a bad escape reports the quote error.
            if (dissection.typeKind == StCharsTypeKind.Char && dissection.valueKind == StCharsValueKind.D_String)
            {
                throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(valueString) + "» must be enclosed by single quotes for type CHAR.");
            }

            if (dissection.typeKind == StCharsTypeKind.String && dissection.valueKind == StCharsValueKind.D_String)
            {
                throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(valueString) + "» must be enclosed by single quotes for type STRING.");
            }

            if (parseData.result == StCharsStringValueParseResult.IllegalControlSequence)
            {
                throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(valueString) + "» contains an illegal control sequence.");
            }

            if (parseData.result == StCharsStringValueParseResult.UnexpectedEndOfControlSequence)
            {
                throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(valueString) + "» contains a control sequence ending unexpectedly.");
            }

            if (parseData.result == StCharsStringValueParseResult.CharacterOutOfBounds)
            {
                throw new FormatException("The literal value «" + StCharAndStringUtils.SafeEscape(valueString) + "» contains a character exceeding the valid range.");
            }
        }
    }
}
