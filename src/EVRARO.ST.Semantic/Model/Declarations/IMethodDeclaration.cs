/*
 * Method of a class, with its modifiers and a non-null containing class. It adds checks relating
 * it to an interface prototype, an abstract method or an overridden method.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public interface IMethodDeclaration : IPouDeclaration
    {
        MethodModifiers MethodModifiers { get; }

        [NotNull]
        IClassDeclaration ContainingClass { get; }

        bool IsImplementationOf([NotNull] IMethodPrototypeDeclaration prototype);

        bool IsImplementationOf([NotNull] IMethodDeclaration abstractMethod);

        bool IsOverrideOf([NotNull] IMethodDeclaration method);
    }
}
