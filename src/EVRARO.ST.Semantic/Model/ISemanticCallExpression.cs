/*
 * Call expression with a non-null callee and parameter list, flags for a super call and for a
 * return value, and a non-null printable text form.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Symbols;
    using EVRARO.ST.Semantic.Tree;
    using JetBrains.Annotations;

    public interface ISemanticCallExpression : ISemanticExpression
    {
        [NotNull]
        ISemanticExpression Callee { get; }

        [NotNull]
        ISemanticParameterList ParameterList { get; }

        bool IsSuperCall { get; }

        bool HasReturnValue { get;}

        [NotNull]
        string GetPrintableRepresentation();
    }
}
