/*
 * Base expression contract: flags for value category, constant evaluation in several forms, and a
 * non-null type.
 */
namespace EVRARO.ST.Semantic.Model
{
    using System;

    using EVRARO.ST.Semantic.Model.Declarations;
    using EVRARO.ST.Semantic.Model.Declarations.Types;
    using EVRARO.ST.Semantic.Model.Expressions;
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticExpression : ISemanticNode
    {
        bool IsLValue { get; }
        bool IsRValue { get; }

        bool IsConstant { get; }

        T GetValue<T>();
        Byte[] GetBytes();
        /// <summary>
        /// Try form of evaluation that reports success as a bool and places the result in an out
        /// parameter, next to GetValue&lt;T&gt; and GetBytes.
        /// </summary>
        bool TryGetValue(out IExpressionEvalResult expressionEvalResult);

        [NotNull]
        ITypeDeclaration Type { get; }

        bool IsTypeDefined { get; }
    }
}
