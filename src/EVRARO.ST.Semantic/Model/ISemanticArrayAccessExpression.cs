/*
 * Describes an indexing expression: a non-null left-hand expression, a list of non-null index
 * expressions, and a flag telling whether it accesses a character in a string.
 */
namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface ISemanticArrayAccessExpression : ISemanticExpression
    {
        [NotNull]
        ISemanticExpression Lhs { get; }

        [NotNull, ItemNotNull]
        IReadOnlyList<ISemanticExpression> Indices { get; }

        bool IsCharInStringAccess { get; }
    }
}
