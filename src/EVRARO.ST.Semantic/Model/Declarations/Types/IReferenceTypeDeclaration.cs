/*
 * Describes a reference type by the type it refers to, with a flag for when that target is a star
 * array.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IReferenceTypeDeclaration : ITypeDeclaration
    {
        [NotNull]
        ISemanticTypeAccess  ReferencedType           { get; }
        bool                 IsReferenceToArrayStar  { get; }
    }
}
