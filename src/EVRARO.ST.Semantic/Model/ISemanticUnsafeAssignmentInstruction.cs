/*
 * Assignment variant kept as its own instruction type, with a non-null storage location and a
 * non-null expression.
 */
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [PublicAPI]
    public interface ISemanticUnsafeAssignmentInstruction : ISemanticInstruction
    {
        [NotNull]
        ISemanticExpression StorageLocation { get; }

        [NotNull]
        ISemanticExpression Expression { get; }
    }
}
