/*
 * Turns an expression syntax node into a semantic expression by pairing it with its local scope in
 * a CodeBuilderData and passing both to one visitor, which is created once from the type lookup
 * and reused for every call.
 */
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    internal class ExpressionBuilder : IExpressionBuilder
    {
        [NotNull] private ExpressionSyntaxVisitor ExpressionSyntaxVisitor { get; }

        public ExpressionBuilder([NotNull] PredefinedTypeLookup typeLookup)
        {
            ExpressionSyntaxVisitor = new ExpressionSyntaxVisitor(typeLookup);
        }

        public ISemanticExpression Build(IExpressionSyntax expressionSyntax, IScope localScope)
        {
            var data = new CodeBuilderData(expressionSyntax, localScope);
            return ExpressionSyntaxVisitor.VisitExpression(expressionSyntax, data);
        }
    }
}
