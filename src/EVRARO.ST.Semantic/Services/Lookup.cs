/*
 * Searches the semantic tree by position or by filter. Symbol and Scope return the deepest node of
 * the wanted kind whose span covers the position in the same file. Declarations lists declarations
 * that have a source location and are not internal scopes, narrowed further by an optional filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Services
{
    internal static class Lookup
    {
        [CanBeNull]
        public static ISymbol Symbol(
            [NotNull] ISemanticNode startNode,
            [NotNull] Location location)
        {
            return FindDeepest(startNode, location, node =>
            {
                if (node is ISymbol symbol)
                {
                    return (true, symbol);
                }
                else
                {
                    return (false, null);
                }
            });
        }

        [CanBeNull]
        public static IScope Scope(
            [NotNull] ISemanticNode startNode,
            [NotNull] Location location)
        {
            return FindDeepest(startNode, location, node =>
            {
                if (node is ScopeDeclaration scopeDeclaration)
                {
                    return (true, scopeDeclaration);
                }
                else
                {
                    return (false, null);
                }
            });
        }

        [NotNull, ItemNotNull]
        public static IEnumerable<IDeclaration> Declarations(
            [NotNull] ISemanticNode startNode,
            [CanBeNull] Func<IDeclaration, bool> include = null)
        {
            // The query is deferred, so the tree is walked and include is called only when the
            // result is enumerated. The include filter runs last, after the location and
            // internal-scope tests.
            return from node in startNode.GetDescendentNodes().OfType<IDeclaration>()
                   where node.Location != Location.None
                   where !(node is IScope scope && scope.IsInternal)
                   where include?.Invoke(node) ?? true
                   select node;
        }

        /// <summary>
        /// The start node's direct children in the location's file are tried in order. Within each
        /// child, the walk descends through every nested child that covers the position. The first
        /// top-level child that yields any match decides the result. These top-level children are
        /// not tested against the position, and the selector never sees them, only their
        /// descendants.
        /// </summary>
        private static T FindDeepest<T>(
         [NotNull] ISemanticNode startNode,
         [NotNull] Location location,
         [NotNull] Func<ISemanticNode, (bool isMatch, T deepestItem)> selector)
         where T : class
        {
            var fileName = location.GetLineSpan().Filename;
            // Only the start offset of the location matters. Its length is ignored.
            var position = location.Span.Start;

            foreach (var node in startNode.ChildNodes.Where(n => Equals(n.Location.GetLineSpan().Filename, fileName)))
            {
                T deepestItem = null;

                FindDeepestItem(node, ref deepestItem);

                if (deepestItem != null)
                {
                    return deepestItem;
                }
            }

            return null;

            void FindDeepestItem(ISemanticNode node, ref T deepestItem)
            {
                // Later matches overwrite earlier ones, so the deepest match wins. For example, if
                // scope A contains scope B and both cover the position, A is recorded first and
                // then replaced by B, so B is returned. Sibling nodes that both cover the position
                // are all walked, and the later sibling's match wins.
                foreach (var descendantNode in node.ChildNodes
                    .Where(n => Equals(fileName, n.Location.GetLineSpan().Filename) && n.Location.Span.IntersectsWith(position)))
                {
                    // A node that is not a match leaves the recorded item unchanged. The walk
                    // still descends into it, so a match below a non-matching node is found.
                    var (isMatch, item) = selector(descendantNode);

                    if (isMatch)
                    {
                        deepestItem = item;
                    }

                    FindDeepestItem(descendantNode, ref deepestItem);
                }
            }
        }
    }
}
