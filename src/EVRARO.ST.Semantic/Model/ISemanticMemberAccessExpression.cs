/*
 * Member access expression that joins a non-null left-hand side with a non-null member expression.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface ISemanticMemberAccessExpression : ISemanticExpression
    {
        [NotNull]
        ISemanticExpression Lhs { get; }

        [NotNull]
        ISemanticExpression Member { get; }
    }
}
