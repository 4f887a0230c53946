/*
 * Describes a task type: the using directives it imports, its declared variables (neither list
 * holds nulls), and a lookup of one variable by name whose result may be null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model.Declarations.Types;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [PublicAPI]
    public interface ITaskDeclaration : ITypeDeclaration
    {
        [NotNull, ItemNotNull]
        IReadOnlyList<IUsingDirective>  Imports     { get; }
        [NotNull, ItemNotNull]
        IReadOnlyList<IVariableDeclaration> Variables   { get; }
        [CanBeNull]
        IVariableDeclaration GetVariable([NotNull] string name);
    }
}
