/*
 * Describes one array dimension as a tree node that can be compared by value. It holds bound
 * expressions that may be null and their decimal values, the element count, and flags telling
 * whether the bounds are constant integers and whether the dimension is a star.
 */
using System;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IDimension : ISemanticNode, IEquatable<IDimension>
    {
        [CanBeNull]
        ISemanticExpression LowerBound              { get; }
        decimal             LowerBoundValue         { get; }
        [CanBeNull]
        ISemanticExpression UpperBound              { get; }
        decimal             UpperBoundValue         { get; }
        decimal             CountOfElements         { get; }
        bool                AreBoundsConstantInteger{ get; }
        bool                IsStarDimension         { get; }
    }
}
