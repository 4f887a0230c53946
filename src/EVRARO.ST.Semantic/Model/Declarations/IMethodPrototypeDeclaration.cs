/*
 * Method signature declared in an interface and linked back to its non-null containing interface.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public interface IMethodPrototypeDeclaration : IPouDeclaration
    {
        [NotNull]
        IInterfaceDeclaration ContainingInterface { get; }
    }
}
