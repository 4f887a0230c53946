/*
 * Null-object symbol with an empty name and no location that is never defined; Instance offers one
 * shared copy.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text;

namespace EVRARO.ST.Semantic.Symbols
{
    internal sealed class UndefinedSymbol : ISymbol
    {
        public UndefinedSymbol()
        {
        }

        public static ISymbol Instance { get; } = new UndefinedSymbol();

        public string Name => string.Empty;

        public Location Location => Location.None;

        public IEnumerable<ISemanticNode> ChildNodes => Array.Empty<ISemanticNode>();

        public IEnumerable<ISemanticNode> GetDescendentNodes() => ChildNodes;

        public void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit((ISymbol) this, data);

        /// <summary>
        /// Unlike Symbol, this has no default and no null check, so it stays null until set.
        /// </summary>
        public IDeclaration Declaration { get; set; }

        public bool IsDefined => false;

        /// <summary>
        /// Compares by type alone, so separately constructed instances are equal.
        /// </summary>
        public bool Equals(ISymbol other) => other is UndefinedSymbol;
    }
}
