namespace EVRARO.ST.Semantic.Model.Declarations
{
    using EVRARO.ST.Semantic.Model.Declarations.Types;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface IFunctionBlockDeclaration : IPouDeclaration
    {
        [NotNull]
        IStructuredTypeDeclaration FunctionBlockType { get; }
    }
}
