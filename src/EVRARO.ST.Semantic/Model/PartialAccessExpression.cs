/*
 * Represents reading or writing one slice of a wider expression, taken in units of a scalar access
 * type at a numbered offset, and shown in the debugger as "expression%offset". Its type is always
 * that access type, and whether it can be assigned or read follows the wrapped expression. It is
 * never constant: TryGetValue reports failure, and GetValue and GetBytes throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [DebuggerDisplay("{" + nameof(GetDebuggerDisplay) + "()}")]
    internal class PartialAccessExpression : SemanticNode, IPartialAccessExpression
    {
        /// <summary>
        /// Holds the slice type that Type and AccessType both return. It is also the unit used for
        /// the bit count built in the constructor.
        /// </summary>
        [NotNull]
        private readonly IScalarTypeDeclaration accessType;

        public PartialAccessExpression(
            [NotNull] ISemanticExpression expression,
            [NotNull] IScalarTypeDeclaration accessType,
            PartialVariableAccessOffset accessOffset,
            [NotNull] Location location)
            : base(location)
        {
            Expression = expression;
            this.accessType = accessType;
            AccessOffset = accessOffset;
            // The starting bit is the offset counted in access-type units times that type's bit
            // width. For example, offset 2 with a 16-bit access type gives 32. It is computed once
            // here, so replacing Expression later leaves it unchanged. It is stored as a USInt
            // constant with no source location.
            AccessOffsetBitCount = new SemanticConstantValue<decimal>(
                AccessOffset.Offset * accessType.BitWidth,
                PredefinedTypeDeclarations.USInt, Location.None);
        }

        public bool IsLValue => Expression.IsLValue;

        public bool IsRValue => Expression.IsRValue;

        public bool IsConstant => false;

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            expressionEvalResult = null;

            return false;
        }

        public ISemanticExpression Expression { get; set; }

        public ITypeDeclaration AccessType => Type;

        public T GetValue<T>() => throw new InvalidOperationException();

        public byte[] GetBytes() => throw new InvalidOperationException();

        public ITypeDeclaration Type => accessType;

        /// <summary>
        /// A slice counts as typed unless its access type equals the shared undefined-type
        /// instance.
        /// </summary>
        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Expression;
            }
        }

        /// <summary>
        /// The validity flag travels with the offset unchanged. Nothing in this class reads it.
        /// </summary>
        public PartialVariableAccessOffset AccessOffset { get; }

        public ISemanticConstantExpression AccessOffsetBitCount { get; }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);

        [ExcludeFromCodeCoverage]
        private string GetDebuggerDisplay() => $"{Expression.GetText()}%{AccessOffset.Offset}";
    }
}
