using System.Diagnostics.CodeAnalysis;
using EVRARO.ST.Semantic.AST;
using EVRARO.ST.Semantic.Declarations;
using EVRARO.ST.Semantic.Model.Declarations;
using JetBrains.Annotations;
using ST = EVRARO.ST.Semantic.AST;

namespace EVRARO.ST.Semantic
{
    internal interface IEditableScope : IScope
    {
        void Add([NotNull] IDeclaration declaration);
    }
}
