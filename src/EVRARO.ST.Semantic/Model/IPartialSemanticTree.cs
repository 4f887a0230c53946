/*
 * Semantic node for part of a tree, tagged with its non-null source name.
 */
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [PublicAPI]
    public interface IPartialSemanticTree : ISemanticNode
    {
        [NotNull]
        string SourceName { get; }
    }
}
