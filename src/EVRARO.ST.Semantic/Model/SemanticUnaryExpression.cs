/*
 * Base node for one-operand expressions that keeps the operand and the operator kind. Its type
 * defaults to the operand's type. Constancy, value and bytes default to the constant evaluator and
 * serializer. Subclasses override these members to change typing or evaluation, and IsRValue and
 * IsTypeDefined follow whatever Type returns.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticUnaryExpression : SemanticNode, ISemanticUnaryExpression
    {
        public SemanticUnaryExpression([NotNull] ISemanticExpression operand, SemanticUnaryExpressionKind expressionKind,
            [NotNull] Location location)
            : base(location)
        {
            // A null operand throws; the operand can still be replaced later through the setter.
            Operand = operand ?? throw new System.ArgumentNullException(nameof(operand));
            Kind = expressionKind;
        }

        public SemanticUnaryExpressionKind Kind { get; }

        public ISemanticExpression Operand { get; set; }

        public virtual bool IsLValue => false;

        /// <summary>
        /// An r-value exactly when the type is defined.
        /// </summary>
        public bool IsRValue => IsTypeDefined;

        /// <summary>
        /// Constant exactly when safe evaluation succeeds, so each check runs the evaluator again.
        /// </summary>
        public virtual bool IsConstant => TryGetValue(out _);

        public virtual T GetValue<T>() => ConstantEvaluator.GetValue<T>(this);

        public virtual byte[] GetBytes() => ConstantSerializer.SerializeValueOfExpression(this, null);

        public virtual bool TryGetValue(out Expressions.IExpressionEvalResult expressionEvalResult) => ConstantEvaluator.SafeTryGetValue(this, out expressionEvalResult);

        public virtual ITypeDeclaration Type => Operand.Type;

        /// <summary>
        /// Compares against the undefined type singleton, using whatever Type a subclass returns.
        /// </summary>
        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // The operand is the only child.
                yield return Operand;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
