/*
 * Interface type declaration that lists its own method prototypes, the interfaces it extends and
 * its imports.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model.Declarations.Types;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface IInterfaceDeclaration : ITypeDeclaration
    {
        [NotNull, ItemNotNull]
        IReadOnlyList<IMethodPrototypeDeclaration> Methods { get; }

        [NotNull, ItemNotNull]
        IEnumerable<IInterfaceDeclaration> ExtendedInterfaces { get; }

        [NotNull, ItemNotNull]
        IReadOnlyList<IUsingDirective> Imports { get; }

        /// <summary>
        /// A method rather than a property, returning a non-null sequence of non-null prototypes,
        /// in contrast to the indexed Methods list.
        /// </summary>
        [NotNull, ItemNotNull]
        IEnumerable<IMethodPrototypeDeclaration> GetAllMethodPrototypes();
    }
}
