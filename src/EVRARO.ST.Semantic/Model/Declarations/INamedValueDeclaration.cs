/*
 * Describes a storage declaration with a named value, holding a non-null evaluation result and an
 * expression that may be null.
 */
using EVRARO.ST.Semantic.Model.Expressions;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [PublicAPI]
    public interface INamedValueDeclaration : IStorageDeclaration
    {
        [NotNull]
        IExpressionEvalResult Value { get; }

        [CanBeNull]
        ISemanticExpression ValueExpression { get; }
    }
}
