/*
 * Describes an enumeration as a scalar type whose values form an ordered list with no null
 * entries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IEnumTypeDeclaration : IScalarTypeDeclaration
    {
        [NotNull, ItemNotNull]
        IReadOnlyList<IEnumValueDeclaration> Values { get; }
    }
}
