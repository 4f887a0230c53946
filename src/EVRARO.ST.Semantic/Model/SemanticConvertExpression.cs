/*
 * Builds a unary conversion node whose target is given as a syntax keyword kind and whose result
 * type is supplied by the caller rather than derived from the operand.
 */
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticConvertExpression : SemanticUnaryExpression
    {
        public SemanticConvertExpression(int toTypeKind, [NotNull] ISemanticExpression operand, [NotNull] Location location, [NotNull] ITypeDeclaration type)
            : base(operand, GetExpressionKind(toTypeKind), location)
        {
            ToTypeKind = toTypeKind;
            Type = type;
        }

        private static SemanticUnaryExpressionKind GetExpressionKind(int toTypeKind)
        {
            // The date and time target keywords DT, LDT, TOD, LTOD, DATE and LDATE map to
            // ConvertDate, and every other target maps to the plain Convert kind; for example,
            // DateKeyword yields ConvertDate.
            switch (toTypeKind)
            {
                case SyntaxKind.DtKeyword:
                case SyntaxKind.LdtKeyword:
                case SyntaxKind.TodKeyword:
                case SyntaxKind.LtodKeyword:
                case SyntaxKind.DateKeyword:
                case SyntaxKind.LdateKeyword:
                    return SemanticUnaryExpressionKind.ConvertDate;
                default:
                    return SemanticUnaryExpressionKind.Convert;
            }
        }

        public override bool IsConstant => false;
        public override bool IsLValue => false;
        public int ToTypeKind { get; }
        public override ITypeDeclaration Type { get; }
    }
}
