using System.Text.RegularExpressions;
using System.Text;
using System;
using System.Collections.Generic;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// Utility class for dissecting and interpreting string and char literal values.
    /// </summary>
    internal class StCharAndStringUtils
    {
        /// <summary>
        /// Regular expression for matching single char string literals.
        /// </summary>
        public static readonly Regex SingleCharUntypedStringPattern = new Regex(@"^(('([^\$]|\$([lLnNpPrRtT'""\$]|[a-fA-F0-9]{2}))')|(""([^\$]|\$([lLnNpPrRtT'""\$]|[a-fA-F0-9]{4}))""))$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// Regular expression for parsing char and string literals.
        /// </summary>
        private static readonly Regex CharAndStringParsePattern = new Regex("^((?<TypeData>(CHAR|WCHAR|STRING|WSTRING))#)?((?<IntData>[\\+\\-0-9A-F#_]+)|'(?<SStringData>.*)'|\"(?<DStringData>.*)\")$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>
        /// Map of legal single char escapes.
        /// </summary>
        private static readonly Dictionary<char, string> SingleCharEscapes = new Dictionary<char, string>
        {
            { '$', "$" },
            { 'L', "\n" },
            { 'l', "\n" },
            { 'R', "\r" },
            { 'r', "\r" },
            { 'N', "\r\n" },
            { 'n', "\r\n" },
            { 'T', "\t" },
            { 't', "\t" },
            { 'P', "\f" },
            { 'p', "\f" },
        };

        /// <summary>
        /// Maps a value literal subkind to a corresponding dictionary of single char escapes.
        /// </summary>
        private static readonly Dictionary<StCharsValueKind, Dictionary<char, string>> SingleEscapeMap = new Dictionary<StCharsValueKind, Dictionary<char, string>>
        {
            { StCharsValueKind.S_String, new Dictionary<char, string>(SingleCharEscapes) { { '\'', "'" } } },
            { StCharsValueKind.D_String, new Dictionary<char, string>(SingleCharEscapes) { { '"', "\"" } } }
        };

        /// <summary>
        /// Map of legal hex escapes.
        /// </summary>
        private static readonly Dictionary<char, int> HexCharMap = new Dictionary<char, int>
        {
            { '0', 0 },
            { '1', 1 },
            { '2', 2 },
            { '3', 3 },
            { '4', 4 },
            { '5', 5 },
            { '6', 6 },
            { '7', 7 },
            { '8', 8 },
            { '9', 9 },
            { 'a', 0xA },
            { 'b', 0xB },
            { 'c', 0xC },
            { 'd', 0xD },
            { 'e', 0xE },
            { 'f', 0xF },
            { 'A', 0xA },
            { 'B', 0xB },
            { 'C', 0xC },
            { 'D', 0xD },
            { 'E', 0xE },
            { 'F', 0xF },
        };

        /// <summary>
        /// Maximum number of char units available to the string builder.
        /// Threads allocating larger amounts of memory than this are not allowed
        /// to return the string builder to the thread statics storage to avoid
        /// the memory being kept in the thread statics storage for a long time.
        /// </summary>
        private const int MAX_STRING_BUILDER_CAPACITY = 4096;

        /// <summary>
        /// A simple string builder that can be cached using thread statics.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder StringBuilder = new StringBuilder(MAX_STRING_BUILDER_CAPACITY);

        /// <summary>
        /// Map of unprintable characters to replacement characters from the unicode control picture block.
        /// </summary>
        private static readonly Dictionary<char, char> UnprintableReplacementChars = CreateUnprintableReplacementChars();

        /// <summary>
        /// Dissects the given string or char literal text into its type and value parts.
        /// </summary>
        /// <param name="literalText">The literal text to dissect.</param>
        /// <returns>A tuple of type kind, value kind and the value data.</returns>
        public static (StCharsTypeKind, StCharsValueKind, string) DissectStringOrCharLiteral(string literalText)
        {
            if (literalText == null)
            {
                throw new ArgumentNullException(nameof(literalText));
            }

            // Stays Untyped when the literal has no CHAR#, WCHAR#, STRING# or WSTRING# prefix.
            StCharsTypeKind typeKind = StCharsTypeKind.Untyped;

            // The pattern is anchored and case-insensitive. The quoted bodies use a greedy .* with
            // Singleline, so inner quotes and newlines stay in valueData and are judged later by
            // ParseStringValue. IntData takes the digits, hex letters, signs, '#' and '_' as they
            // stand, without parsing them.
            Match match = CharAndStringParsePattern.Match(literalText);

            if (!match.Success)
            {
                throw new FormatException("parameter literalText does not represent a string or char literal");
            }

            StCharsValueKind valueKind;
            string valueData;

            Group typeData = match.Groups["TypeData"];
            Group intData = match.Groups["IntData"];
            Group singleStringData = match.Groups["SStringData"];
            Group doubleStringData = match.Groups["DStringData"];

            if (typeData.Success)
            {
                // Relies on StCharsTypeKind having a member for each of the four prefixes,
                // compared ignoring case; otherwise Enum.Parse throws ArgumentException.
                typeKind = (StCharsTypeKind)Enum.Parse(typeof(StCharsTypeKind), typeData.Value, true);
            }

            // The three value groups sit in separate alternatives of the pattern, so at most one
            // of them can succeed.
            if (intData.Success)
            {
                valueKind = StCharsValueKind.Int;
                valueData = intData.Value;
            }
            else if (singleStringData.Success)
            {
                valueKind = StCharsValueKind.S_String;
                valueData = singleStringData.Value;
            }
            else if (doubleStringData.Success)
            {
                valueKind = StCharsValueKind.D_String;
                valueData = doubleStringData.Value;
            }
            else
            {
                // Should never happen, because the regular expression would have failed otherwise.
                throw new NotSupportedException();
            }

            return (typeKind, valueKind, valueData);
        }

        /// <summary>
        /// Parses the given string value between single or double quotes.
        /// </summary>
        /// <param name="kind">
        /// The kind of quote used to delimit the value.
        /// The value must be <see cref="StCharsValueKind.S_String"/> or <see cref="StCharsValueKind.D_String"/>.
        /// </param>
        /// <param name="valueData">The value to parse.</param>
        /// <returns>A tuple of parse result and the parsed value.</returns>
        public static (StCharsStringValueParseResult, string) ParseStringValue(StCharsValueKind kind, string valueData)
        {
            if (kind != StCharsValueKind.S_String && kind != StCharsValueKind.D_String)
            {
                throw new ArgumentOutOfRangeException(nameof(kind));
            }

            if (valueData == null)
            {
                throw new ArgumentNullException(nameof(valueData));
            }

            // Using spans enables passing around references in a safe but more efficient way than using indices.
            ReadOnlySpan<char> valueDataSpan = valueData.AsSpan();

            int index = 0;
            StCharsStringValueParseResult parseResult = StCharsStringValueParseResult.Ok;

            // The input length is a sufficient capacity, because no escape produces more chars
            // than it consumes: "$N" (2) gives "\r\n" (2), "$41" (3) gives 1, "$0041" (5) gives 1.
            StringBuilder builder = AcquireStringBuilder(valueData.Length);

            // Parsing stops at the first non-Ok result. The partial text built so far is still
            // returned with that result.
            while (index < valueDataSpan.Length && parseResult == StCharsStringValueParseResult.Ok)
            {
                char ch = valueDataSpan[index++];

                if (ch == '$')
                {
                    (parseResult, index) = ReadControlSequence(kind, valueDataSpan, index, builder);
                }
                else
                {
                    // Single-quoted text is limited to 8-bit chars (0..255). Double-quoted text
                    // accepts any UTF-16 unit.
                    if (kind == StCharsValueKind.S_String &&
                        ch > byte.MaxValue)
                    {
                        parseResult = StCharsStringValueParseResult.CharacterOutOfBounds;
                    }
                    else if (ch < ' ')
                    {
                        // no printable character other than an escape
                        parseResult = StCharsStringValueParseResult.CharacterOutOfBounds;
                    }

                    // The offending char is still appended; the loop ends right after because
                    // parseResult is no longer Ok.
                    builder.Append(ch);
                }
            }

            // GetAndRelease must run on every path that acquired a builder so the builder can go
            // back to the thread cache.
            return (parseResult, GetAndRelease(builder));
        }

        /// <summary>
        /// Reads a control sequence from the given span at the given index into the given builder.
        /// </summary>
        /// <param name="kind">
        /// The kind of quote used to delimit the value.
        /// The value must be <see cref="StCharsValueKind.S_String"/> or <see cref="StCharsValueKind.D_String"/>.
        /// </param>
        /// <param name="valueDataSpan">The span to read from.</param>
        /// <param name="index">The index to start reading from.</param>
        /// <param name="builder">The builder to append to.</param>
        /// <returns>A tuple containing the result of the operation and the new index.</returns>
        private static (StCharsStringValueParseResult, int) ReadControlSequence(
            StCharsValueKind kind,
            ReadOnlySpan<char> valueDataSpan, int index, StringBuilder builder)
        {
            // index points just past the '$'. A trailing "$" with nothing after it reports
            // UnexpectedEndOfControlSequence.
            if (!PeekChar(valueDataSpan, index, out char ch))
            {
                return (StCharsStringValueParseResult.UnexpectedEndOfControlSequence, index);
            }

            // The quote escape depends on the kind: $' is known only in single-quoted text and $"
            // only in double-quoted text; the other quote falls through to IllegalControlSequence.
            if (SingleEscapeMap[kind].TryGetValue(ch, out string singleEscape))
            {
                builder.Append(singleEscape);
                return (StCharsStringValueParseResult.Ok, index + 1);
            }

            if (HexCharMap.TryGetValue(ch, out int firstHexVal))
            {
                char ch2;
                int hexVal2;

                // Single-quoted hex escapes take exactly two digits, e.g. "$41" gives 4*16+1 = 65.
                // Double-quoted ones take four, e.g. "$0041" also gives 65.
                if (kind == StCharsValueKind.S_String)
                {
                    if (!PeekChar(valueDataSpan, index + 1, out ch2))
                    {
                        return (StCharsStringValueParseResult.UnexpectedEndOfControlSequence, index);
                    }

                    // A non-hex second digit falls through to IllegalControlSequence.
                    if (HexCharMap.TryGetValue(ch2, out hexVal2))
                    {
                        builder.Append((char)(firstHexVal * 16 + hexVal2));
                        return (StCharsStringValueParseResult.Ok, index + 2);
                    }
                }
                else
                {
                    // All four positions must exist before any digit is checked, so "$0G" at the
                    // end reports an unexpected end rather than an illegal sequence.
                    if (!PeekChar(valueDataSpan, index + 1, out ch2) ||
                        !PeekChar(valueDataSpan, index + 2, out char ch3) ||
                        !PeekChar(valueDataSpan, index + 3, out char ch4))
                    {
                        return (StCharsStringValueParseResult.UnexpectedEndOfControlSequence, index);
                    }

                    if (HexCharMap.TryGetValue(ch2, out hexVal2) &&
                        HexCharMap.TryGetValue(ch3, out int hexVal3) &&
                        HexCharMap.TryGetValue(ch4, out int hexVal4))
                    {
                        builder.Append((char)(
                            firstHexVal * 16 * 16 * 16 +
                                      hexVal2 * 16 * 16 +
                                                hexVal3 * 16 +
                                                          hexVal4));
                        return (StCharsStringValueParseResult.Ok, index + 4);
                    }
                }
            }

            // index is returned unchanged; the caller stops looping on any non-Ok result.
            return (StCharsStringValueParseResult.IllegalControlSequence, index);
        }

        /// <summary>
        /// Peeks the char at the given index of the given span.
        /// </summary>
        /// <param name="span">The span to peek in.</param>
        /// <param name="index">The index to peek at.</param>
        /// <param name="ch">The char at the given index or the default value of char.</param>
        /// <returns>True if the index was valid, false if it exceeded the bounds.</returns>
        private static bool PeekChar(ReadOnlySpan<char> span, int index, out char ch)
        {
            if (index >= span.Length)
            {
                ch = default;
                return false;
            }

            ch = span[index];
            return true;
        }

        /// <summary>
        /// Acquires a string builder suitable for the given capacity requirement.
        /// </summary>
        /// <param name="capacity">The capacity requirement.</param>
        /// <returns>A string builder ready to use.</returns>
        private static StringBuilder AcquireStringBuilder(int capacity)
        {
            // Large requests get a fresh builder and leave the cached one in place.
            if (capacity > MAX_STRING_BUILDER_CAPACITY)
            {
                return new StringBuilder();
            }

            // A ThreadStatic initializer runs only on the first thread that touches the class; on
            // every other thread the field starts null, hence the fallback.
            StringBuilder builder = StringBuilder ?? new StringBuilder();
            // The field is emptied while the builder is in use, so a nested acquire on the same
            // thread gets its own builder instead of sharing this one.
            StringBuilder = null;
            builder.Clear();
            return builder;
        }

        /// <summary>
        /// Transforms the content of the given string builder to a string and releases the string builder
        /// into the thread statics storage if appropriate.
        /// </summary>
        /// <param name="builder">The string builder to transform.</param>
        /// <returns>The final string.</returns>
        private static string GetAndRelease(StringBuilder builder)
        {
            // The text is taken before the builder can be handed back for reuse.
            string value = builder.ToString();

            // store the string builder for this thread only if its capacity stays below the maximum
            if (builder.Capacity < MAX_STRING_BUILDER_CAPACITY)
            {
                StringBuilder = builder;
            }

            return value;
        }

        /// <summary>
        /// Escapes the potentially unsafe given value string to a safe string representation.
        /// </summary>
        /// <param name="valueString">The value string to make safe.</param>
        /// <returns>The safe value representation of the given string.</returns>
        public static string SafeEscape(string valueString)
        {
            // AsSpan on a null string yields an empty span, so null is returned unchanged.
            ReadOnlySpan<char> span = valueString.AsSpan();

            // Scanning first means text without mapped chars is returned as is, with no
            // allocation.
            for (int i = 0; i < span.Length; i++)
            {
                if (UnprintableReplacementChars.ContainsKey(span[i]))
                {
                    return Escape(span);
                }
            }

            return valueString;
        }

        /// <summary>
        /// Escapes the char replacements in the given span.
        /// </summary>
        /// <param name="span">The span to be escaped.</param>
        /// <returns>The escaped string.</returns>
        private static string Escape(ReadOnlySpan<char> span)
        {
            StringBuilder builder = AcquireStringBuilder(span.Length);

            for (int i = 0; i < span.Length; i++)
            {
                char ch = span[i];

                if (UnprintableReplacementChars.TryGetValue(ch, out char replacement))
                {
                    builder.Append(replacement);
                }
                else
                {
                    builder.Append(ch);
                }
            }

            return GetAndRelease(builder);
        }

        /// <summary>
        /// Creates the map of unprintable characters to replacement characters from the unicode control picture block.
        /// </summary>
        /// <returns>The created replacement map.</returns>
        private static Dictionary<char, char> CreateUnprintableReplacementChars()
        {
            var writableChars = new Dictionary<char, char>();
            // Maps 0x00..0x1F onto U+2400..U+241F, e.g. tab 0x09 becomes U+2409.
            for (int ch = 0x00; ch < 0x20; ch++)
            {
                writableChars.Add((char)ch, (char)(0x2400 + ch));
            }

            // Keys must be distinct, since Add throws on duplicates. NEL and the line and
            // paragraph separators all map to U+2424, and DEL maps to U+2421. The two direction
            // overrides U+202D and U+202E become U+FFFD so they cannot reorder the text around
            // them when shown.
            writableChars.Add('\u0085', '\u2424');
            writableChars.Add('\u2028', '\u2424');
            writableChars.Add('\u2029', '\u2424');
            writableChars.Add('\x7F', '\u2421');
            writableChars.Add('\x202D', '\uFFFD');
            writableChars.Add('\x202E', '\uFFFD');

            return writableChars;
        }
    }
}
