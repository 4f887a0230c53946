/*
 * FOR loop in which the initial assignment, final value and body are non-null, while the increment
 * may be null when the loop gives none.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticForStatement : ISemanticInstruction
    {
        [NotNull]
        ISemanticAssignmentInstruction InitialValueAssignment { get; }

        [NotNull]
        ISemanticExpression FinalValueExpression { get; }

        [CanBeNull]
        ISemanticExpression IncrementExpression { get; }

        [NotNull]
        ISemanticInstructionList Instructions { get; }
    }
}
