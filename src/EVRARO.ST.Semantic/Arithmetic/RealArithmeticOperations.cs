/*
 * Folds real-number binary operators on evaluated constant results in single or double precision,
 * and classifies or normalizes floating-point values. RealValueBinOp reads both operands through
 * DeferredInterpret in the chosen precision, applies +, -, *, / or exponentiation, and records the
 * operands as inputs. GetFloatFlags maps a value to infinity, NaN and denormal flags, and
 * FlushToZero replaces denormals with a signed zero. Both helpers use the same strict bounds
 * against the smallest normal magnitude.
 */
using System;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Expressions;
using FlagsEnum = EVRARO.ST.Semantic.Model.Expressions.ExpressionEvalResultsFlags;

namespace EVRARO.ST.Semantic.Arithmetic
{
    internal static class RealArithmeticOperations
    {
        /// <summary>
        /// 1 &lt;&lt; 16 is the int constant 65536 converted to float, and each following constant
        /// squares the previous one.
        /// </summary>
        private const float TWO_POW_16 = 1 << 16;
        private const float TWO_POW_32 = TWO_POW_16 * TWO_POW_16;
        private const float TWO_POW_64 = TWO_POW_32 * TWO_POW_32;
        /// <summary>
        /// The float 2^64 is widened to double before squaring because 2^128 lies just above
        /// float.MaxValue and would become infinity in float arithmetic, while 2^512 still fits
        /// well within double range.
        /// </summary>
        private const double TWO_POW_128 = (double)TWO_POW_64 * TWO_POW_64;
        private const double TWO_POW_256 = TWO_POW_128 * TWO_POW_128;
        private const double TWO_POW_512 = TWO_POW_256 * TWO_POW_256;

        /// <summary>
        /// These are the smallest positive normal magnitudes of IEEE 754 single (2^-126) and double
        /// (2^-1022) precision, and values strictly between zero and them are denormal.
        /// </summary>
        public const float FLOAT_MIN_NORMAL = 1.175494351E-38F;
        public const double DOUBLE_MIN_NORMAL = 2.2250738585072014E-308d;

        /// <summary>
        /// kind must be one of the five arms, so any other kind, such as Modulo, throws
        /// NotSupportedException. Division follows IEEE rules, so x / 0 gives infinity or NaN
        /// rather than an exception, and GetFloatFlags classifies such values.
        /// </summary>
        public static ConstantEvaluationResult RealValueBinOp(
            in ConstantEvaluationResult leftResult,
            in ConstantEvaluationResult rightResult,
            SemanticBinaryExpressionKind kind,
            bool isSinglePrecision)
        {
            if (isSinglePrecision)
            {
                var left = new DeferredInterpret<float>(leftResult);
                var right = new DeferredInterpret<float>(rightResult);
                // Exponentiation runs Math.Pow in double and casts the result to float; for
                // example, 2 ** 0.5 gives 1.4142135623730951, stored as 1.4142135f. A NaN base
                // with an exponent of either signed zero is answered with NaN before Math.Pow is
                // reached.
                var result =
                    kind switch
                    {
                        SemanticBinaryExpressionKind.Addition =>
                            left + right,
                        SemanticBinaryExpressionKind.Subtraction =>
                            left - right,
                        SemanticBinaryExpressionKind.Multiply =>
                            left * right,
                        SemanticBinaryExpressionKind.Divide =>
                            left / right,
                        SemanticBinaryExpressionKind.Exponentiation =>
                            // NOTE: The generation of single precision exponentiation raises
                            // the bar for test cases for +, - , /, *, but not for the exponentiation.
                            // We are using here the double precision Math.Pow to generate the result.
                            // A zero exponent on a NaN base yields NaN.
                            ((float)right == 0f || (float)right == -0f) && float.IsNaN((float)left)
                                ? float.NaN
                                : (float)Math.Pow((float)left, (float)right),
                        _ =>
                            throw new NotSupportedException()
                    };
                
                return new ConstantEvaluationResult(result, new[] { leftResult, rightResult });
            }
            else // double precision evaluating, the rest is identical.
            {
                // Deferred interpreters to operate on undetermined storage data.
                double left = new DeferredInterpret<double>(leftResult);
                double right = new DeferredInterpret<double>(rightResult);
                // Both operands are already plain doubles, and they go through the same five arms
                // as the single-precision branch, including the NaN-base, zero-exponent case.
                var result =
                    kind switch
                    {
                        SemanticBinaryExpressionKind.Addition =>
                            left + right,
                        SemanticBinaryExpressionKind.Subtraction =>
                            left - right,
                        SemanticBinaryExpressionKind.Multiply =>
                            left * right,
                        SemanticBinaryExpressionKind.Divide =>
                            left / right,
                        SemanticBinaryExpressionKind.Exponentiation =>
                            (right == 0d || right == -0d) && double.IsNaN(left)
                                ? double.NaN
                                : Math.Pow(left, right),
                        _ =>
                            throw new NotSupportedException()
                    };
                
                return new ConstantEvaluationResult(result, new[] { leftResult, rightResult });
            }
        }

