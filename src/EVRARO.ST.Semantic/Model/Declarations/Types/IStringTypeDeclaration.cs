/*
 * Describes a string type: its character type, its capacity (as an optional expression and as a
 * resolved integer), whether it is a wide string, its name without the capacity, and the maximum
 * and default capacities for the type.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IStringTypeDeclaration : ITypeDeclaration
    {
        [NotNull]
        IScalarTypeDeclaration      CharType            { get; }    //One of CHAR, WCHAR type
        [CanBeNull]
        ISemanticExpression         CapacityExpression  { get; }
        int                         Capacity            { get; }
        bool                        IsWString           { get; }
        string                      NameWithoutCapacity { get; }
        int                         MaxTypeCapacity     { get; }
        int                         DefaultTypeCapacity { get; }
    }
}
