/*
 * A tree node that pairs one member, accessed by identifier, with the initializer that sets it;
 * neither of them is null.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Model.Init
{
    [PublicAPI]
    public interface ISemanticMemberInitializer : ISemanticNode
    {
        [NotNull]
        ISemanticIdentifierAccess Member { get; }
        [NotNull]
        ISemanticInitializer Initializer { get; }
    }
}
