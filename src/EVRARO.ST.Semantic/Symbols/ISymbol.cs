/*
 * A named symbol as a tree node that is compared by value, bound to a declaration that is never
 * null, with a flag telling whether it is defined. CannotApplyEqualityOperator tells analyzers to
 * flag ==, so compare symbols with Equals.
 */
using System;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Symbols
{
    [PublicAPI]
    [CannotApplyEqualityOperator]
    public interface ISymbol : ISemanticNode, IEquatable<ISymbol>
    {
        [NotNull]
        string      Name        { get; }
        [NotNull]
        IDeclaration Declaration { get; }
        
        bool        IsDefined   { get; }
    }
}
