/*
 * Represents a binary operation of a given kind on two operand expressions. Its result type starts
 * undefined and is filled in later through the settable Type. It is never assignable, and it
 * counts as readable once a type has been set. Constant status, value and byte form are all
 * delegated to ConstantEvaluator and ConstantSerializer.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticBinaryExpression : SemanticNode, ISemanticBinaryExpression
    {
        /// <summary>
        /// Until something assigns Type, IsTypeDefined and IsRValue both stay false. The property
        /// is virtual, so derived nodes can supply their own type.
        /// </summary>
        public virtual ITypeDeclaration Type { get; set; } = UndefinedTypeDeclaration.Instance;

        public SemanticBinaryExpression(
                [NotNull] ISemanticExpression left,
                [NotNull] ISemanticExpression right,
                SemanticBinaryExpressionKind expressionKind,
                [NotNull] Location location)
            : base(location)
        {
            // Operands are checked for null only here. The Left and Right setters accept any
            // value.
            Left = left ?? throw new ArgumentNullException(nameof(left));
            Right = right ?? throw new ArgumentNullException(nameof(right));
            Kind = expressionKind;
        }

        public SemanticBinaryExpressionKind Kind { get; set; }

        public ISemanticExpression Left { get; set; }

        public ISemanticExpression Right { get; set; }

        public bool IsLValue => false;

        public bool IsRValue => IsTypeDefined;

        /// <summary>
        /// Each read runs a full evaluation attempt through TryGetValue and discards the result, so
        /// the cost repeats on every access.
        /// </summary>
        public bool IsConstant => TryGetValue(out var _);

        public T GetValue<T>() => ConstantEvaluator.GetValue<T>(this);

        /// <summary>
        /// No implicit target type is passed, so the value is serialized for this expression as it
        /// stands.
        /// </summary>
        public byte[] GetBytes() => ConstantSerializer.SerializeValueOfExpression(this, implicitConvertedType: null);

        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Left;
                yield return Right;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
            => ConstantEvaluator.SafeTryGetValue(this, out expressionEvalResult);
    }
}
