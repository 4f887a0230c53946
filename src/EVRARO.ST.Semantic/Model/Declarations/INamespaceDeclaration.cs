/*
 * Namespace declaration that owns a local scope, its imports and its declarations. It carries an
 * internal flag and uses IsAbove and IsBelow to compare its place with another namespace.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface INamespaceDeclaration : IDeclaration
    {
        [NotNull]
        IScope LocalScope { get; } 

        [NotNull, ItemNotNull]
        IReadOnlyList<IUsingDirective> Imports { get; }

        bool IsInternal { get; }

        [NotNull, ItemNotNull]
        IReadOnlyCollection<IDeclaration> Declarations { get; }

        bool IsAbove([NotNull] INamespaceDeclaration otherNamespace);

        bool IsBelow([NotNull] INamespaceDeclaration otherNamespace);
    }
}
