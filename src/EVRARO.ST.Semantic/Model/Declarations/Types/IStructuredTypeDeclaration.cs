/*
 * Describes a structure type as an ordered list of its field declarations, none of which is null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IStructuredTypeDeclaration : ITypeDeclaration
    {
        [NotNull, ItemNotNull]
        IReadOnlyList<IFieldDeclaration> Fields {get;}
    }
}
