using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
    /// <summary>
    /// Initial value of a declaration: an expression, an array or a structure initializer.
    /// </summary>
    [PublicAPI]
    public interface ISemanticInitializer : ISemanticNode
    {
    }
}
