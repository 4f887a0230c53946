/*
 * Folds constant expressions into ConstantEvaluationResult values, choosing the integer or real
 * arithmetic path from the expression's scalar type. The public entry points take a semantic
 * expression plus operand results that have already been evaluated. They pass the work to
 * IntegerArithmeticOperations or RealArithmeticOperations. Binary operands first go through
 * ImplicitConvert so that both sides carry the representation the arithmetic expects. Literals are
 * read through GetScalarValue, which checks them against the type's bounds. Divide-by-zero,
 * unsupported operators, unsupported types and out-of-range literals come back as results carrying
 * an ExpressionEvalError, while any other exception propagates.
 */
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Expressions;
using JetBrains.Annotations;
using System;
using System.Runtime.ConstrainedExecution;

using PredefTypes = EVRARO.ST.Semantic.Model.Declarations.PredefinedTypeDeclarations;

namespace EVRARO.ST.Semantic.Arithmetic
{
    internal static class ConstantEvaluationOperations
    {
        /// <summary>
        /// Uses the unary expression's own Type without unwrapping named value types, so only a
        /// directly scalar integer or bit type reaches the arithmetic.
        /// </summary>
        [NotNull]
        public static ConstantEvaluationResult EvaluateUnaryExpression(
            [NotNull] ISemanticUnaryExpression unaryExpr, in ConstantEvaluationResult opResult
        )
        {
            // The undefined-type check comes first because reading Type on an untyped expression
            // would leave nothing to classify.
            if (!unaryExpr.IsTypeDefined)
                return new ConstantEvaluationResult(unaryExpr, ExpressionEvalError.TypeUndefined);
            if (unaryExpr.Type is IScalarTypeDeclaration scalarType)
            {
                if (scalarType.Type.IsOfGenericType(GenericDataType.AnyInt)
                    || scalarType.Type.IsOfGenericType(GenericDataType.AnyBit))
                    return IntValueUnaryOp(opResult, unaryExpr, scalarType);
                else
                    return new ConstantEvaluationResult(unaryExpr, ExpressionEvalError.TypeNotSupported);
            }
            else
                return new ConstantEvaluationResult(unaryExpr, ExpressionEvalError.TypeNotSupported);
        }

        /// <summary>
        /// Both operand results must already be evaluated, and the result type follows the
        /// expression's type rather than either operand's type.
        /// </summary>
        [NotNull]
        public static ConstantEvaluationResult EvaluateBinaryOperation
        (
            [NotNull] ISemanticBinaryExpression binExpr,
            in ConstantEvaluationResult leftResult, in ConstantEvaluationResult rightResult
        )
        {
            ITypeDeclaration exprType = binExpr.Type;
            // Unwraps exactly one level of named value type to reach the underlying declaration,
            // so a named alias of an integer or real type is classified by its base type.
            if (exprType is INamedValueTypeDeclaration namedValueType)
                exprType = namedValueType.ValueTypeAccess.Type;
            if (exprType is IScalarTypeDeclaration scalarType)
            {
                if (scalarType.Type.IsOfGenericType(GenericDataType.AnyInt)
                    || scalarType.Type.IsOfGenericType(GenericDataType.AnyBit)
                    || scalarType.Type.IsOfGenericType(GenericDataType.AnyChar))
                {
                    // Converts both operands to the target type's representation before the
                    // arithmetic, for example an unsigned literal used in a signed expression
                    // becomes a signed long.
                    var leftImplicitlyConverted = ImplicitConvert(leftResult, scalarType);
                    var rightImplicitlyConverted = ImplicitConvert(rightResult, scalarType);
                    return IntValueBinOp(
                        leftImplicitlyConverted, rightImplicitlyConverted, binExpr, scalarType
                    );
                }
                else if (scalarType.Type.IsOfGenericType(GenericDataType.AnyReal))
                {
                    var leftImplicitlyConverted = ImplicitConvert(leftResult, scalarType);
                    var rightImplicitlyConverted = ImplicitConvert(rightResult, scalarType);
                    return RealValueBinOp(
                        leftImplicitlyConverted, rightImplicitlyConverted, binExpr, scalarType);
                }
                else
                    return new ConstantEvaluationResult(binExpr, ExpressionEvalError.TypeNotSupported);
            }
            else
                return new ConstantEvaluationResult(binExpr, ExpressionEvalError.TypeNotSupported);
        }

