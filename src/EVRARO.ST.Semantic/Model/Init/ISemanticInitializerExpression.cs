/*
 * An initializer that gives its value through a single expression, which is never null.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
    [PublicAPI]
    public interface ISemanticInitializerExpression : ISemanticInitializer
    {
        [NotNull]
        ISemanticExpression Expression { get; }
    }
}
