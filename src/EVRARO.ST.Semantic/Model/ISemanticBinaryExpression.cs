/*
 * Describes a binary expression by its operation kind and two non-null operands, left and right.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticBinaryExpression : ISemanticExpression
    {
        SemanticBinaryExpressionKind Kind { get; }

        [NotNull]
        ISemanticExpression Left { get; }

        [NotNull]
        ISemanticExpression Right { get; }
    }
}
