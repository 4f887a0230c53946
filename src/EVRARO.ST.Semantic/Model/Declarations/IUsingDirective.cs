/*
 * Describes an imported namespace as a tree node: the scope it brings in, the namespace symbols it
 * refers to, and its fully qualified name as text.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [PublicAPI]
    public interface IUsingDirective : ISemanticNode
    {
        [NotNull]
        IScope                  ImportedScope       { get; }
        [NotNull, ItemNotNull]
        IEnumerable<ISymbol>    NamespaceSymbols    { get; }
        [NotNull]
        string                  FullyQualifiedName  { get; }
    }
}
