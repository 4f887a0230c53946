/*
 * Describes a named-value type: its declared values, the one type that every value shares (never
 * null), and an integer maximum count.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface INamedValueTypeDeclaration : ITypeDeclaration
    {
        [NotNull, ItemNotNull]
        IReadOnlyList<INamedValueDeclaration> Values            { get; }
        [NotNull]
        ISemanticTypeAccess ValueTypeAccess { get; }    //Type of each value (CONSTANT name : TYPE := VALUE)
        int                 MaxCount        { get; }
    }
}
