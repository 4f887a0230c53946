/*
 * Node that names a type through a possibly qualified name. The name's last symbol is the type
 * symbol and the earlier symbols form the namespace part. The type is read from that symbol's
 * declaration each time it is asked for, so it follows later resolution.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [System.Diagnostics.DebuggerDisplay("{" + nameof(TypeSymbol) + ".Name}")]
    internal class SemanticTypeAccess : SemanticNode, ISemanticTypeAccess
    {
        /// <summary>
        /// A single symbol becomes a one-part qualified name with no namespace symbols.
        /// </summary>
        public SemanticTypeAccess([NotNull] ISymbol symbol, [NotNull] Location location)
            : this(new SemanticQualifiedAccess(symbol), location)
        {
        }

        public SemanticTypeAccess([NotNull] SemanticQualifiedAccess qualifiedTypeName, [NotNull] Location location)
            : base(location)
        {
            QualifiedTypeName = qualifiedTypeName ?? throw new System.ArgumentNullException(nameof(qualifiedTypeName));
            // Taken once from the qualified name; for A.B.T the type symbol is T.
            TypeSymbol = QualifiedTypeName.LastIdentifier;
        }

        [NotNull]
        private SemanticQualifiedAccess QualifiedTypeName { get; }

        /// <summary>
        /// Requires the symbol to have a declaration; a symbol without one fails here.
        /// </summary>
        public ITypeDeclaration Type => TypeSymbol.Declaration.Type;

        public ISymbol TypeSymbol { get; }

        /// <inheritdoc />
        public IEnumerable<ISymbol> NamespaceSymbols => QualifiedTypeName.NamespaceSymbols;

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // The children are every symbol of the name, plus the type itself when it is an
                // anonymous inline declaration, so inline types are traversed as part of this
                // node.
                IEnumerable<ISemanticNode> childNodes = QualifiedTypeName.Symbols;
                if (Type is IAnonymousTypeDeclaration inlineDeclaration)
                    childNodes = childNodes.Append(inlineDeclaration);

                return childNodes;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
