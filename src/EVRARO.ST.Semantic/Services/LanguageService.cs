/*
 * Answers editor-style queries over one semantic tree: usages of a declaration, the symbol or
 * scope at a position, and the list of declarations. Each query delegates to FindUsages or Lookup,
 * starting from the root node given at construction. A null declaration or location throws
 * ArgumentNullException before any search runs.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Services
{
    internal class LanguageService : ILanguageService
    {
        [NotNull]
        private ISemanticNode RootNode { get; }

        [NotNull]
        private IScope GlobalScope { get; }

        public LanguageService([NotNull] ISemanticNode rootNode, [NotNull] IScope globalScope)
        {
            RootNode = rootNode;
            GlobalScope = globalScope;
        }

        public IEnumerable<ISymbol> FindDeclarationUsages(IDeclaration declaration)
        {
            if (declaration == null) throw new ArgumentNullException(nameof(declaration));

            return FindUsages.OfDeclaration(RootNode, declaration);
        }

        public ISymbol LookupSymbol(Location location)
        {
            if (location == null) throw new ArgumentNullException(nameof(location));

            return Lookup.Symbol(RootNode, location);
        }

        public IScope LookupScope(Location location)
        {
            if (location == null) throw new ArgumentNullException(nameof(location));

            // When no scope declaration covers the position, the global scope given at
            // construction is returned instead of null.
            return Lookup.Scope(RootNode, location) ?? GlobalScope;
        }

        public IEnumerable<IDeclaration> GetDeclarations(
            Func<IDeclaration, bool> include = null)
        {
            // A null filter keeps every declaration that Lookup does not already exclude.
            return Lookup.Declarations(RootNode, include);
        }
    }
}
