/*
 * Describes a built-in scalar type with a fixed bit width, a generic category, value bounds and a
 * parser for its literals, placed in EmptyScope with no source location. Assignability tries four
 * checks in order and stops at the first that holds: exact type equality, a char type going into a
 * string built on it, membership in ImplicitConvertibleTypes, and the inherited named-value check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a scalar type in a <see cref="IScope"/>.
    /// </summary>
    [DebuggerDisplay("SCALAR {" + nameof(Name) + "}")]
    internal class ScalarTypeDeclaration<TScalar> : TypeDeclaration, IScalarTypeDeclaration where TScalar : IComparable<TScalar>
    {
        /// <summary>
        /// This set stays mutable after construction. IsAssignableTo looks up the target here using
        /// the set's default equality, so adding a type makes this type assignable to it.
        /// </summary>
        public HashSet<ITypeDeclaration> ImplicitConvertibleTypes { get; } = new HashSet<ITypeDeclaration>();

        /// <summary>
        /// Parses a literal into TScalar. GetLiteralValue then passes the result through
        /// Convert.ChangeType to the caller's T, which throws unless that conversion exists; a null
        /// literal throws ArgumentException first.
        /// </summary>
        [NotNull]
        private IValueProvider<TScalar> ValueProvider { get; }

        /// <summary>
        /// GetBounds&lt;T&gt; casts this through object, so T must be exactly TScalar.
        /// </summary>
        private ScalarDataTypeBounds<TScalar> Bounds { get; }

        public ScalarTypeDeclaration(
            [NotNull] ISymbol symbol,
            GenericDataType genericDataType,
            int bitWidth,
            ScalarDataTypeBounds<TScalar> bounds,
            [NotNull] IValueProvider<TScalar> valueProvider)
            : base(
                EmptyScope.Instance,
                symbol,
                Location.None)
        {
            ValueProvider = valueProvider;
            GenericType = genericDataType;
            BitWidth = bitWidth;
            Bounds = bounds;
        }

        public override DeclarationKind Kind => DeclarationKind.ScalarType;

        public override GenericDataType GenericType { get; }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        /// <inheritdoc />
        public int BitWidth { get; }

        /// <inheritdoc />
        public ScalarDataTypeBounds<T> GetBounds<T>() => (ScalarDataTypeBounds<T>) (object) Bounds;

        /// <inheritdoc />
        public byte[] GetDefaultValueBytes() => ConstantSerializer.Serialize(Bounds.Default, this);

        /// <summary>
        /// Gets the literal value of the specified literal string.
        /// </summary>
        /// <exception cref="ArgumentException">Argument literal is null.</exception>
        public override T GetLiteralValue<T>(string literal) =>
            (T) Convert.ChangeType(ValueProvider.GetValue(literal ?? throw new ArgumentException("literal")),
                                   typeof(T));

        /// <summary>
        /// Determines whether assignment of this type to the <paramref name="other" /> type is possible.
        /// </summary>
        public override bool IsAssignableTo(ITypeDeclaration other) =>
            IsEqualType(other)
         || IsAnyCharToAnyStringType(other)
         || ImplicitConvertibleTypes.Contains(other)
         || IsCompatibleNamedValue(other);
        /// <summary>
        /// Holds only when this type is in AnyChar and the target's Type is a string whose CharType
        /// equals this type; for example, a WCHAR type toward a WSTRING built on that same WCHAR.
        /// </summary>
        private bool IsAnyCharToAnyStringType(ITypeDeclaration other) =>
            IsOfGenericType(GenericDataType.AnyChar) && other.Type is IStringTypeDeclaration stringType && stringType.CharType.IsEqualType(this);

    }
}
