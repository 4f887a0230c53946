/*
 * Describes a class as a structured type declaration that may extend one parent class
 * (ExtendedType can be null). It also carries a class modifier, its own list of methods and its
 * using-directive imports. Two queries return method sequences with no null items: one for all
 * methods, and one for methods from extended types.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model.Declarations.Types;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface IClassDeclaration : IStructuredTypeDeclaration
    {
        /// <summary>
        /// Описание родительского типа
        /// </summary>
        [CanBeNull]
        IClassDeclaration ExtendedType { get; }

        ClassModifier ClassModifier { get; }

        [NotNull, ItemNotNull]
        IReadOnlyList<IMethodDeclaration> Methods { get; }

        [NotNull, ItemNotNull]
        IReadOnlyList<IUsingDirective> Imports { get; }

        [NotNull, ItemNotNull]
        IEnumerable<IMethodDeclaration> GetAllMethods();

        [NotNull, ItemNotNull]
        IEnumerable<IMethodDeclaration> GetMethodsFromExtendedTypes();
    }
}
