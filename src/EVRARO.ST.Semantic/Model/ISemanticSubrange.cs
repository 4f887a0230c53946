/*
 * Subrange node with a required lower bound and an upper bound that may be null.
 */
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    public interface ISemanticSubrange : ISemanticNode
    {
        [NotNull]
        ISemanticExpression Lower { get; }

        [CanBeNull]
        ISemanticExpression Upper { get; }
    }
}
