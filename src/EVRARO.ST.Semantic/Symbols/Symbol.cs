/*
 * Represents a named, located leaf of the semantic tree whose declaration is bound after
 * construction, and collects such symbols from a tree. A symbol starts undefined and counts as
 * defined once its declaration is neither undefined nor ambiguous. The collector walks nodes
 * through the visitor base and adds each symbol passing its filter to the caller's collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text;

namespace EVRARO.ST.Semantic.Symbols
{
    [DebuggerDisplay("SYMBOL {" + nameof(Name) + "}")]
    internal class Symbol : IEditableSymbol
    {
        public Symbol([NotNull] string name, [NotNull] Location location)
        {
            Name = name ?? throw new System.ArgumentNullException(nameof(name));
            Location = location ?? throw new System.ArgumentNullException(nameof(location));
        }

        public string Name { get; }

        public Location Location { get; }

        public IEnumerable<ISemanticNode> ChildNodes => Array.Empty<ISemanticNode>();

        public IEnumerable<ISemanticNode> GetDescendentNodes() => ChildNodes;

        /// <summary>
        /// The cast picks the visitor's ISymbol overload.
        /// </summary>
        public void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit((ISymbol) this, data);

        public bool IsDefined => Declaration.Kind != DeclarationKind.Undefined && Declaration.Kind != DeclarationKind.Ambiguous;

        /// <summary>
        /// Starts at the undefined placeholder, so IsDefined is false until a declaration is
        /// assigned.
        /// </summary>
        private IDeclaration declaration = UndefinedDeclaration.Instance;

        public IDeclaration Declaration
        {
            get => declaration;
            // Null is rejected, so Declaration is never null and GetHashCode can call it directly.
            set => declaration = value ?? throw new System.ArgumentNullException(nameof(declaration));
        }

        public bool Equals(ISymbol other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Requires the exact same runtime type, so a derived symbol never equals a base one.
            if (other.GetType() != GetType()) return false;
            return Equals(Declaration, other.Declaration) && string.Equals(Name, other.Name, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A non-Symbol argument becomes null and yields false.
        /// </summary>
        public override bool Equals(object obj) => Equals((ISymbol) (obj as Symbol));

        /// <summary>
        /// Uses the case-insensitive comparer to match Equals, so "Foo" and "FOO" with the same
        /// declaration hash alike.
        /// </summary>
        public override int GetHashCode() => unchecked((Declaration.GetHashCode() * 397) ^ System.StringComparer.OrdinalIgnoreCase.GetHashCode(Name));
    }

    internal class SymbolCollector : SemanticNodeVisitorBase<ICollection<ISymbol>>
    {
        [NotNull]
        private Func<ISymbol, bool> Include { get; }

        public SymbolCollector(Func<ISymbol, bool> include = null)
        {
            // Without a filter, every symbol is included.
            Include = include ?? (_ => true);
        }

        public override void Visit(IVariableDeclaration variableDeclaration, ICollection<ISymbol> data)
        {
            // Returns before the base visit, so nothing beneath such a declaration is collected.
            if (variableDeclaration.Section == Section.This)
            {
                return;
            }

            base.Visit(variableDeclaration, data);
        }

        public override void Visit(ISymbol symbol, ICollection<ISymbol> data)
        {
            if (Include(symbol))
            {
                data.Add(symbol);
            }
        }
    }
}
