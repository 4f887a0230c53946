/*
 * The result of evaluating an expression: the kind of its value, flags for overflow or special
 * floats, and typed access to the value.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Expressions
{
    [PublicAPI]
    public interface IExpressionEvalResult
    {
        ExpressionEvalResultType  ResultType { get; }
        ExpressionEvalResultsFlags Flags { get; }
        T ReinterpretValue<T>()                  where T : struct;
        T GetValue<T>();
    }
}
