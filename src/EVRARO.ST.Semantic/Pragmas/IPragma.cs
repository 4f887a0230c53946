using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Pragmas
{
    [PublicAPI]
    public interface IPragma : ISemanticNode
    {
        [NotNull]
        string Content { get; }
    }
}
