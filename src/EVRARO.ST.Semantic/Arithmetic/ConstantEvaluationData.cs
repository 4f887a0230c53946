/*
 * Pairs a caller-supplied expression set with a constant evaluation result that can be replaced
 * later.
 */
using EVRARO.ST.Semantic.Model;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace EVRARO.ST.Semantic.Arithmetic
{
    internal class ConstantEvaluationData
    {
        public ConstantEvaluationData([NotNull] [ItemNotNull] HashSet<ISemanticExpression> currentExpressionSet)
        {
            // The set is kept by reference, so additions made through this property or by the
            // caller are visible to both.
            CurrentExpressionSet = currentExpressionSet;
        }
        [NotNull]
        [ItemNotNull]
        public HashSet<ISemanticExpression> CurrentExpressionSet { get; }
        public ConstantEvaluationResult ResultValue { get; private set; }
        /// <summary>
        /// True whenever the stored result's Error is anything other than None.
        /// </summary>
        public bool HasError => ResultValue.Error != ExpressionEvalError.None;

        /// <summary>
        /// The only way to replace ResultValue, since its setter is private.
        /// </summary>
        public void SetValue(in ConstantEvaluationResult result)
        {
            ResultValue = result;
        }
    }
}