        /// <summary>
        /// Returns op unchanged unless one of the listed source and target pairs matches, and the
        /// converted result inherits op's flags through the prevResults argument.
        /// </summary>
        [NotNull]
        public static ConstantEvaluationResult ImplicitConvert(
            in ConstantEvaluationResult op, [NotNull] IScalarTypeDeclaration scalarType
        )
        {
            // Reinterprets the stored ulong as long, which wraps values above long.MaxValue:
            // 18446744073709551615 becomes -1. The overflow flag is passed as false, so no new
            // IntegerOverflow flag is raised by this step.
            if (scalarType.Type.IsOfGenericType(GenericDataType.AnySigned)
                && op.ResultType == ExpressionEvalResultType.UnsignedInteger)
                return new ConstantEvaluationResult((long)op.ReinterpretValue<ulong>(), false, op);
            // REAL targets narrow every integer or double source to float, and the float
            // constructor then flushes to zero and derives float flags from the narrowed value.
            if (Equals(scalarType.Type, PredefTypes.Real)
                && op.ResultType == ExpressionEvalResultType.UnsignedInteger)
                return new ConstantEvaluationResult((float)op.ReinterpretValue<ulong>(), op);
            if (Equals(scalarType.Type, PredefTypes.Real)
                && op.ResultType == ExpressionEvalResultType.SignedInteger)
                return new ConstantEvaluationResult((float)op.ReinterpretValue<long>(), op);
            if (Equals(scalarType.Type, PredefTypes.Real)
                && op.ResultType == ExpressionEvalResultType.DoublePrecisionFloat)
                return new ConstantEvaluationResult((float)op.ReinterpretValue<double>(), op);
            // LREAL targets widen integer and single-precision sources to double, so a double
            // source falls through unchanged.
            if (Equals(scalarType.Type, PredefTypes.LReal)
                && op.ResultType == ExpressionEvalResultType.UnsignedInteger)
                return new ConstantEvaluationResult((double)op.ReinterpretValue<ulong>(), op);
            if (Equals(scalarType.Type, PredefTypes.LReal)
                && op.ResultType == ExpressionEvalResultType.SignedInteger)
                return new ConstantEvaluationResult((double)op.ReinterpretValue<long>(), op);
            if (Equals(scalarType.Type, PredefTypes.LReal)
                && op.ResultType == ExpressionEvalResultType.SinglePrecisionFloat)
                return new ConstantEvaluationResult((double)op.ReinterpretValue<float>(), op);
            return op;
        }

        [NotNull]
        public static ConstantEvaluationResult EvaluateLiteralConstant([NotNull] ISemanticConstantExpression constExpr)
        {
            // Any non-scalar constant, or a scalar type that is neither integral, bit, char nor
            // real, is kept as an untouched result with no error, leaving the expression itself in
            // place.
            if (constExpr.Type is IScalarTypeDeclaration scalarType)
            {
                if (scalarType.Type.IsOfGenericType(GenericDataType.AnyInt)
                    || scalarType.Type.IsOfGenericType(GenericDataType.AnyBit)
                    || scalarType.Type.IsOfGenericType(GenericDataType.AnyChar))
                {
                    // Signedness is asked of the scalar declaration here, while the surrounding
                    // checks ask its Type.
                    if (scalarType.IsOfGenericType(GenericDataType.AnySigned))
                    {
                        // Reads through decimal so that the whole long and ulong ranges can be
                        // range-checked before the cast. For example, a value of -1 against a
                        // lower bound of 0 is rejected before any cast.
                        return GetScalarValue<decimal>(
                            constExpr, z => new ConstantEvaluationResult((long)z, false)
                        );
                    }
                    else
                    {
                        return GetScalarValue<decimal>(
                            constExpr, z => new ConstantEvaluationResult((ulong)z, false));
                    }
                }
                else if (scalarType.Type.IsOfGenericType(GenericDataType.AnyReal))
                {
                    // Only the exact REAL type is stored as float. Every other real type stays
                    // double.
                    if (Equals(scalarType.Type, PredefTypes.Real))
                    {
                        return GetScalarValue<double>(
                            constExpr, z => new ConstantEvaluationResult((float)z));
                    }
                    else
                    {
                        return GetScalarValue<double>(
                            constExpr, z => new ConstantEvaluationResult(z));
                    }
                }
                else
                {
                    return new ConstantEvaluationResult(constExpr, ExpressionEvalError.None);
                }
            }
            else
            {
                return new ConstantEvaluationResult(constExpr, ExpressionEvalError.None);
            }
        }

