/*
 * Holds one constant-folding result as raw bytes tagged with an ExpressionEvalResultType, together
 * with accumulated flags, an error code and, for untouched results, the original expression.
 * Numeric constructors encode values with BitConverter and OR in the flags of earlier results, so
 * flags such as IntegerOverflow carry through a chain of operations. Readers get values back
 * either by reinterpreting the bytes through ReinterpretValue or by converting them through
 * GetValue.
 */
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Expressions;
using JetBrains.Annotations;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Runtime.InteropServices;

namespace EVRARO.ST.Semantic.Arithmetic
{
    [DebuggerDisplay("ConstantResult={GetDebuggerDisplay()}")]
    internal readonly struct ConstantEvaluationResult : IExpressionEvalResult
    {
        /// <summary>
        /// Holds the value in machine byte order as written by BitConverter. ReinterpretValue reads
        /// it back in the same order, and the array is empty for untouched results.
        /// </summary>
        [NotNull]
        private readonly byte[] data;
        private ConstantEvaluationResult([NotNull] byte[] dataBytes,
            ExpressionEvalResultType resultType, ExpressionEvalResultsFlags flags, ExpressionEvalError error,
            [CanBeNull] ISemanticExpression? untouchedExpression)
        {
            data = dataBytes;
            ResultType = resultType;
            Flags = flags;
            Error = error;
            UntouchedConstant = untouchedExpression;
        }

        /// <summary>
        /// Combines the given flags with every previous result's flags by bitwise OR. For example,
        /// an overflowed operand makes its result report IntegerOverflow even if the new value fit.
        /// </summary>
        private ConstantEvaluationResult([NotNull] byte[] dataBytes,
            ExpressionEvalResultType resultType, ExpressionEvalResultsFlags flags, ExpressionEvalError error,
            params ConstantEvaluationResult[] prevResults)
            : this(dataBytes, resultType, prevResults.Aggregate(flags,
                (x, z) => x | z.Flags), error, (ISemanticExpression)null)
        { }

        public ConstantEvaluationResult(long signedValue, bool overflow,
            params ConstantEvaluationResult[] prevResults)
            : this(BitConverter.GetBytes(signedValue),
                  ExpressionEvalResultType.SignedInteger, overflow ?
                  ExpressionEvalResultsFlags.IntegerOverflow : ExpressionEvalResultsFlags.None,
                  ExpressionEvalError.None, prevResults)
        { }

        /// <summary>
        /// Stores the value after flushing it to zero, but derives the flags from the value as
        /// passed, before flushing.
        /// </summary>
        public ConstantEvaluationResult(float singleValue, params ConstantEvaluationResult[] prevResults)
            : this(BitConverter.GetBytes(RealArithmeticOperations.FlushToZero(singleValue)),
                ExpressionEvalResultType.SinglePrecisionFloat,
                RealArithmeticOperations.GetFloatFlags(singleValue), ExpressionEvalError.None, prevResults)
        { }

        public ConstantEvaluationResult(double doubleValue, params ConstantEvaluationResult[] prevResults)
            : this(BitConverter.GetBytes(RealArithmeticOperations.FlushToZero(doubleValue)),
                ExpressionEvalResultType.DoublePrecisionFloat,
                RealArithmeticOperations.GetFloatFlags(doubleValue), ExpressionEvalError.None, prevResults)
        { }

        public ConstantEvaluationResult(ulong unsignedValue, bool overflow,
            params ConstantEvaluationResult[] prevResults)
            : this(BitConverter.GetBytes(unsignedValue),
                  ExpressionEvalResultType.UnsignedInteger, overflow ?
                  ExpressionEvalResultsFlags.IntegerOverflow : ExpressionEvalResultsFlags.None,
                  ExpressionEvalError.None, prevResults)
        { }

        /// <summary>
        /// An untouched result has no bytes, so ReinterpretValue returns default for it and
        /// GetValue forwards to the expression instead.
        /// </summary>
        public ConstantEvaluationResult(
            [NotNull] ISemanticExpression untouchedExpression, ExpressionEvalError error
        )
            : this(Array.Empty<byte>(), ExpressionEvalResultType.Untouched,
                  ExpressionEvalResultsFlags.None, error, untouchedExpression)
        { }

        public ISemanticExpression? UntouchedConstant { get; }
        public ExpressionEvalResultType ResultType { get; }
        public ExpressionEvalError Error { get; }
        /// <summary>
        /// An untouched literal of an unsupported type carries ExpressionEvalError.None, so
        /// HasError is false for it.
        /// </summary>
        public bool HasError => Error != ExpressionEvalError.None;
        public ExpressionEvalResultsFlags Flags { get; }

        /// <summary>
        /// Keeps the same data array, type, error and expression, and clears only the flags.
        /// </summary>
        public ConstantEvaluationResult HideAllFlags() => new ConstantEvaluationResult(
            data,
            ResultType,
            ExpressionEvalResultsFlags.None,
            Error,
            UntouchedConstant
        );

        /// <summary>
        /// Reads only the leading bytes, so T must be no wider than the stored value. A 4-byte
        /// float read as double gives an empty span, and indexing it throws.
        /// </summary>
        public T ReinterpretValue<T>() where T : struct
        {
            if (data.Length == 0)
                return default!;
            return MemoryMarshal.Cast<byte, T>(data.AsSpan())[0];
        }

        /// <summary>
        /// Converts through object boxing to reach T. Any pairing not listed, such as decimal from
        /// a float result, falls through to NotSupportedException.
        /// </summary>
        public T GetValue<T>()
        {
            if (ResultType == ExpressionEvalResultType.Untouched)
            {
                return UntouchedConstant!.GetValue<T>();
            }
            else if (typeof(T) == typeof(decimal))
            {
                if (ResultType == ExpressionEvalResultType.SignedInteger)
                    return (T)(object)(decimal)ReinterpretValue<long>();
                else if (ResultType == ExpressionEvalResultType.UnsignedInteger)
                    return (T)(object)(decimal)ReinterpretValue<ulong>();
            }
            else if (typeof(T) == typeof(double))
            {
                if (ResultType == ExpressionEvalResultType.SinglePrecisionFloat)
                    return (T)(object)(double)ReinterpretValue<float>();
                else if (ResultType == ExpressionEvalResultType.DoublePrecisionFloat)
                    return (T)(object)ReinterpretValue<double>();
            }
            else if (typeof(T) == typeof(string) && ResultType == ExpressionEvalResultType.UnsignedInteger)
            {
                // Casting the ulong to char keeps only its low 16 bits, and the resulting string
                // is one character long.
                return (T)(object)new string((char)ReinterpretValue<ulong>(), 1);
            }
            throw new NotSupportedException();
        }

        internal string GetDebuggerDisplay()
        {
            FormattableString numberText = ResultType switch
            {
                ExpressionEvalResultType.SignedInteger =>
                    $"{ReinterpretValue<long>()} L",
                ExpressionEvalResultType.UnsignedInteger =>
                    $"{ReinterpretValue<ulong>()} UL",
                ExpressionEvalResultType.SinglePrecisionFloat =>
                    $"{ReinterpretValue<float>()} S",
                ExpressionEvalResultType.DoublePrecisionFloat =>
                    $"{ReinterpretValue<double>()} D",
                ExpressionEvalResultType.Untouched =>
                    $"<untouched expression>",
                _ =>
                    $"<UNDEF>",
            };
            // Uses the invariant culture and always appends parentheses, so a signed 5 with no
            // flags shows as "5 L ()".
            return numberText.ToString(CultureInfo.InvariantCulture) +
                " (" + (Flags == ExpressionEvalResultsFlags.None ? "" : Flags.ToString()) + ")";
        }
    }
}
