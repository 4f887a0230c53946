/*
 * Describes an array type: its element type, its dimensions in order, its total element count as a
 * decimal, and whether it is a star array.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IArrayTypeDeclaration : ITypeDeclaration
    {
        [NotNull]
        ISemanticTypeAccess      ElementTypeAccess   { get; }
        [NotNull]
        IReadOnlyList<IDimension> Dimensions          { get; }
        decimal                  CountOfElements     { get; }
        bool                     IsArrayStar         { get; }
    }
}
