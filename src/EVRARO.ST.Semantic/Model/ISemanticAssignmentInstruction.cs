/*
 * Plain assignment that pairs a storage location with an expression, and unlike the attempt
 * variant neither of them is annotated non-null.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticAssignmentInstruction : ISemanticInstruction
    {
        ISemanticExpression StorageLocation { get; }

        ISemanticExpression Expression { get; }
    }
}
