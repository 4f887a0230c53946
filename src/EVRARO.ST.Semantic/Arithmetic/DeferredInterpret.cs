
/*
 * Holds a constant evaluation result and reinterprets it as T only when Value is read or the
 * struct is implicitly converted to T.
 */
namespace EVRARO.ST.Semantic.Arithmetic
{
    internal readonly struct DeferredInterpret<T>
        where T : struct
    {
        private readonly ConstantEvaluationResult result;

        public DeferredInterpret(in ConstantEvaluationResult evalRes)
        {
            this.result = evalRes;
        }

        public T Value => this.result.ReinterpretValue<T>();

        public static implicit operator T(DeferredInterpret<T> v) => v.Value;
    }
}
