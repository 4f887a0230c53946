/*
 * Flags for integer overflow and for special float outcomes of an evaluation; because they are
 * flags, several can be set together.
 */
namespace EVRARO.ST.Semantic.Model.Expressions
{
    [System.Flags]
    public enum ExpressionEvalResultsFlags
    {
        None = 0,
        IntegerOverflow = 1,
        FloatDenormal = 2,
        FloatInfinity = 4,
        FloatNegInfinity = 8,
        FloatNaN = 16,
    }
}
