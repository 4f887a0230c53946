/*
 * Enum value access qualified by its type, made of a type access plus an identifier access for the
 * value.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface ISemanticQualifiedEnumAccess : ISemanticExpression
    {
        [NotNull]
        ISemanticTypeAccess EnumType { get; }

        [NotNull]
        ISemanticIdentifierAccess Value { get; }
    }
}
