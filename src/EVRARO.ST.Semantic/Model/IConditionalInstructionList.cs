/*
 * Describes a node pairing a non-null condition expression with a non-null instruction list.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface IConditionalInstructionList : ISemanticNode
    {
        [NotNull]
        ISemanticExpression Condition { get; }

        [NotNull]
        ISemanticInstructionList Instructions { get; }
    }
}
