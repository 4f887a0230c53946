/*
 * Performs integer arithmetic on 64-bit values and reports whether the result overflows a narrower
 * target bit width. Each public operation that takes a width first computes in full 64-bit
 * precision, producing a value and an overflow flag. It then passes that pair to SignedCast or
 * UnsignedCast, which truncates the value to the width and adds overflow when truncation changed
 * it. Signed division and modulo also flag the most-negative-value-divided-by-minus-one case for
 * the target width. The bitwise operations never report overflow.
 */
using System;

namespace EVRARO.ST.Semantic.Arithmetic {

    internal static class IntegerArithmetic
    {
        /// <summary>
        /// Accepts widths 2 to 64, keeps the low bitwidth bits and sign-extends from bit
        /// bitwidth-1. For example, with width 8 and value 200: the mask is ...FF80, 200 &amp; 0x7F
        /// gives 72, bit 7 is set so 72 | mask gives -56, and because -56 differs from 200 the
        /// overflow flag is true.
        /// </summary>
        public static (bool overflow, long) SignedCast((bool overflow, long value) input, int bitwidth)
        {
            if (bitwidth < 2) throw new ArgumentOutOfRangeException(nameof(bitwidth));
            if (bitwidth > 64) throw new ArgumentOutOfRangeException(nameof(bitwidth));
            var mask = -1L << (bitwidth - 1);
            var highestBit = 1L << (bitwidth - 1);
            var converted = input.value & ~mask;
            if ((input.value & highestBit) != 0)
            {
                converted = converted | mask;
            }

            return (input.overflow || converted != input.value, converted);
        }

        /// <summary>
        /// Keeps the low bitwidth bits, accepting widths 1 to 64; for example, width 8 turns 300
        /// into 44 and reports overflow.
        /// </summary>
        public static (bool overflow, ulong) UnsignedCast((bool overflow, ulong value) input, int bitwidth)
        {
            if (bitwidth < 1) throw new ArgumentOutOfRangeException(nameof(bitwidth));
            if (bitwidth > 64) throw new ArgumentOutOfRangeException(nameof(bitwidth));
            var mask = ulong.MaxValue << bitwidth;
            // C# uses only the low six bits of a ulong shift count, so shifting by 64 is a shift
            // by 0 and would give MaxValue, clearing every bit; a zero mask keeps all 64 bits.
            if (bitwidth == 64) mask = 0;
            var converted = input.value & ~mask;
            return (input.overflow || converted != input.value, converted);
        }

        public static (bool overflow, long) SignedAdd(long x, long y)
        {
            // HD, section 2-13
            var res = x + y;
            // Overflow happens only when the result's sign differs from the signs of both
            // operands; for example, long.MaxValue + 1 wraps to long.MinValue.
            return (((res ^ x) & (res ^ y)) < 0, res);
        }

        public static (bool overflow, long) SignedAdd(long x, long y, int bitwidth)
        {
            // The 64-bit overflow flag is carried into the cast, which adds any overflow caused by
            // the narrower width.
            return SignedCast(SignedAdd(x, y), bitwidth);
        }

        public static (bool overflow, ulong) UnsignedAdd(ulong x, ulong y)
        {
            var res = unchecked(x + y);
            // Unsigned wraparound leaves a result smaller than x exactly when a carry went out of
            // bit 63.
            return (res < x, res);
        }

        public static (bool overflow, ulong) UnsignedAdd(ulong x, ulong y, int bitwidth)
        {
            return UnsignedCast(UnsignedAdd(x, y), bitwidth);
        }

        public static (bool overflow, long) SignedSub(long x, long y)
        {
            // HD, section 2-13
            var res = x - y;
            // Overflow happens only when the operands differ in sign and the result's sign differs
            // from x; for example, long.MinValue - 1 wraps to long.MaxValue.
            return (((x ^ y) & (res ^ x)) < 0, res);
        }

        public static (bool overflow, long) SignedSub(long x, long y, int bitwidth)
        {
            return SignedCast(SignedSub(x, y), bitwidth);
        }

        public static (bool overflow, ulong) UnsignedSub(ulong x, ulong y)
        {
            var res = unchecked(x - y);
            // A borrow wraps the result above x; for example, 3 - 5 becomes ulong.MaxValue - 1.
            return (res > x, res);
        }

        public static (bool overflow, ulong) UnsignedSub(ulong x, ulong y, int bitwidth)
        {
            return UnsignedCast(UnsignedSub(x, y), bitwidth);
        }

        /// <summary>
        /// Computes the most negative value for the width; with width 8 the mask is ...FF80,
        /// to2PowNm1 is 127 and iMin is -128, so -128 with divisor -1 is flagged. The check is also
        /// applied to modulo.
        /// </summary>
        private static (bool overflow, long) ApplySignedDivisionOverflowPredicate((bool overflow, long value) input, long x, long y, int bitwidth)
        {
            var mask = -1L << (bitwidth - 1);
            var to2PowNm1 = -1L ^ mask;
            var iMin = -1L * (to2PowNm1 + 1);
            return (
                    input.overflow || (x == iMin && y == -1),
                    input.value
                );
        }

