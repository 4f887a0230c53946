using System.Collections.Generic;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;

using AX.Text;

using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types;

[System.Diagnostics.DebuggerDisplay("STRUCT {Name}: Fields={Fields.Count}")]
internal class StructuredTypeDeclaration(
    [NotNull] IEditableScope localScope,
    [NotNull] ISymbol symbol,
    [NotNull] Location declarationLocation,
    [CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> extendedTypes = null,
    [CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> implementedTypes = null,
    [CanBeNull] ISemanticInitializer initializer = null,
    [CanBeNull] IReadOnlyCollection<EVRARO.ST.Semantic.Pragmas.IPragma> pragmas = null)
    : ScopeTypeDeclaration(localScope, symbol, declarationLocation, extendedTypes, implementedTypes, initializer, pragmas), IStructuredTypeDeclaration
{
    /// <summary>
    /// Starts as an empty list, so ChildNodes can be enumerated before any fields are assigned. The
    /// setter replaces the whole list rather than appending to it.
    /// </summary>
    public IReadOnlyList<IFieldDeclaration> Fields { get; set; } = [];

    /// <inheritdoc />
    public override GenericDataType GenericType => GenericDataType.AnyDerived;

    /// <inheritdoc />
    public override DeclarationKind Kind => DeclarationKind.Struct;

    /// <inheritdoc />
    public override IEnumerable<ISemanticNode> ChildNodes
    {
        // Yields lazily: first the base declaration's nodes, then the fields in list order. A
        // visitor walking the tree therefore meets the struct's own fields last.
        get
        {
            foreach (ISemanticNode c in base.ChildNodes)
            {
                yield return c;
            }

            foreach (IFieldDeclaration d in Fields)
            {
                yield return d;
            }
        }
    }

    /// <inheritdoc />
    public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
}
