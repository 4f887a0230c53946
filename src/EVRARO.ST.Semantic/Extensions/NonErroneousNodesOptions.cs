/*
 * Choice between looking at a node directly or including its children as well.
 */
namespace EVRARO.ST.Semantic.Extensions
{
    internal enum NonErroneousNodesOptions
    {
        Direct,
        IncludeChildren
    }
}
