/*
 * Parses a direct-address text into an IDirectAccess holding an area, a bit width and a bit
 * offset. ToDirectAccess reads the area and optional width letter from fixed character positions
 * and then passes the remaining digits to ToBitOffset. ToBitOffset converts those digits to a bit
 * offset and reports whether they were well formed. An unknown area or width letter, or an offset
 * with more than one dot, throws ArgumentException.
 */
using System;
using EVRARO.ST.Semantic.Model.Declarations;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class ParserExtensions
    {
        /// <summary>
        /// The character at index 0 is never read. Index 1 is the area, and index 2 is either a
        /// width letter or the first offset digit, in which case width stays 1. Text shorter than
        /// three characters throws IndexOutOfRangeException.
        /// </summary>
        public static IDirectAccess ToDirectAccess([NotNull] this string addressText)
        {
            var area = GetArea(addressText[1]);
            var width = 1;

            ulong bitOffset;
            bool isValidBitOffset;
            if (!uint.TryParse(addressText[2].ToString(), out uint _))
            {
                width = GetWidth(addressText[2]);
                bitOffset = addressText.Substring(3).ToBitOffset(width, out isValidBitOffset);
            }
            else
            {
                bitOffset = addressText.Substring(2).ToBitOffset(width, out isValidBitOffset);
            }

            return new DirectAccess(
                area,
                isValidBitOffset,
                width,
                bitOffset
            );
        }

        private static int GetWidth(char widthSymbol)
        {
            switch (widthSymbol)
            {
                case 'X':
                case 'x':
                    return 1;
                case 'B':
                case 'b':
                    return 8;
                case 'W':
                case 'w':
                    return 16;
                case 'D':
                case 'd':
                    return 32;
                case 'L':
                case 'l':
                    return 64;
                default:
                    throw new ArgumentException("Unexpected width", nameof(widthSymbol));
            }
        }

        private static DirectAccessArea GetArea(char areaSymbol)
        {
            switch (areaSymbol)
            {
                case 'I':
                case 'i':
                    return DirectAccessArea.Input;
                case 'Q':
                case 'q':
                    return DirectAccessArea.Output;
                case 'M':
                case 'm':
                    return DirectAccessArea.Memory;
                default:
                    throw new ArgumentException("Unexpected area", nameof(areaSymbol));
            }
        }

        /// <summary>
        /// Without a dot and at width 1, the number is already a bit index. Otherwise the first
        /// part counts bytes and is shifted left by 3, so M W 10 gives 80. A failed parse sets
        /// isValid false and yields 0.
        /// </summary>
        public static ulong ToBitOffset([NotNull] this string offsetText, int width, out bool isValid)
        {
            var splitOffsetText = offsetText.Split('.');
            var partsCount = splitOffsetText.Length;
            if (partsCount > 2)
                throw new ArgumentException("Unsupported addressing", nameof(offsetText));

            if (partsCount == 1 && width == 1)
            {
                isValid = uint.TryParse(splitOffsetText[0], out var singleBitAddress);
                return singleBitAddress;
            }

            isValid = uint.TryParse(splitOffsetText[0], out var byteOffset);
            if (!isValid || partsCount == 1)
                return (ulong)byteOffset << 3;

            if (width == 1)
            {
                // A bit part is accepted only at width 1 and must be 0 to 7. So 0.3 gives 3, while
                // 2.9 gives 25 and is marked invalid.
                isValid = isValid & byte.TryParse(splitOffsetText[1], out byte bit);
                isValid = isValid & bit < 8;
                return ((ulong)byteOffset << 3) + bit;
            }

            // A dotted offset at a wider width, such as 4.1 for a word, is reported invalid with
            // offset 0.
            isValid = false;
            return default;
        }
    }
}
