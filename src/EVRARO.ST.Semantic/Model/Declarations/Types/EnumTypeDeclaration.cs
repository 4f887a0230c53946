/*
 * Models an enumerated type as a scope that holds its enumeration values, which are assigned to
 * Values after construction. It passes no extended or implemented types to ScopeTypeDeclaration,
 * and like every scope type it requires localScope to have a parent. Its numeric facts come from
 * shared settings: the bit width of the predefined Int type and one static decimal bounds object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using AX.Text;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents an enumerated type declaration.
    /// </summary>
    [DebuggerDisplay("ENUM {" + nameof(Name) + "}: Values={" + nameof(Values) + ".Count}")]
    internal class EnumTypeDeclaration : ScopeTypeDeclaration, IEnumTypeDeclaration
    {
        /// <summary>
        /// Starts as an empty array so ChildNodes can enumerate before the values are set;
        /// assigning null would make ChildNodes throw when it is enumerated.
        /// </summary>
        public IReadOnlyList<IEnumValueDeclaration> Values { get; set; } = Array.Empty<IEnumValueDeclaration>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumTypeDeclaration"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">Throws when <paramref name="symbol"/> or <paramref name="declarationLocation"/> or <paramref name="localScope"/> is <see langword="null"/>.</exception>
        public EnumTypeDeclaration(
            [NotNull] IEditableScope localScope,
            [NotNull] ISymbol symbol,
            [NotNull] Location declarationLocation,
            [CanBeNull] ISemanticInitializer initializer = null,
            [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
            : base(localScope, symbol, declarationLocation, null, null,
                   initializer: initializer,
                   pragmas: pragmas)
        {
        }


        /// <summary>
        /// Base children come first, then the values in list order.
        /// </summary>
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                foreach (var childNode in base.ChildNodes)
                {
                    yield return childNode;
                }

                foreach (var enumValueDeclaration in Values)
                {
                    yield return enumValueDeclaration;
                }
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        public override DeclarationKind Kind => DeclarationKind.Enumeration;

        public override GenericDataType GenericType => GenericDataType.AnyEnum;

        /// <summary>
        /// Every enum reports the same width as the predefined Int type.
        /// </summary>
        public int BitWidth => PredefinedTypeDeclarations.Int.BitWidth;

        /// <inheritdoc />
        public ScalarDataTypeBounds<T> GetBounds<T>() => (ScalarDataTypeBounds<T>) (object) Bounds;

        /// <summary>
        /// Because this is static, all enum types share one decimal range from 0 to 1024. GetBounds
        /// casts it through object, so only T = decimal succeeds and any other T throws
        /// InvalidCastException.
        /// </summary>
        private static ScalarDataTypeBounds<decimal> Bounds { get; } = new(decimal.Zero, 1024m);

        /// <inheritdoc />
        public byte[] GetDefaultValueBytes() => ConstantSerializer.Serialize(Bounds.Default, this);
    }
}