        /// <summary>
        /// Signedness comes from the operand's stored result type, not from the declared type as in
        /// the binary path, and the width comes from the scalar declaration's BitWidth.
        /// </summary>
        private static ConstantEvaluationResult IntValueUnaryOp(in ConstantEvaluationResult opResult,
            ISemanticUnaryExpression unaryExpr, IScalarTypeDeclaration scalarType)
        {
            try
            {
                // Only DivideByZeroException and NotSupportedException are turned into error
                // results, and any other exception escapes to the caller.
                return IntegerArithmeticOperations.IntValueUnaryOp(
                    opResult, unaryExpr.Kind,
                    opResult.ResultType == ExpressionEvalResultType.SignedInteger,
                    scalarType.BitWidth
                );
            }
            catch (DivideByZeroException)
            {
                return new ConstantEvaluationResult(unaryExpr, ExpressionEvalError.DivByZero);
            }
            catch (NotSupportedException)
            {
                return new ConstantEvaluationResult(unaryExpr, ExpressionEvalError.OperatorNotSupported);
            }
        }

        private static ConstantEvaluationResult IntValueBinOp(in ConstantEvaluationResult leftResult,
            in ConstantEvaluationResult rightResult,
            ISemanticBinaryExpression binExpr, IScalarTypeDeclaration scalarType)
        {
            try
            {
                // Signedness and width both come from the target type, so the operands are treated
                // as the type of the whole expression.
                bool isSigned = scalarType.IsOfGenericType(GenericDataType.AnySigned);
                int bits = scalarType.BitWidth;
                return IntegerArithmeticOperations.IntValueBinOp(
                    leftResult, rightResult, binExpr.Kind,
                    isSigned, bits);
            }
            catch (DivideByZeroException)
            {
                return new ConstantEvaluationResult(binExpr, ExpressionEvalError.DivByZero);
            }
            catch (NotSupportedException)
            {
                return new ConstantEvaluationResult(binExpr, ExpressionEvalError.OperatorNotSupported);
            }
        }

        private static ConstantEvaluationResult RealValueBinOp(in ConstantEvaluationResult leftResult,
            in ConstantEvaluationResult rightResult,
            ISemanticBinaryExpression binExpr, IScalarTypeDeclaration scalarType)
        {
            try
            {
                // Passes single precision only when the declaration equals PredefTypes.Real. Every
                // other real type is computed in double.
                bool isSinglePrecision = Equals(scalarType, PredefTypes.Real);
                return RealArithmeticOperations.RealValueBinOp(
                    leftResult, rightResult, binExpr.Kind, isSinglePrecision);
            }
            catch (DivideByZeroException)
            {
                return new ConstantEvaluationResult(binExpr, ExpressionEvalError.DivByZero);
            }
            catch (NotSupportedException)
            {
                return new ConstantEvaluationResult(binExpr, ExpressionEvalError.OperatorNotSupported);
            }
        }

        /// <summary>
        /// Precondition: the constant's Type must be an IScalarTypeDeclaration, because it is cast
        /// directly for GetBounds.
        /// </summary>
        private static ConstantEvaluationResult
        GetScalarValue<TTransfer>
        (
            [NotNull] ISemanticConstantExpression constantExpression,
            [NotNull] Func<TTransfer, ConstantEvaluationResult> converter
        )
        where TTransfer : IComparable<TTransfer>
        {
            (TTransfer minValue, _, TTransfer maxValue) =
                ((IScalarTypeDeclaration)constantExpression.Type).GetBounds<TTransfer>();

            // The default value is never used on the failure path, since that path returns before
            // the range check.
            TTransfer value = default;

            try
            {
                // An overflow or format failure while reading the literal is reported as out of
                // range, so a malformed literal and a literal that is too large get the same
                // error.
                value = constantExpression.GetValue<TTransfer>();
            }
            catch (Exception ex) when (ex is OverflowException || ex is FormatException)
            {
                return new ConstantEvaluationResult(
                    constantExpression, ExpressionEvalError.ConstantOutOfRange);
            }

            // The bounds are inclusive. With bounds 0 to 255, a literal of 255 passes and 256
            // fails because CompareTo(maxValue) is greater than 0.
            if (value.CompareTo(minValue) < 0 || value.CompareTo(maxValue) > 0)
                return new ConstantEvaluationResult(constantExpression, ExpressionEvalError.ConstantOutOfRange);

            return converter(value);
        }
    }
}
