using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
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
            switch (toTypeKind)
            {
                case 179:
                case 180:
                case 181:
                case 182:
                case 183:
                case 184:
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
