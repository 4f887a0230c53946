/*
 * Represents indexed access on an array or string expression with a list of index expressions. Its
 * type is worked out on every read from the target's type: the element type for arrays, the
 * character type for strings, and undefined for anything else. It counts as assignable or readable
 * only when the target has a defined type and is itself assignable or readable. Tree walks visit
 * the target first, then each index in list order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [DebuggerDisplay("{" + nameof(GetDebuggerDisplay) + "()}")]
    internal class SemanticArrayAccessExpression : SemanticNode, ISemanticArrayAccessExpression
    {
        public SemanticArrayAccessExpression(
            [NotNull] ISemanticExpression lhs,
            [NotNull] IReadOnlyList<ISemanticExpression> indices,
            [NotNull] Location location)
            : base(location)
        {
            Lhs = lhs ?? throw new ArgumentNullException(nameof(lhs));
            Indices = indices ?? throw new ArgumentNullException(nameof(indices));
        }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Lhs;
                foreach (var index in Indices)
                {
                    yield return index;
                }
            }
        }

        /// <summary>
        /// A target whose type is undefined makes the access neither an lvalue nor an rvalue,
        /// whatever the target itself reports.
        /// </summary>
        public bool IsLValue => Lhs.IsTypeDefined && Lhs.IsLValue;

        public bool IsRValue => Lhs.IsTypeDefined && Lhs.IsRValue;

        public bool IsConstant => false;

        public T GetValue<T>() => throw new InvalidOperationException();

        public byte[] GetBytes() => throw new InvalidOperationException();

        public bool TryGetValue(out Expressions.IExpressionEvalResult expressionEvalResult)
        {
            expressionEvalResult = null;

            return false;
        }


        /// <summary>
        /// Type is not cached. Replacing Lhs through its setter changes the reported type on the
        /// next read.
        /// </summary>
        public ITypeDeclaration Type => DetermineTypeOfAccess();

        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);

        public ISemanticExpression Lhs { get; set; }

        public IReadOnlyList<ISemanticExpression> Indices { get; set; }

        /// <summary>
        /// This checks the target's generic AnyString category. DetermineTypeOfAccess instead tests
        /// for IStringTypeDeclaration, so the two checks are separate.
        /// </summary>
        public bool IsCharInStringAccess => Lhs.Type.IsOfGenericType(GenericDataType.AnyString);

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);

        [ExcludeFromCodeCoverage]
        private string GetDebuggerDisplay() => $"{Lhs.GetText()}[{string.Join(", ", Indices.Select(i => i.GetText()))}]";

        [NotNull]
        private ITypeDeclaration DetermineTypeOfAccess()
        {
            // The number of indices plays no part here. Only the target's declared type decides
            // the result.
            var accessType = Lhs.Type;

            // Arrays are tested before strings. A type that matched both would yield its element
            // type.
            if (accessType is IArrayTypeDeclaration arrayType)
            {
                return arrayType.ElementTypeAccess.Type;
            }
            else if (accessType is IStringTypeDeclaration stringType)
            {
                return stringType.CharType;
            }
            else
            {
                return UndefinedTypeDeclaration.Instance;
            }
        }
    }
}
