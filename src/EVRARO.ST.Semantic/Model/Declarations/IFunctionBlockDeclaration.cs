/*
 * Function block declaration that is both a POU and a callable type. It re-declares LocalScope and
 * AccessModifier with new, so that access through both inherited interfaces resolves to one
 * member.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using EVRARO.ST.Semantic.Model.Declarations.Types;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface IFunctionBlockDeclaration : IPouDeclaration, ICallableTypeDeclaration
    {
        [NotNull]
        new IScope LocalScope { get; }

        new AccessModifier AccessModifier { get; }

        [NotNull]
        IStructuredTypeDeclaration FunctionBlockType { get; }
    }
}
