/*
 * Declares an empty public interface that adds no members to IPouDeclaration.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public interface IFunctionDeclaration : IPouDeclaration
    {
    }
}
