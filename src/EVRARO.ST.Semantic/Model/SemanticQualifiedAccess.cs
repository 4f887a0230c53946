/*
 * Dotted name such as A.B.C stored as a linked chain, in which each node holds one identifier
 * symbol and a tail for the rest. FromTokens builds the chain from syntax tokens. The constructor
 * precomputes the namespace part. Symbols, FullyQualifiedName and LastIdentifier walk from the
 * head through each tail.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [System.Diagnostics.DebuggerDisplay("{" + nameof(FullyQualifiedName) + "}")]
    internal class SemanticQualifiedAccess
    {
        [CanBeNull]
        public static SemanticQualifiedAccess FromTokens([NotNull, ItemNotNull] IEnumerable<ISyntaxToken> tokens)
        {
            // Tokens are reversed so the chain is built from the end backward, with each new node
            // taking the previous one as its tail; tokens A, B, C give C, then B→C, then A→B→C.
            IEnumerable<ISyntaxToken> reversedHierarchy = tokens.Reverse();

            SemanticQualifiedAccess identifierAccess = null;

            foreach (ISyntaxToken identifierToken in reversedHierarchy)
            {
                identifierAccess = new SemanticQualifiedAccess(
                    new Symbol(identifierToken.Text, identifierToken.Location), identifierAccess);
            }

            // An empty token sequence returns null.
            return identifierAccess;
        }

        public SemanticQualifiedAccess([NotNull] ISymbol identifier, [CanBeNull] SemanticQualifiedAccess tail = null)
        {
            Identifier = identifier ?? throw new System.ArgumentNullException(nameof(identifier));
            Tail = tail;
            // Every symbol except the last, computed once per node; for A.B.C this gives A and B,
            // and for a single name it is empty.
            NamespaceSymbols = Symbols.Reverse().Skip(1).Reverse().ToArray();
        }

        [NotNull] public ISymbol Identifier { get; }

        [CanBeNull] public SemanticQualifiedAccess Tail { get; }

        /// <summary>
        /// The final symbol of the chain, such as C for A.B.C, or Identifier itself when there is
        /// no tail.
        /// </summary>
        [NotNull] public ISymbol LastIdentifier => Symbols.Last();

        [NotNull]
        public string FullyQualifiedName
        {
            get
            {
                var builder = new StringBuilder(Identifier.Name);
                // Walks the tails and joins the names with dots, producing A.B.C.
                for (var tail = Tail; tail != null; tail = tail.Tail)
                {
                    builder.Append(".").Append(tail.Identifier.Name);
                }

                return builder.ToString();
            }
        }

        [NotNull, ItemNotNull]
        public IEnumerable<ISymbol> NamespaceSymbols { get; }


        [NotNull, ItemNotNull]
        public IEnumerable<ISymbol> Symbols
        {
            get
            {
                // Enumerated recursively, head first; the nesting depth equals the chain length.
                yield return Identifier;
                if (Tail != null)
                    foreach (var symbol in Tail.Symbols)
                        yield return symbol;
            }
        }
    }
}
