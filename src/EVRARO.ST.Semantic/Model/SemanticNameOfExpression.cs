/*
 * Unary NameOf expression that resolves its operand to the symbol at the end of its access chain
 * and yields that symbol's name as a string constant. The resolved symbol is cached after the
 * first successful lookup. Type, IsConstant, GetValue and TryGetValue all depend on whether that
 * lookup succeeds. When it succeeds, the type is a string literal type sized to the name; when it
 * fails, the type is undefined and the expression is not constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticNameOfExpression : SemanticUnaryExpression
    {
        /// <summary>
        /// Scope in which the string literal type for the name is declared.
        /// </summary>
        [NotNull]
        private IScope Scope { get; }

        /// <summary>
        /// Holds the resolved symbol. A null result is not remembered, so an unresolved operand is
        /// looked up again on every query.
        /// </summary>
        [CanBeNull]
        private ISymbol NameOfValue { get; set; }

        public SemanticNameOfExpression(
            [NotNull] IScope scope,
            [NotNull] ISemanticExpression operand, [NotNull] Location location)
            : base(operand, SemanticUnaryExpressionKind.NameOf, location)
        {
            Scope = scope;
        }

        /// <summary>
        /// Caches the string literal type once the name has been resolved.
        /// </summary>
        [CanBeNull]
        private ITypeDeclaration type;

        public override ITypeDeclaration Type
        {
            get
            {
                if (GetNameOfValue() != null)
                {
                    // The literal length is the name's character count; for example, a symbol
                    // named Motor gives a string literal type of length 5, declared at the
                    // symbol's location.
                    return type ??= TypeBuilder.DeclareStringLiteralType(Scope, NameOfValue.Location, NameOfValue.Name.Length, true);
                }

                // An operand that cannot be resolved leaves the expression untyped.
                return UndefinedTypeDeclaration.Instance;
            }
        }
            

        public override bool IsConstant => GetNameOfValue() != null;

        public override T GetValue<T>()
        {
            var value = GetNameOfValue();
            if (value == null)
            {
                // Asking for the value of an unresolved name throws, so callers should check
                // IsConstant first.
                throw new InvalidOperationException();
            }

            // The value is the symbol's name string boxed and cast to T, so a T other than string,
            // object or another type that the string converts to throws InvalidCastException.
            return (T)(object)value.Name;
        }

        /// <summary>
        /// Serialization goes through the shared constant serializer, which receives this
        /// expression itself.
        /// </summary>
        public override byte[] GetBytes() 
            => ConstantSerializer.SerializeValueOfExpression(this, null);

        public override bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            var isConstant = IsConstant;
            // The result wraps the operand expression and carries NotConstant when the name could
            // not be resolved.
            expressionEvalResult = new ConstantEvaluationResult(Operand,
                isConstant ? ExpressionEvalError.None : ExpressionEvalError.NotConstant);
            return isConstant;
        }

        [CanBeNull]
        private ISymbol GetNameOfValue()
        {
            // The `??=` operator stores only a non-null result, so failed lookups are retried
            // rather than cached.
            return NameOfValue ??= GetNameOfValueIntern();

            [CanBeNull]
            ISymbol GetNameOfValueIntern()
            {
                // Only the last accessor counts; for a member chain ending in an identifier, that
                // identifier's access is taken. Any other node shape ends in null, and the `as`
                // cast then gives null too.
                var operandVarAccess = GetAccessors(Operand).Last() as ISemanticIdentifierAccess;
                // A symbol bound to the undefined declaration counts as unresolved. With a null
                // access, the `?.` makes the comparison false, and the next check catches it.
                if (UndefinedDeclaration.Instance.Equals(operandVarAccess?.AccessedSymbol.Declaration))
                    return null;
                if (operandVarAccess == null)
                    return null;

                return operandVarAccess.AccessedSymbol;
            }
        }

        /// <summary>
        /// Flattens an access expression into its parts from left to right. The sequence is never
        /// empty, because every branch yields at least one item, so Last cannot throw.
        /// </summary>
        [NotNull]
        [ItemCanBeNull]
        private static IEnumerable<ISemanticNode> GetAccessors([NotNull] ISemanticNode root)
        {
            if (root is ISemanticIdentifierAccess identifierAccess)
            {
                yield return identifierAccess;
            }
            else if (root is ISemanticMemberAccessExpression memberAccess)
            {
                // The left side is yielded as it is, without recursion; only the member side is
                // expanded further.
                yield return memberAccess.Lhs;
                foreach (var a in GetAccessors(memberAccess.Member))
                    yield return a;
            }
            else if (root is ISemanticQualifiedEnumAccess qualifiedEnumAccess)
            {
                // For an enum access, the value's identifier access is the part that gets named.
                yield return qualifiedEnumAccess.Value;
            }
            else
            {
                yield return null; // to make GetNameOfValue fail
            }
        }
    }
}
