/*
 * Queries over the analysed code: the usages of a declaration, the symbol or scope at a source
 * location (either may be null), and all declarations. The include predicate is optional; it
 * defaults to null and may be left out.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model.Declarations;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Symbols;
using AX.Text;

namespace EVRARO.ST.Semantic.Services
{
    [PublicAPI]
    public interface ILanguageService
    {
        [NotNull, ItemNotNull]
        IEnumerable<ISymbol> FindDeclarationUsages  ([NotNull] IDeclaration declaration);
        [CanBeNull]
        ISymbol              LookupSymbol           ([NotNull] Location location);
        [CanBeNull]
        IScope               LookupScope            ([NotNull] Location location);
        [NotNull, ItemNotNull]
        IEnumerable<IDeclaration> GetDeclarations([CanBeNull] Func<IDeclaration, bool> include=null);
    }
}
