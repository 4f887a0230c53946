/*
 * Unary expression defined by its kind and a single non-null operand.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticUnaryExpression : ISemanticExpression
    {
        SemanticUnaryExpressionKind Kind { get; }

        [NotNull]
        ISemanticExpression Operand { get; }
    }
}
