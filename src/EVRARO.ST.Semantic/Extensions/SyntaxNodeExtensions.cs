/*
 * Filters and tests syntax nodes for parse errors, treating a null node the same as one whose
 * HasError flag is set. NonErroneousNodes filters lazily, while IsNullOrHasErrorDescendent walks
 * the whole subtree.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class SyntaxNodeExtensions
    {
        [NotNull]
        [ItemNotNull]
        public static IEnumerable<T> NonErroneousNodes<T>(
            [NotNull, ItemCanBeNull] this IEnumerable<T> syntaxNodes,
            NonErroneousNodesOptions options = NonErroneousNodesOptions.Direct)
            where T : ISyntaxNode
        {
            // IncludeChildren also drops nodes that have a null or erroneous direct child;
            // grandchildren are not checked.
            if (options == NonErroneousNodesOptions.IncludeChildren)
            {
                return syntaxNodes
                    .NonErroneousNodes(NonErroneousNodesOptions.Direct)
                    .Where(n => !n.ChildNodes.Any(IsNullOrHasError));
            }

            return syntaxNodes.Where(n => !IsNullOrHasError(n));
        }

        [ContractAnnotation("null => true")]
        public static bool IsNullOrHasError(
            [CanBeNull] this ISyntaxNode syntaxNode)
        {
            return syntaxNode == null || syntaxNode.HasError;
        }

        [ContractAnnotation("null => true")]
        public static bool IsNullOrHasErrorDescendent([CanBeNull] this ISyntaxNode syntaxNode)
        {
            if (syntaxNode.IsNullOrHasError())
                return true;

            foreach (var child in syntaxNode.ChildNodes)
            {
                // The walk is depth-first and stops at the first bad node. A null child counts as
                // bad because the extension accepts null.
                if (child.IsNullOrHasErrorDescendent())
                    return true;
            }

            return false;
        }
    }
}
