/*
 * Reference to a type in code: the resolved type declaration, the symbol for the type name and the
 * symbols for any namespace qualifiers, all non-null.
 */
namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model.Declarations.Types;
    using EVRARO.ST.Semantic.Symbols;
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface ISemanticTypeAccess : ISemanticNode
    {
        [NotNull]
        ITypeDeclaration Type { get; }

        [NotNull]
        ISymbol TypeSymbol { get; }

        [NotNull, ItemNotNull]
        IEnumerable<ISymbol> NamespaceSymbols { get; }
    }
}
