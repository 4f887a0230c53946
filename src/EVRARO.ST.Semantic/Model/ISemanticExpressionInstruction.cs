/*
 * Instruction that wraps a single expression, which carries no non-null annotation.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticExpressionInstruction : ISemanticInstruction
    {
        ISemanticExpression Expression { get; }
    }
}