        private static (bool overflow, long) SignedDivide(long x, long y)
        {
            // A zero divisor throws here, while the modulo operations return 0 for it.
            if (y == 0) throw new DivideByZeroException();
            // In .NET, long.MinValue / -1 throws OverflowException, so this case returns the
            // wrapped value with overflow set instead of dividing.
            if (x == long.MinValue && y == -1)
            { //HD, section 2-18.
                return (true, long.MinValue)!;
            }

            var res = x / y;
            return (false, res);
        }

        public static (bool overflow, long) SignedDivide(long x, long y, int bitwidth)
        {
            return SignedCast(
                    ApplySignedDivisionOverflowPredicate(
                        SignedDivide(x, y),
                        x,
                        y,
                        bitwidth
                    ), bitwidth);
        }

        private static (bool overflow, ulong) UnsignedDivide(ulong x, ulong y)
        {
            if (y == 0) throw new DivideByZeroException();
            var res = x / y;
            return (false, res);
        }

        public static (bool overflow, ulong) UnsignedDivide(ulong x, ulong y, int bitwidth)
        {
            return UnsignedCast(
                UnsignedDivide(x, y), bitwidth);
        }

        private static (bool overflow, long) SignedStMod(long x, long y)
        {
            // IEC 61131-3: x % y <=> x - (x/y)*y
            // Note also that this is the ST modulo operation with
            // an sign of the result equal to sing(x MOD y) = sign(x)
            // for y /= 0 and (x MOD y = 0) for y == 0.
            if (y == 0) return (false, 0)!;
            // In .NET, long.MinValue % -1 also throws OverflowException, so this case is answered
            // before the % operator runs.
            if (x == long.MinValue && y == -1)
            { //HD, section 2-18.
                return (true, 0)!;
            }

            var res = x % y;
            return (false, res);
        }

        public static (bool overflow, long) SignedStMod(long x, long y, int bitwidth)
        {
            return SignedCast(
                ApplySignedDivisionOverflowPredicate(
                    SignedStMod(x, y),
                    x,
                    y,
                    bitwidth
                ), bitwidth);
        }

        private static (bool overflow, ulong) UnsignedStMod(ulong x, ulong y)
        {
            // IEC 61131-3: x % y <=> x - (x/y)*y
            // Note also that this is the ST modulo operation
            // with (x MOD y = 0) for y == 0.
            if (y == 0) return (false, 0)!;
            var res = x % y;
            return (false, res);
        }

        public static (bool overflow, ulong) UnsignedStMod(ulong x, ulong y, int bitwidth)
        {
            return UnsignedCast(
                UnsignedStMod(x, y), bitwidth);
        }

        public static (bool overflow, long) SignedMultiply(long x, long y)
        {
            // Adaption of hackers delight 2-13 for the inverse test

            var res = x * y;
            // The first clause must short-circuit because long.MinValue * -1 wraps to
            // long.MinValue, and dividing that back by -1 would throw. Otherwise, a product that
            // does not divide back to x has overflowed.
            var overflow = (y < 0 && x == long.MinValue) || (y != 0 && !(res / y == x));
            return (overflow, res);
        }

        public static (bool overflow, long) SignedMultiply(long x, long y, int bitwidth)
        {
            return SignedCast(SignedMultiply(x, y), bitwidth);
        }

        public static (bool overflow, ulong) UnsignedMultiply(ulong x, ulong y)
        {
            // HD 2-13, also valid for unsigned for low multiply.
            var res = x * y;
            // For example, 2^32 * 2^32 wraps to 0, and 0 / 2^32 is not x, so overflow is reported.
            var overflow = y != 0 && !(res / y == x);
            return (overflow, res);
        }

        public static (bool overflow, ulong) UnsignedMultiply(ulong x, ulong y, int bitwidth)
        {
            return UnsignedCast(UnsignedMultiply(x, y), bitwidth);
        }

        /// <summary>
        /// UnsignedNot uses this because ~x sets every bit above the width, and the cast would
        /// report those bits as overflow; for example, width 8 and x = 0 give 255 with the flag
        /// dropped.
        /// </summary>
        private static (bool overflow, ulong) HideOverflow((bool overflow, ulong value) input)
        {
            return (false, input.value);
        }

        internal static (bool overflow, ulong) UnsignedNot(ulong x, int bitWidth)
        {
            // NOTE. C# ~ is equivalent to binary NOT, it is not the logical negation (! in C#)
            return HideOverflow(UnsignedCast((false, ~x), bitWidth));
        }

        /// <summary>
        /// These bitwise operations apply no width cast, because the result stays within the width
        /// whenever both inputs do.
        /// </summary>
        public static (bool, ulong) UnsignedAnd(ulong x, ulong y)
        {
            return (false, x & y);
        }

        public static (bool, ulong) UnsignedOr(ulong x, ulong y)
        {
            return (false, x | y);
        }

        public static (bool, ulong) UnsignedXOr(ulong x, ulong y)
        {
            return (false, x ^ y);
        }
    }
}
