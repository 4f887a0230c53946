/*
 * Works out, for a binary expression whose operand types are already known, a more specific
 * operation kind and a result type, and writes both back into the expression. A switch on the
 * current Kind handles several groups of operators: date and duration arithmetic, scaling a
 * duration by a number, exponentiation, shifts and rotations, comparisons, and bound queries. Any
 * case that breaks out of the switch instead of returning uses a shared fallback instead. The
 * fallback picks whichever operand type the other operand is assignable to. Infer has to run after
 * both operand types are set, because most branches read Left.Type and Right.Type.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    /// <summary>
    /// Utility class for determining binary expression types.
    /// </summary>
    /// <seealso cref="SemanticBinaryExpressionKind" />
    /// <seealso cref="GenericDataType" />
    internal static class BinaryExpressionTypeInference
    {
        /// <summary>
        /// Infers and assigns the correct <see cref="SemanticBinaryExpression.Kind"/> and <see cref="ISemanticBinaryExpression.Type"/>.
        /// </summary>
        /// <param name="expression">The expression on which inference is done.</param>
        public static void Infer([NotNull] SemanticBinaryExpression expression)
        {
            // This is the shared fallback. The right type is tested first, so when each operand is
            // assignable to the other, the right operand's type wins. When neither direction
            // holds, the result is the undefined type.
            ITypeDeclaration InferTypeFromOperands()
            {
                if (expression.Left.Type.IsAssignableTo(expression.Right.Type))
                {
                    return expression.Right.Type;
                }

                if (expression.Right.Type.IsAssignableTo(expression.Left.Type))
                {
                    return expression.Left.Type;
                }

                return UndefinedTypeDeclaration.Instance;
            }

            switch (expression.Kind)
            {
                // Only a date-like left operand with a duration right operand becomes AddDateTime.
                // Reversed operands, such as a duration plus a date, break out and go to the
                // fallback.
                case SemanticBinaryExpressionKind.Addition:
                    if (expression.Left.Type.IsOfGenericType(GenericDataType.AnyDate))
                    {
                        // TOD + T#??ms -> TOD
                        if (expression.Right.Type.IsOfGenericType(GenericDataType.AnyDuration))
                        {
                            // The kind is rewritten here, so later stages see AddDateTime and not
                            // a plain Addition.
                            expression.Kind = SemanticBinaryExpressionKind.AddDateTime;
                            expression.Type = expression.Left.Type;
                            return;
                        }
                    }
                    break;
                case SemanticBinaryExpressionKind.Subtraction:
                    // TOD - T#??ms -> TOD
                    if (expression.Left.Type.IsOfGenericType(GenericDataType.AnyDate))
                    {
                        if (expression.Right.Type.IsOfGenericType(GenericDataType.AnyDuration))
                        {
                            expression.Kind = SemanticBinaryExpressionKind.SubDateTime;
                            expression.Type = expression.Left.Type;
                            return;
                        }
                        // TOD - TOD -> Time
                        // DT - DT -> Time
                        // D - D -> Time
                        // Any type other than these results LTime
                        if (expression.Right.Type.IsOfGenericType(GenericDataType.AnyDate))
                        {
                            // The kind becomes SubDateDate before the fallback result is tested.
                            // Date operands that cannot be matched still get this kind.
                            var inferredType = InferTypeFromOperands();
                            expression.Kind = SemanticBinaryExpressionKind.SubDateDate;

                            if (inferredType.IsEqualType(UndefinedTypeDeclaration.Instance))
                            {
                                // When the two date types are incompatible, this returns without
                                // assigning Type. The expression keeps whatever type it already
                                // had.
                                return;
                            }
                            
                            // A shared type of DT, Date or TOD gives TIME, and any other shared
                            // date-like type gives LTIME. Example: TOD - TOD infers TOD, which is
                            // one of the three, so the result is TIME.
                            if ((!inferredType.IsEqualType(PredefinedTypeDeclarations.DT))
                                && (!inferredType.IsEqualType(PredefinedTypeDeclarations.Date))
                                && (!inferredType.IsEqualType(PredefinedTypeDeclarations.TOD)))
                            {
                                expression.Type = PredefinedTypeDeclarations.LTime;
                            }
                            else
                            {
                                expression.Type = PredefinedTypeDeclarations.Time;
                            }

                            return;
                        }
                    }
                    // A date minus something that is neither a duration nor a date ends up here.
                    // So does any subtraction with a non-date left operand. Both go to the
                    // fallback.
                    break;
                case SemanticBinaryExpressionKind.Divide:
                    // T#??ms / number -> T#??ms
                    if (expression.Left.Type.IsOfGenericType(GenericDataType.AnyDuration)
                        && expression.Right.Type.IsOfGenericType(GenericDataType.AnyNum))
                    {
                        // Only duration / number is matched. The duration type is kept, and number
                        // / duration falls back.
                        expression.Kind = SemanticBinaryExpressionKind.DivTime;
                        expression.Type = expression.Left.Type;
                        return;
                    }
                    break;
                case SemanticBinaryExpressionKind.Multiply:
                    // T#??ms * number -> T#??ms
                    if (expression.Left.Type.IsOfGenericType(GenericDataType.AnyDuration)
                        && expression.Right.Type.IsOfGenericType(GenericDataType.AnyNum))
                    {
                        // The same applies as for division: only duration * number becomes
                        // MulTime, while number * duration goes to the fallback.
                        expression.Kind = SemanticBinaryExpressionKind.MulTime;
                        expression.Type = expression.Left.Type;
                        return;
                    }
                    break;
                case SemanticBinaryExpressionKind.Exponentiation:
                    // The result depends only on the left operand: its own type if it is a real
                    // type, otherwise undefined. The exponent's type is never examined.
                    expression.Type = expression.Left.Type.IsOfGenericType(GenericDataType.AnyReal) ? expression.Left.Type : UndefinedTypeDeclaration.Instance;
                    return;
                case SemanticBinaryExpressionKind.Rol:
                case SemanticBinaryExpressionKind.Ror:
                case SemanticBinaryExpressionKind.Shl:
                case SemanticBinaryExpressionKind.Shr:
                    // A shift or rotate keeps the type of the value being shifted, whatever type
                    // the count has.
                    expression.Type = expression.Left.Type;
                    return;
                case SemanticBinaryExpressionKind.LessThan:
                case SemanticBinaryExpressionKind.LessEqualThan:
                case SemanticBinaryExpressionKind.GreaterThan:
                case SemanticBinaryExpressionKind.GreaterEqualThan:
                case SemanticBinaryExpressionKind.NotEqual:
                case SemanticBinaryExpressionKind.Equal:
                    // Comparisons always yield BOOL. This code does not check whether the operands
                    // are compatible.
                    expression.Type = PredefinedTypeDeclarations.Bool;
                    return;
                case SemanticBinaryExpressionKind.LowerBound:
                case SemanticBinaryExpressionKind.UpperBound:
                    // Lower-bound and upper-bound queries always yield DINT, whatever the operand
                    // types are.
                    expression.Type = PredefinedTypeDeclarations.DInt;
                    return;
            }
            // This is reached by kinds with no case of their own and by special cases that did not
            // match and used break.
            expression.Type = InferTypeFromOperands();
        }
    }
}
