/*
 * Enumerates name lookup strategies, local or parent, each with an ascending variant.
 */
namespace EVRARO.ST.Semantic
{
    public enum LookupStrategy
    {
        Local,
        LocalAscending,
        Parent,
        ParentAscending,
    }
}
