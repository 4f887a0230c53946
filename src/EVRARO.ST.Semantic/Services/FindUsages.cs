/*
 * Gathers the symbols beneath a start node that refer to a given declaration. It does this by
 * running a SymbolCollector visitor from that node into a fresh collection, then returning that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Services
{
    internal static class FindUsages
    {
        [NotNull, ItemNotNull]
        public static IEnumerable<ISymbol> OfDeclaration(
            [NotNull] ISemanticNode startNode,
            [NotNull] IDeclaration declaration)
        {
            if (startNode == null) throw new ArgumentNullException(nameof(startNode));
            if (declaration == null) throw new ArgumentNullException(nameof(declaration));

            // Symbols at Location.None are skipped, so only symbols tied to a source position are
            // reported. Matching uses the declaration's Equals.
            var collector = new SymbolCollector(symbol =>
                symbol.Location != Location.None &&
                symbol.Declaration.Equals(declaration));

            var symbols = new Collection<ISymbol>();

            // The visit completes before returning, so the result is a filled collection rather
            // than a lazy sequence.
            startNode.Accept<ICollection<ISymbol>>(collector, symbols);

            return symbols;
        }
    }
}
