/*
 * Represents a call of a callee expression with a parameter list, optionally flagged as a super
 * call. The result type comes from the callee's type: when that type is a callable declaration,
 * its return's type access gives the type. Otherwise the type is undefined and HasReturnValue is
 * false. The call is never assignable or constant. It is readable only with a defined return type.
 * The debugger shows a signature-like text built by GetPrintableRepresentation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [DebuggerDisplay("{" + nameof(GetPrintableRepresentation) + "()}")]
    internal class SemanticCallExpression : SemanticNode, ISemanticCallExpression
    {
        public SemanticCallExpression(
            [NotNull] ISemanticExpression callee,
            [NotNull] ISemanticParameterList parameterList,
            [NotNull] Location location,
            bool isSuperCall = false)
            : base(location)
        {
            Callee = callee ?? throw new ArgumentNullException(nameof(callee));
            ParameterList = parameterList ?? throw new ArgumentNullException(nameof(parameterList));
            IsSuperCall = isSuperCall;
        }

        public ISemanticExpression Callee { get; set; }

        public ISemanticParameterList ParameterList { get; }

        public bool IsSuperCall { get; }

        /// <summary>
        /// This is re-evaluated on each read from the callee's current type, so replacing Callee
        /// can change it.
        /// </summary>
        public bool HasReturnValue => GetReturnTypeAccess() != null;

        public string GetPrintableRepresentation()
        {
            // The callable's fully qualified name is preferred. Otherwise the text of the callee's
            // last descendant node is used. If both are null, the builder simply starts empty.
            var name = (Callee.Type as ICallableTypeDeclaration)?.FullyQualifiedName ??
                Callee.GetDescendentNodes().LastOrDefault()?.GetText();

            var sb = new StringBuilder(name);

            _ = sb.Append("(");
            var isFirst = true;
            // Aggregate is used only to append into sb, and its result is ignored. The captured
            // isFirst flag puts a separator before every argument except the first. For example,
            // callee F with a bound parameter a of type T1 and an unresolved argument of type T2
            // gives "F(a: T1, T2)".
            ParameterList.Aggregate(sb, (b, paramAssignment) =>
            {
                if (!isFirst)
                {
                    _ = b.Append(", ");
                }

                isFirst = false;

                // An argument whose parameter is the undefined symbol is printed by its type
                // alone.
                return b.Append(
                    !paramAssignment.Parameter.Equals(UndefinedSymbol.Instance)
                    ? paramAssignment.Parameter.Name + ": " + paramAssignment.Argument.Type.FullyQualifiedName
                    : paramAssignment.Argument.Type.FullyQualifiedName);
            });
            _ = sb.Append(")");

            return sb.ToString();
        }

        public bool IsLValue => false;

        public bool IsRValue => IsTypeDefined && HasReturnValue;

        public bool IsConstant => false;

        public T GetValue<T>() => throw new InvalidOperationException();

        public byte[] GetBytes() => throw new InvalidOperationException();

        public bool TryGetValue(out Expressions.IExpressionEvalResult expressionEvalResult)
        {
            expressionEvalResult = null;

            return false;
        }

        /// <summary>
        /// A callee that is not callable, or a callable with no return entry, leaves the call's
        /// type undefined.
        /// </summary>
        public ITypeDeclaration Type => GetReturnTypeAccess()?.Type ?? UndefinedTypeDeclaration.Instance;

        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Callee;
                yield return ParameterList;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);

        [CanBeNull]
        private ISemanticTypeAccess GetReturnTypeAccess() =>
            (Callee.Type as ICallableTypeDeclaration)?.Return?.TypeAccess;
    }
}
