/*
 * Models a dotted access as a pair of expressions, the left side and the member, and the node's
 * type is always the member's type. It never folds to a constant: GetValue and GetBytes throw and
 * TryGetValue fails. In the debugger it shows the text of both sides joined by a dot.
 */
using System;
using System.Collections.Generic;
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
    [System.Diagnostics.DebuggerDisplay("{GetDebuggerDisplay()}")]
    internal class SemanticMemberAccessExpression : SemanticNode, ISemanticMemberAccessExpression
    {
        public SemanticMemberAccessExpression([NotNull] ISemanticExpression lhs, [NotNull] ISemanticExpression member, [NotNull] Location location)
            : base(location)
        {
            Lhs = lhs ?? throw new ArgumentNullException(nameof(lhs));
            Member = member ?? throw new ArgumentNullException(nameof(member));
        }

        public bool IsLValue
        {
            get
            {
                // When the left side names a namespace, only the member decides assignability.
                // Otherwise both sides must have a defined type and be assignable, so a member
                // reached through a non-assignable left side is not assignable either.
                if (Lhs is SemanticIdentifierAccess idAccess && idAccess.AccessedSymbol.Declaration.Kind == DeclarationKind.Namespace)
                {
                    return Member.IsTypeDefined && Member.IsLValue;
                }

                return Lhs.IsTypeDefined && Lhs.IsLValue && Member.IsTypeDefined && Member.IsLValue;
            }
        }

        public bool IsRValue
        {
            get
            {
                // Readability follows the same rule: a namespace prefix is ignored, and otherwise
                // both sides must be typed and readable.
                if (Lhs is SemanticIdentifierAccess idAccess && idAccess.AccessedSymbol.Declaration.Kind == DeclarationKind.Namespace)
                {
                    return Member.IsTypeDefined && Member.IsRValue;
                }

                return Lhs.IsTypeDefined && Lhs.IsRValue && Member.IsTypeDefined && Member.IsRValue;
            }
        }

        public bool IsConstant => false;
        /// <summary>
        /// Both sides have setters and can be replaced after construction without the constructor's
        /// null check.
        /// </summary>
        public ISemanticExpression Lhs { get; set; }
        public ISemanticExpression Member { get; set; }

        public T GetValue<T>()
        {
            throw new InvalidOperationException();
        }

        public byte[] GetBytes()
        {
            throw new InvalidOperationException();
        }

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            expressionEvalResult = null;
            return false;
        }

        public ITypeDeclaration Type => Member.Type;
        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Lhs;

                yield return Member;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }

        [ExcludeFromCodeCoverage]
        private string GetDebuggerDisplay()
        {
            return Lhs.GetText() + "." + Member.GetText();
        }
    }
}
