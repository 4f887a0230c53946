/*
 * Declares a semantic check that registers itself on a configurable semantic node visitor.
 */
namespace EVRARO.ST.Semantic.Checks
{
    using EVRARO.ST.Semantic.Tree;

    internal interface ISemanticChecker
    {
        void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv);
    }
}