        /// <summary>
        /// Flags are combined independently, so zero and finite normal values return None. NaN
        /// never also gets FloatDenormal because every comparison with NaN is false. For example,
        /// 1e-40f lies between 0 and FLOAT_MIN_NORMAL and gets FloatDenormal, while
        /// FLOAT_MIN_NORMAL itself does not.
        /// </summary>
        internal static ExpressionEvalResultsFlags GetFloatFlags(float singleValue)
        {
            var flags = FlagsEnum.None;
            if (float.IsPositiveInfinity(singleValue))
            {
                flags |= FlagsEnum.FloatInfinity;
            }

            if (float.IsNegativeInfinity(singleValue))
            {
                flags |= FlagsEnum.FloatNegInfinity;
            }

            if (float.IsNaN(singleValue))
            {
                flags |= FlagsEnum.FloatNaN;
            }

            if (singleValue > 0 && singleValue < FLOAT_MIN_NORMAL)
            {
                flags |= FlagsEnum.FloatDenormal;
            }

            // Negative denormals get the same FloatDenormal flag as positive ones, with no
            // separate sign information.
            if (singleValue < 0 && singleValue > -FLOAT_MIN_NORMAL)
            {
                flags |= FlagsEnum.FloatDenormal;
            }

            return flags;
        }

        /// <summary>
        /// This is the double counterpart with the same checks against DOUBLE_MIN_NORMAL; for
        /// example, -1e-310 is flagged FloatDenormal.
        /// </summary>
        internal static ExpressionEvalResultsFlags GetFloatFlags(double doubleValue)
        {
            var flags = FlagsEnum.None;
            if (double.IsPositiveInfinity(doubleValue))
            {
                flags |= FlagsEnum.FloatInfinity;
            }

            if (double.IsNegativeInfinity(doubleValue))
            {
                flags |= FlagsEnum.FloatNegInfinity;
            }

            if (double.IsNaN(doubleValue))
            {
                flags |= FlagsEnum.FloatNaN;
            }

            if (doubleValue > 0 && doubleValue < DOUBLE_MIN_NORMAL)
            {
                flags |= FlagsEnum.FloatDenormal;
            }

            if (doubleValue < 0 && doubleValue > -DOUBLE_MIN_NORMAL)
            {
                flags |= FlagsEnum.FloatDenormal;
            }

            return flags;
        }

        /// <summary>
        /// Denormal values become zero with their sign kept, so -1e-40f becomes -0f. Zero, normal
        /// values, infinities and NaN fail both range tests and pass through unchanged.
        /// </summary>
        internal static float FlushToZero(float singleValue)
        {
            if (singleValue > 0 && singleValue < FLOAT_MIN_NORMAL)
            {
                return 0;
            }

            if (singleValue < 0 && singleValue > -FLOAT_MIN_NORMAL)
            {
                return -0F;
            }

            return singleValue;
        }

        /// <summary>
        /// The same rule applies in double precision: 1e-310 becomes 0d, and DOUBLE_MIN_NORMAL
        /// itself is returned unchanged.
        /// </summary>
        internal static double FlushToZero(double doubleValue)
        {
            if (doubleValue > 0 && doubleValue < DOUBLE_MIN_NORMAL)
            {
                return 0;
            }

            if (doubleValue < 0 && doubleValue > -DOUBLE_MIN_NORMAL)
            {
                return -0d;
            }

            return doubleValue;
        }
    }
}
