/*
 * Enumerates the error codes an expression evaluation can report; None is the zero default.
 */
namespace EVRARO.ST.Semantic.Arithmetic
{
    internal enum ExpressionEvalError
    {
        None,
        NotConstant,
        SelfReference,
        ConstantOutOfRange,
        TypeUndefined,
        TypeNotSupported,
        OperatorNotSupported,
        DivByZero,
    }
}
