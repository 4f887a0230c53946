/*
 * Assignment attempt, with a non-null storage location and a non-null expression, kept as a type
 * separate from plain assignment.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface ISemanticAssignmentAttemptInstruction : ISemanticInstruction
    {
        [NotNull]
        ISemanticExpression StorageLocation { get; }

        [NotNull]
        ISemanticExpression Expression { get; }
    }
}
