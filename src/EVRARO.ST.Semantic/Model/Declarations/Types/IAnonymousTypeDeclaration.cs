using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// A type declared inline, without a name of its own (e.g. ARRAY [..] OF .., REF_TO .., STRING[n]).
    /// </summary>
    [PublicAPI]
    public interface IAnonymousTypeDeclaration : ITypeDeclaration
    {
    }
}
