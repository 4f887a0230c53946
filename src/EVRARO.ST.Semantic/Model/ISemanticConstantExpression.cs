/*
 * Expression node that also exposes the source text of its constant.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    public interface ISemanticConstantExpression : ISemanticExpression
    {
        string Text { get; }
    }
}
