/*
 * Gives a semantic node's source text, read from its location and passed through
 * StCharAndStringUtils.SafeEscape before it is returned.
 */
using AX.Text;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class SemanticNodeExtensions
    {
        public static string GetText([NotNull] this ISemanticNode node)
        {
            return StCharAndStringUtils.SafeEscape(node.Location.GetText());
        }
    }
}
