/*
 * Models a named value type: a scope of named values that all rest on one underlying value type,
 * reached through ValueTypeAccess. Its generic type and its assignability are both taken from that
 * underlying type, so it is assignable wherever its value type is. The named values themselves are
 * set through Values after construction.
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
    /// Represents a named value type declaration.
    /// </summary>
    [DebuggerDisplay("NAMED VALUE TYPE {" + nameof(Name) + "}: Values={" + nameof(Values) + ".Count}")]
    internal class NamedValueTypeDeclaration : ScopeTypeDeclaration, INamedValueTypeDeclaration
    {
        /// <summary>
        /// Defaults to an empty array so ChildNodes works before the values are assigned.
        /// </summary>
        public IReadOnlyList<INamedValueDeclaration> Values { get; set; } = Array.Empty<INamedValueDeclaration>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedValueTypeDeclaration"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">Throws when <paramref name="symbol"/> or <paramref name="declarationLocation"/> or <paramref name="localScope"/> is <see langword="null"/>.</exception>
        public NamedValueTypeDeclaration(
            [NotNull] IEditableScope localScope,
            [NotNull] ISymbol symbol,
            [NotNull] Location declarationLocation,
            [NotNull] ISemanticTypeAccess valueTypeAccess,
            [CanBeNull] ISemanticInitializer initializer = null,
            [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
            : base(localScope, symbol, declarationLocation, null, null,
                   initializer: initializer,
                   pragmas: pragmas)
        {
            // Unlike the other arguments, a null value type access is rejected here, because
            // GenericType, IsAssignableTo and ChildNodes all dereference it.
            ValueTypeAccess = valueTypeAccess ?? throw new ArgumentNullException(nameof(valueTypeAccess));
        }
        
        /// <summary>
        /// The order is base children, then the value type access, then each named value.
        /// </summary>
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                foreach (var childNode in base.ChildNodes)
                {
                    yield return childNode;
                }

                yield return ValueTypeAccess;

                foreach (var namedValueDeclaration in Values)
                {
                    yield return namedValueDeclaration;
                }
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        public override DeclarationKind Kind => DeclarationKind.NamedValueType;

        public override GenericDataType GenericType => ValueTypeAccess.Type.GenericType;

        public ISemanticTypeAccess ValueTypeAccess { get; }

        /// <summary>
        /// A fixed limit returned for every named value type; nothing in this class checks it
        /// against Values.Count.
        /// </summary>
        public int MaxCount => 1024;

        /// <inheritdoc />
        public override bool IsAssignableTo(ITypeDeclaration other) => ValueTypeAccess.Type.IsAssignableTo(other);
    }
}
