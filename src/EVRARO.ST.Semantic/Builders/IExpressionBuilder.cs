/*
 * Declares a builder that turns a non-null expression syntax node into a non-null semantic
 * expression within a given local scope.
 */
namespace EVRARO.ST.Semantic.Builders
{
    using EVRARO.ST.Semantic.Model;
    using EVRARO.ST.Syntax.Tree;

    using JetBrains.Annotations;

    internal interface IExpressionBuilder
    {
        [NotNull]
        ISemanticExpression Build([NotNull] IExpressionSyntax expressionSyntax, [NotNull] IScope localScope);
    }
}
