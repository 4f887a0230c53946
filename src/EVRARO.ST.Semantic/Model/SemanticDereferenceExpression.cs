/*
 * Models the dereference of an operand as an assignable unary expression that has no compile-time
 * value: GetValue and GetBytes throw, and TryGetValue reports failure.
 */
using System;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticDereferenceExpression : SemanticUnaryExpression
    {
        public SemanticDereferenceExpression([NotNull] ISemanticExpression operand, [NotNull] Location location)
            : base(operand, SemanticUnaryExpressionKind.Dereference, location)
        {
        }

        public override bool IsLValue => true;
        public override bool IsConstant => false;

        public override T GetValue<T>()
        {
            throw new InvalidOperationException();
        }

        public override byte[] GetBytes()
        {
            throw new InvalidOperationException();
        }

        public override bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            expressionEvalResult = null;
            return false;
        }

        /// <summary>
        /// When the operand's type is a reference type declaration, the result has the referenced
        /// type; otherwise it has the undefined type, so dereferencing a non-reference yields an
        /// untyped node rather than an exception.
        /// </summary>
        public override ITypeDeclaration Type => Operand.Type is IReferenceTypeDeclaration referenceType ? referenceType.ReferencedType.Type : UndefinedTypeDeclaration.Instance;
    }
}
