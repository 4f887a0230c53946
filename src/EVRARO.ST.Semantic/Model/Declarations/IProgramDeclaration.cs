/*
 * Declares an empty public interface that adds nothing to IPouDeclaration's members.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public interface IProgramDeclaration : IPouDeclaration
    {
    }
}
