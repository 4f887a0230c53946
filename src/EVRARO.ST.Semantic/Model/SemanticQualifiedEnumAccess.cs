/*
 * Node for an enum value written with its type qualifier, pairing a type access with an identifier
 * access for the value. Constancy, value, bytes and evaluation are all taken from the value
 * access. The expression's type and whether it is defined come from the type access.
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
    /// <summary>
    /// The debugger shows the enum type name and the value name separated by #.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{" + nameof(EnumType) + ".TypeSymbol.Name}#{" + nameof(Value) + ".AccessedSymbol.Name}")]
    internal class SemanticQualifiedEnumAccess : SemanticNode, ISemanticQualifiedEnumAccess
    {
        public SemanticQualifiedEnumAccess([NotNull] ISemanticTypeAccess enumType,
                                           [NotNull] ISemanticIdentifierAccess enumValue,
                                           [NotNull] Location location)
            : base(location)
        {
            // Both parts are required; a null type or value throws.
            EnumType = enumType ?? throw new System.ArgumentNullException(nameof(enumType));
            Value = enumValue ?? throw new System.ArgumentNullException(nameof(enumValue));
        }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // The children are the type access, then the value access.
                yield return EnumType;
                yield return Value;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        public bool IsLValue => false;

        /// <summary>
        /// Usable as an r-value only once the enum type's symbol is defined; it is never an
        /// l-value.
        /// </summary>
        public bool IsRValue => IsTypeDefined;

        public bool IsConstant => Value.IsConstant;

        public T GetValue<T>() => Value.GetValue<T>();
        
        public byte[] GetBytes() => Value.GetBytes();

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
            => Value.TryGetValue(out expressionEvalResult);

        /// <summary>
        /// The expression's type is the enum type named by the qualifier.
        /// </summary>
        public ITypeDeclaration Type => EnumType.Type;

        public bool IsTypeDefined => EnumType.TypeSymbol.IsDefined;
        
        public ISemanticTypeAccess EnumType { get; }
        public ISemanticIdentifierAccess Value { get; }
    }
}
