/*
 * Scope that can also be extended by adding a non-null declaration.
 */
using System.Diagnostics.CodeAnalysis;
using EVRARO.ST.Semantic.Model.Declarations;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic
{
    internal interface IEditableScope : IScope
    {
        void Add([NotNull] IDeclaration declaration);
    }
}
