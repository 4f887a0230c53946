/*
 * Serves as the root of the semantic tree, with no source location. Its children are the partial
 * semantic trees given at construction. Accepting a visitor hands that visitor and the same data
 * to each child in enumeration order, and the root makes no visit call for itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Symbols;
using AX.Text;

namespace EVRARO.ST.Semantic.Tree
{
    /// <summary>Represents the root of the semantic tree.</summary>
    [DebuggerDisplay("ROOT")]
    internal class SemanticRootNode : SemanticNode
    {
        #region Properties: private

        [NotNull]
        [ItemNotNull]
        private IEnumerable<IPartialSemanticTree> PartialSemanticTrees { get; }

        #endregion

        #region Constructors: public

        public SemanticRootNode([NotNull] [ItemNotNull] IEnumerable<IPartialSemanticTree> partialSemanticTrees)
            : base(Location.None)
        {
            // The sequence is kept as given, so it is enumerated afresh each time ChildNodes or
            // Accept runs.
            PartialSemanticTrees = partialSemanticTrees ??
                                   throw new ArgumentNullException(nameof(partialSemanticTrees));
        }

        #endregion

        #region Implementation of ISemanticNode

        public override IEnumerable<ISemanticNode> ChildNodes => PartialSemanticTrees;

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            foreach (var element in ChildNodes)
            {
                element.Accept(visitor, data);
            }
        }

        #endregion
    }
}
