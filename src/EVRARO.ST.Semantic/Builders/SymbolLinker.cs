/*
 * Resolves the unbound symbols of a semantic tree to declarations in three separate walks:
 * declarations, initializers and code. Each walk starts at the root in the global scope with its
 * own visitor. Each visitor carries an immutable ScopeData down the tree and rebuilds it at
 * namespaces, POUs, classes and types, so every lookup starts in the right scope, sees the right
 * imports and knows whether it follows a qualifier. Binding ends in BindSymbol, which keeps a
 * defined symbol's declaration and otherwise looks the name up along the scope chain, then in
 * imports, and stores the result in editable symbols. Call targets take an extra path that
 * collects candidate POUs and narrows overloads by argument count, default parameters, conversion
 * count and scope nesting. The declarations walk also collects array bounds and string capacities
 * whose type is not yet defined, and links them with the code visitor once the walk is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    /// <summary>
    /// Takes produced tree, collect all symbols unlinked with declarations and tries to apply them 
    /// </summary>
    internal class SymbolLinker
    {
        /// <summary>
        /// Links symbol of <see cref="IProgramDeclaration"/> and <see cref="IFunctionDeclaration"/>
        /// </summary>
        /// <param name="semanticTree"><see cref="SemanticTree"/> which should be linked</param>
        public void LinkDeclarations([NotNull] ISemanticTree semanticTree)
        {
            var root = semanticTree.GetRoot();

            var declarationsLinker = new DeclarationsLinker();
            // The walk starts with no imports; namespaces and POUs add their own imports to the
            // context as the visitor descends into them.
            root.Accept<ScopeData>(declarationsLinker, new ScopeData(semanticTree.GlobalScope));

            // Bound and capacity expressions are linked only after every declaration has been
            // visited, so names they use can resolve to declarations that appear later in the
            // tree.
            if (declarationsLinker.ExpressionToLink.Count > 0)
            {
                var expressionLinker = new CodeLinker();
                foreach (var (expression, scope) in declarationsLinker.ExpressionToLink)
                {
                    // Each collected expression gets a fresh context holding only the access scope
                    // recorded when it was found: no imports, no qualifier, no call strategy.
                    expression.Accept(expressionLinker, new ScopeData(scope));
                }
            }
        }

        /// <summary>
        /// Binds identifiers inside the initializers of variables, fields, enums and task
        /// configurations; InitializerLinker picks the scope for each initializer from the type of
        /// the storage it initializes.
        /// </summary>
        public void LinkInitializers([NotNull] ISemanticTree semanticTree)
        {
            var root = semanticTree.GetRoot();

            var linker = new InitializerLinker();
            root.Accept<ScopeData>(linker, new ScopeData(semanticTree.GlobalScope));
        }

        /// <summary>
        /// Binds symbols in the instruction bodies of programs, functions, function blocks and
        /// class methods; the visitor does not descend into configurations.
        /// </summary>
        public void LinkCode([NotNull] ISemanticTree semanticTree)
        {
            var root = semanticTree.GetRoot();

            var linker = new CodeLinker();
            root.Accept<ScopeData>(linker, new ScopeData(semanticTree.GlobalScope));
        }

        /// <summary>
        /// Identifier accesses are bound directly as storage, which bypasses the visitor's own
        /// identifier handling and so ignores any call strategy or name-of flag in scopeData; every
        /// other expression goes to the visitor, so its children get the visitor's full handling.
        /// </summary>
        private static void BindExpression(
            [NotNull] ISemanticNodeVisitor<ScopeData> visitor,
            [NotNull] ISemanticExpression expression,
            in ScopeData scopeData)
        {
            switch (expression)
            {
                case ISemanticIdentifierAccess identifierAccess:
                    BindStorageSymbol(identifierAccess, scopeData);
                    break;
                default:
                    expression.Accept(visitor, scopeData);
                    break;
            }
        }

        private static void BindStorageSymbol(
            [NotNull] ISemanticIdentifierAccess identifierAccess,
            in ScopeData scopeData)
        {
            
            // After a qualifier, such as the left side of a member access or a namespace or enum
            // prefix, the name is searched only in that scope; without one the search climbs
            // through the parent scopes.
            var strategy = scopeData.IsQualifiedAccess ? LookupStrategy.Local : LookupStrategy.LocalAscending;

            BindSymbol<IStorageDeclaration>(
                identifierAccess.AccessedSymbol,
                in scopeData, strategy);
        }

        /// <summary>
        /// An already defined declaration is returned untouched, so visiting the same call twice
        /// does not run overload resolution again; only undefined symbols go on to
        /// RebindCallableSymbol.
        /// </summary>
        [NotNull]
        private static IDeclaration BindCallableSymbol(
            [NotNull] ISymbol symbol, 
            in ScopeData scopeData, 
            [NotNull] ISemanticParameterList parameterList, 
            LookupStrategy lookupStrategy = LookupStrategy.LocalAscending)
        {
            if (!symbol.IsDefined)
            {
                return RebindCallableSymbol(symbol, scopeData, parameterList, lookupStrategy);
            }

            return symbol.Declaration;
        }

        /// <summary>
        /// Resolves a call target among the POU declarations visible through lookupStrategy, drops
        /// function blocks, then picks among the rest by the call's arguments. The chosen
        /// declaration is stored in the symbol and returned. A symbol that cannot be edited is left
        /// as it is, and UndefinedDeclaration is returned.
        /// </summary>
        [NotNull]
        private static IDeclaration RebindCallableSymbol(
            [NotNull] ISymbol symbol, 
            in ScopeData scopeData, 
            [NotNull] ISemanticParameterList parameterList, 
            LookupStrategy lookupStrategy = LookupStrategy.LocalAscending)
        {
            if (!(symbol is IEditableSymbol editableSymbol))
            {
                return UndefinedDeclaration.Instance;
            }

            // WithOverloads keeps every POU with this name rather than only the first match, so
            // several overloads reach the filtering below; RebindSymbol also stores this interim
            // result in the symbol, and the switch reads it from there.
            editableSymbol.Declaration = RebindSymbol<IPouDeclaration>(symbol, in scopeData, lookupStrategy, OverloadStrategy.WithOverloads);

            IPouDeclaration[] possibleMatches;
            switch (editableSymbol.Declaration)
            {
                // Several candidates: only POU declarations that are not function blocks stay, so
                // an ambiguous set made only of function blocks ends up empty and the symbol
                // becomes undefined.
                case AmbiguousDeclaration multiDeclaration:
                    possibleMatches = multiDeclaration
                        .Declarations
                        .OfType<IPouDeclaration>()
                        .Where((d) => d.Kind != DeclarationKind.FunctionBlock)
                        .ToArray();
                    break;
                case IPouDeclaration pouDeclaration when pouDeclaration.Kind != DeclarationKind.FunctionBlock:
                    possibleMatches = new[] { pouDeclaration };
                    break;
                // Any other result, including a single function block or an undefined lookup,
                // leaves no candidates.
                default:
                    possibleMatches = Array.Empty<IPouDeclaration>();
                    break;
            }

            if (possibleMatches.Length != 0)
            {
                editableSymbol.Declaration = FilterPossibleMatchesByParameters(scopeData.AccessScope, parameterList, possibleMatches);
            }
            else
            {
                editableSymbol.Declaration = UndefinedDeclaration.Instance;
            }

            return editableSymbol.Declaration;
        }

        /// <summary>
        /// Narrows candidate POUs by how the call's arguments fit them. For example, suppose F(a,b)
        /// and F(a,b,c) are both called with two arguments and the matcher reports Defaults 0 for
        /// the first and 1 for the second; FilterOverall keeps only F(a,b), and it is returned by
        /// itself. Survivors that cannot be told apart come back as an ambiguous declaration.
        /// </summary>
        [NotNull]
        private static IDeclaration FilterPossibleMatchesByParameters(
            [NotNull] IScope accessScope,
            [NotNull] ISemanticParameterList parameterList,
            [NotNull][ItemNotNull] IReadOnlyCollection<IPouDeclaration> possibleMatches)
        {
            // The comparison x <= y allows a call to pass fewer arguments than the POU declares
            // but never more; for example, 3 arguments rule out a POU with 2 parameters before any
            // type matching is done.
            var filtered = 
                FilterOverall(possibleMatches, parameterList, (x, y) => x <= y, accessScope);

            if (filtered.Count == 1) 
            {
                return filtered.First();
            }

            // Several survivors that remain equal after every tie-break are reported together as
            // one ambiguous declaration.
            if (filtered.Count > 1)
            {
                return AmbiguousDeclaration
                    .GenerateAmbiguousDeclaration(filtered);
            }

            // Nothing matched fully and there was only one candidate, so that candidate goes
            // straight to GenerateAmbiguousDeclaration and the search for the longest matching
            // argument run is skipped.
            if (possibleMatches.Count == 1)
            {
                return AmbiguousDeclaration
                    .GenerateAmbiguousDeclaration(possibleMatches);
            }

            // Nothing matched fully among several candidates: falls back to the candidates that
            // fit the longest leading run of arguments.
            filtered = FilterByMaxAmountOfMatchingArgs(possibleMatches, parameterList, accessScope);
            return AmbiguousDeclaration.GenerateAmbiguousDeclaration(filtered);

        }

        /// <summary>
        /// Applies the tie-breaks in a fixed order: argument count and matching, then fewest
        /// default parameters used, then shadowing along extended types when the scope is a type,
        /// then the smallest conversion count, and finally shadowing along parent scopes. Returns
        /// an empty array if no candidate matches.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private static IReadOnlyCollection<IPouDeclaration> FilterOverall(
            [NotNull][ItemNotNull] IReadOnlyCollection<IPouDeclaration> possibleMatches,
            [NotNull] ISemanticParameterList parameterList,
            [NotNull] Func<int, int, bool> cmpFunc,
            [NotNull] IScope primaryScope)
        {
            var filtered = FilterOverloadedFuncDecls(possibleMatches, parameterList, cmpFunc, out var minDefaultParamsCnt);
            if (filtered.Count == 0)
            {
                return Array.Empty<IPouDeclaration>();
            }

            if (filtered.Count > 1)
            {
                // Keeps only the candidates that need the fewest defaults; for example, Defaults
                // values 0, 1 and 0 give minDefaultParamsCnt 0, so the middle candidate is
                // dropped.
                filtered.RemoveAll((tuple) => !(tuple.Defaults == minDefaultParamsCnt));

                if (filtered.Count > 1)
                {
                    // When the call is resolved inside a type, a candidate declared in that type
                    // hides candidates from the type it extends. The walk goes from each type to
                    // the local scope of its first extended type access, and stops when a scope is
                    // not a type or extends nothing.
                    if (primaryScope is ITypeDeclaration)
                    {
                        filtered = FilterShadowedFuncDecls(filtered, primaryScope, s => (s as ITypeDeclaration)?.ExtendedTypeAccesses.FirstOrDefault()?.Type.LocalScope);
                    }

                    if (filtered.Count > 1)
                    {
                        // Matching holds the conversion count reported by the argument matcher. If
                        // the counts differ, only the candidates with the smallest count stay:
                        // counts 0, 2 and 0 keep both zeros, while counts 1 and 1 are left alone
                        // for the next step.
                        uint min = filtered.Min((tuple) => tuple.Matching);
                        uint max = filtered.Max((tuple) => tuple.Matching);
                        if (min < max)
                        {
                            filtered = filtered.FindAll((tuple) => tuple.Matching == min);
                        }
                    }
                }
            }
            
            // The last pass climbs parent scopes and keeps only the candidates from the innermost
            // scope that declares any of them; with zero or one candidate it changes nothing.
            return FilterShadowedFuncDecls(filtered, primaryScope, (s) => s.Parent).Select((x) => x.Declaration).ToArray();
        }

        /// <summary>
        /// Walks from startScope using ascendStrategy. At the first scope that declares at least
        /// one candidate, every candidate declared in some other scope is removed. The list is
        /// changed in place and returned; if no scope on the walk declares a candidate, the list
        /// comes back unchanged. Scopes are compared with Equals on ContainingScope.
        /// </summary>
        [NotNull]
        private static List<(IPouDeclaration Declaration, uint Matching, uint Defaults)> FilterShadowedFuncDecls(
            [NotNull] List<(IPouDeclaration Declaration, uint Matching, uint Defaults)> possibleMatches, 
            [NotNull] IScope startScope, 
            Func<IScope, IScope> ascendStrategy)
        {
            if (possibleMatches.Count <= 1)
            {
                return possibleMatches;
            }
            
            IScope currentScope = startScope;
            while (currentScope != null)
            {
                if (possibleMatches.Any((x) => x.Declaration.ContainingScope.Equals(currentScope)))
                {
                    possibleMatches.RemoveAll((tuple) => !tuple.Declaration.ContainingScope.Equals(currentScope));

                    return possibleMatches;
                }
                currentScope = ascendStrategy.Invoke(currentScope);
            }

            return possibleMatches;
        }
        
        /// <summary>
        /// Builds the candidates whose parameter count passes cmp against the argument count and
        /// whose arguments the matcher accepts, recording for each the matcher's conversion and
        /// defaults counts. Formal and informal parameter lists use different matchers.
        /// minDefaultParamsCnt ends as the smallest defaults count recorded, or as uint.MaxValue
        /// when nothing matched.
        /// </summary>
        [NotNull]
        private static List<(IPouDeclaration Declaration, uint Matching, uint Defaults)> FilterOverloadedFuncDecls(
            [NotNull][ItemNotNull]IReadOnlyCollection<IPouDeclaration> declarations,
            [NotNull] ISemanticParameterList parameters,
            [NotNull] Func<int, int, bool> cmp,
            out uint minDefaultParamsCnt)
        {
            var possibleMatches = new List<(IPouDeclaration Declaration, uint Matching, uint Defaults)>(declarations.Count);
            minDefaultParamsCnt = uint.MaxValue;

            foreach (var decl in declarations)
            {
                ICallableTypeDeclaration callableTypeDeclaration = decl.Type;

                // parameters.Count() enumerates the argument list; a declaration rejected here
                // never reaches the argument matcher.
                if (!cmp(parameters.Count(), callableTypeDeclaration.Parameters.Count))
                {
                    continue;
                }
                
                if (!parameters.IsFormal)
                {
                    if (CallArgumentMatcher.MatchInformalCall(parameters, callableTypeDeclaration, out var informalConversions, out var informalDefaults))
                    {
                        if (minDefaultParamsCnt > informalDefaults)
                        {
                            minDefaultParamsCnt = informalDefaults;
                        }
                        possibleMatches.Add((decl, informalConversions, informalDefaults));
                    }
                    continue;
                }
                
                if (CallArgumentMatcher.MatchFormalCall(parameters, callableTypeDeclaration, out var formalConversions, out var formalDefaults))
                {
                    if (minDefaultParamsCnt > formalDefaults) {
                        minDefaultParamsCnt = formalDefaults;
                    }
                    possibleMatches.Add((decl, formalConversions, formalDefaults));
                }
            }

            return possibleMatches;
        }

        /// <summary>
        /// Runs FilterOverall on growing leading sets of arguments and returns the last non-empty
        /// result, so the candidates that fit the most arguments win. For example, with arguments
        /// (a, b, c), if (a) fits F1 and F2 and (a, b) fits only F2, the loop stops and returns F2.
        /// For an informal list whose first argument fits nothing, the candidates passed in are
        /// returned unchanged.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private static IReadOnlyCollection<IPouDeclaration> FilterByMaxAmountOfMatchingArgs(
            [NotNull] [ItemNotNull] IReadOnlyCollection<IPouDeclaration> possibleMatches,
            [NotNull] ISemanticParameterList parameterList,
            [NotNull] IScope primaryScope)
        {
            using var assignmentsEnumerator = parameterList.GetEnumerator();
            var lastPossibleMatches = possibleMatches;
            var currentParameters = new List<ISemanticParameterAssignment>();
            while (assignmentsEnumerator.MoveNext()) 
            {
                var current = assignmentsEnumerator.Current!;
                currentParameters.Add(current);
                // Each step builds a new parameter list from the arguments kept so far, with the
                // same location and the same formal flag as the call.
                var tmpParameterList = new SemanticParameterList(currentParameters, parameterList.Location, parameterList.IsFormal);
                
                // Every step filters the full set of candidates passed in, not the survivors of
                // the previous step.
                var filtered = FilterOverall(possibleMatches, tmpParameterList, (x, y) => x <= y, primaryScope);

                if (filtered.Count == 0)
                {
                    // An informal argument that fits nothing ends the search, because later
                    // arguments keep their positions; a formal argument that fits nothing is
                    // dropped, and the next argument is tried in its place.
                    if (!parameterList.IsFormal)
                    {
                        break;
                    }
                    currentParameters.Remove(current);
                    continue;
                }

                if (filtered.Count > 1)
                {
                    lastPossibleMatches = filtered;
                }
                else
                {
                    lastPossibleMatches = filtered;
                    break;
                }
            }

            return lastPossibleMatches;
        }
        
        /// <summary>
        /// Binds the type prefix of a qualified enum value, trying named value types first and enum
        /// types second; the second call looks the type up again only if the first left it
        /// undefined. The value is then resolved only within the resolved type's own scope as a
        /// qualified access, so the search does not climb any further.
        /// </summary>
        private static void BindQualifiedEnumAccess([NotNull] ISemanticNodeVisitor<ScopeData> visitor, [NotNull] ISemanticQualifiedEnumAccess qualifiedEnumAccess, in ScopeData scopeData)
        {
            BindTypeSymbol<INamedValueTypeDeclaration>(qualifiedEnumAccess.EnumType, scopeData);
            BindTypeSymbol<IEnumTypeDeclaration>(qualifiedEnumAccess.EnumType, scopeData);

            // If the type prefix stays unresolved, the value is left unbound.
            if (qualifiedEnumAccess.EnumType.TypeSymbol.IsDefined)
            {
                var enumScope = qualifiedEnumAccess.EnumType.Type.LocalScope;
                var enumScopeData = scopeData.WithoutImports(enumScope, enumScope, true);
                qualifiedEnumAccess.Value.Accept(visitor, enumScopeData);
            }
        }
        
        /// <summary>
        /// Both operands are bound first so their symbols are resolved when Infer runs; the cast
        /// requires the expression to be a concrete SemanticBinaryExpression.
        /// </summary>
        private static void BindBinaryExpression([NotNull] ISemanticNodeVisitor<ScopeData> visitor, [NotNull] ISemanticBinaryExpression binExpr, in ScopeData scopeData)
        {
            BindExpression(visitor, binExpr.Left, in scopeData);
            BindExpression(visitor, binExpr.Right, in scopeData);

            BinaryExpressionTypeInference.Infer((SemanticBinaryExpression)binExpr);
        }

        /// <summary>
        /// A defined symbol keeps its declaration and no lookup is done; an undefined one is looked
        /// up among declarations of type T.
        /// </summary>
        [NotNull]
        private static IDeclaration BindSymbol<T>(
            [NotNull] ISymbol symbol, 
            in ScopeData scopeData, 
            LookupStrategy lookupStrategy = LookupStrategy.LocalAscending,
            OverloadStrategy overloadStrategy = OverloadStrategy.None)
            where T : class, IDeclaration
        {
            if (!symbol.IsDefined)
            {
                return RebindSymbol<T>(symbol, scopeData, lookupStrategy, overloadStrategy);
            }

            return symbol.Declaration;
        }

        /// <summary>
        /// Looks the name up among declarations of type T starting at the access scope. Only if
        /// that finds nothing does it search each imported scope that the first lookup did not
        /// already cover. Results are deduplicated: none gives an undefined declaration, one gives
        /// that declaration, and more give an ambiguous one. An editable symbol stores the result,
        /// and the result is returned.
        /// </summary>
        [NotNull]
        private static IDeclaration RebindSymbol<T>(
            [NotNull] ISymbol symbol, 
            in ScopeData scopeData, 
            LookupStrategy lookupStrategy = LookupStrategy.LocalAscending,
            OverloadStrategy overloadStrategy = OverloadStrategy.None)
            where T : class, IDeclaration
        {
            if (!(symbol is IEditableSymbol editableSymbol))
            {
                return UndefinedDeclaration.Instance;
            }

            var possibleMatches = scopeData.AccessScope.LookupDeclarations<T>(editableSymbol.Name, lookupStrategy);
            if (overloadStrategy == OverloadStrategy.None)
            {
                // Without overloads, only the first match the lookup yields is kept, so at most
                // one declaration comes from the scope chain.
                possibleMatches = possibleMatches.Take(1);
            }

            var uniqueElements = new HashSet<T>();
            foreach (var declaration in possibleMatches)
            {
                uniqueElements.Add(declaration);
            }

            // Imports are searched only when the scope-chain lookup finds nothing, so a
            // declaration reachable through the chain takes precedence over any imported one.
            if (uniqueElements.Count == 0)
            {
                var lookedAt = new List<IScope>();
                AddScopes(lookedAt, scopeData.AccessScope, lookupStrategy);
                var span = scopeData.ImportedScopes.Span;
                for (int i = 0; i < span.Length; i++)
                {
                    var importedScope = span[i];
                    // Scopes already covered by the chain lookup, and imports listed more than
                    // once, are searched only once; each import is searched locally, without
                    // climbing to its parents.
                    if (lookedAt.Contains(importedScope))
                    {
                        continue;
                    }

                    foreach (var decl in importedScope.LookupDeclarations<T>(editableSymbol.Name, LookupStrategy.Local))
                    {
                        uniqueElements.Add(decl);
                    }

                    lookedAt.Add(importedScope);
                }
            }

            // Type symbols need the type variants of the undefined and ambiguous placeholders, so
            // the result can still be read as a type.
            bool typeSymbol = typeof(ITypeDeclaration).IsAssignableFrom(typeof(T));

            // For example, two imports that each declare the name give a count of 2, and the
            // symbol gets an ambiguous declaration built from both.
            editableSymbol.Declaration = uniqueElements.Count switch
            {
                0 => typeSymbol ? UndefinedTypeDeclaration.Instance : (IDeclaration)UndefinedDeclaration.Instance,
                1 => uniqueElements.First(),
                _ => typeSymbol ? (IDeclaration)AmbiguousTypeDeclaration.GenerateAmbiguousTypeDeclaration(uniqueElements.OfType<ITypeDeclaration>().ToArray()) : AmbiguousDeclaration.GenerateAmbiguousDeclaration(uniqueElements),
            };
            return editableSymbol.Declaration;
        }

        /// <summary>
        /// Records the scopes that a lookup with the given strategy searches, so RebindSymbol can
        /// skip imports it has already covered. Local adds only start; LocalAscending adds start
        /// and all its ancestors; Parent adds only start's parent; ParentAscending adds the
        /// ancestors but not start. Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private static void AddScopes(
            [NotNull][ItemNotNull] ICollection<IScope> scopes, 
            [NotNull] IScope start, 
            LookupStrategy lookupStrategy)
        {
            var current = start;
            switch (lookupStrategy)
            {
                case LookupStrategy.Local:
                    scopes.Add(current);
                    return;
                case LookupStrategy.LocalAscending:
                    while (current != null)
                    {
                        scopes.Add(current);
                        current = current.Parent;
                    }

                    return;
                case LookupStrategy.Parent:
                    scopes.Add(current.Parent);
                    return;
                case LookupStrategy.ParentAscending:
                    current = current.Parent;
                    while (current != null)
                    {
                        scopes.Add(current);
                        current = current.Parent;
                    }
                    
                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(lookupStrategy), lookupStrategy, null);
            }
        }

        /// <summary>
        /// Resolves the namespace qualifiers in order. Each resolved namespace becomes the access
        /// scope, marked as qualified, so the next name is searched only there. For example, with
        /// qualifiers N1 and N2, N2 is looked up only in N1's scope and the type only in N2's. A
        /// qualifier that does not resolve leaves the context as it was. The narrowed context is a
        /// local copy, so the caller's context does not change.
        /// </summary>
        private static void BindTypeSymbol<T>([NotNull] ISemanticTypeAccess typeAccess, ScopeData scopeData)
            where T : class, ITypeDeclaration
        {
            foreach (var symbol in typeAccess.NamespaceSymbols)
            {
                if (BindSymbol<INamespaceDeclaration>(symbol, scopeData) is INamespaceDeclaration namespaceDeclaration)
                {
                    scopeData = scopeData.WithoutImports(namespaceDeclaration.LocalScope, scopeData.CodeBodyScope, true);
                }
            }

            // The type name is searched only in the last resolved namespace, or through the parent
            // scopes if no qualifier narrowed the context.
            var strategy = scopeData.IsQualifiedAccess ? LookupStrategy.Local : LookupStrategy.LocalAscending;
            ((IEditableSymbol)typeAccess.TypeSymbol).Declaration = BindSymbol<T>(typeAccess.TypeSymbol, in scopeData, strategy);
        }

        /// <summary>
        /// Controls whether RebindSymbol keeps only the first match from the scope lookup or every
        /// match; call targets use WithOverloads so that overloads can compete.
        /// </summary>
        private enum OverloadStrategy
        {
            None,
            WithOverloads
        }

        /// <summary>
        /// Immutable lookup context handed down by the visitors. Each With... method returns a
        /// changed copy, so changes made for one child never reach siblings that are visited later
        /// with the parent's value.
        /// </summary>
        private readonly struct ScopeData
        {
            /// <summary>
            /// Scope of the enclosing body; call arguments and initializer value expressions are
            /// resolved from here after the access scope has moved to a type, namespace or enum.
            /// </summary>
            [NotNull]
            public IScope CodeBodyScope { get; }
            /// <summary>
            /// Scope where the next lookup starts; it moves into a type, namespace or enum scope
            /// after a qualifier.
            /// </summary>
            [NotNull]
            public IScope AccessScope { get; }

            /// <summary>
            /// Imports which include inherited imports from caller and all local imports
            /// </summary>
            public Memory<IScope> ImportedScopes { get; }

            /// <summary>
            /// When set, lookups search only AccessScope instead of climbing through its parents.
            /// </summary>
            public bool IsQualifiedAccess { get; }

            /// <summary>
            /// Non-null only while the callee of a call is visited; an identifier visited with it
            /// is resolved as a call target before any other kind of binding is tried.
            /// </summary>
            [CanBeNull]
            public Func<ISymbol, ScopeData, IDeclaration> CallResolutionStrategy { get; }

            /// <summary>
            /// Set inside a name-of operand, where identifiers may bind to a declaration of any
            /// kind.
            /// </summary>
            public bool IsNameOfScope { get; }

            /// <summary>
            /// Access scope and code body scope coincide, with no imports, no qualifier, no call
            /// strategy and no name-of flag.
            /// </summary>
            public ScopeData(
                [NotNull] IScope accessScope)
                : this(accessScope, accessScope, Memory<IScope>.Empty)
            {
            }

            private ScopeData(
                [NotNull] IScope accessScope, 
                [NotNull] IScope codeBodyScope,
                Memory<IScope> importedScopes,
                bool isQualifiedAccess = false,
                Func<ISymbol, ScopeData, IDeclaration> callResolution = null,
                bool isNameOfScope = false)
            {
                AccessScope = accessScope;
                CodeBodyScope = codeBodyScope;
                ImportedScopes = importedScopes;
                IsQualifiedAccess = isQualifiedAccess;
                CallResolutionStrategy = callResolution;
                IsNameOfScope = isNameOfScope;
            }

            /// <summary>
            /// Passing null clears the strategy; member access does this for its left side so that
            /// only the member is treated as the call target.
            /// </summary>
            public ScopeData WithCallStrategy([CanBeNull] Func<ISymbol, ScopeData, IDeclaration> overloadResolutionStrategy)
            {
                return new ScopeData(AccessScope, CodeBodyScope, ImportedScopes, IsQualifiedAccess, overloadResolutionStrategy, IsNameOfScope);
            }

            /// <summary>
            /// Moves only the access scope and keeps the code body scope, imports and flags.
            /// </summary>
            public ScopeData WithAccessScope([NotNull] IScope newAccessScope)
            {
                if (newAccessScope == null) { throw new ArgumentNullException(nameof(newAccessScope)); }
                
                return new ScopeData(newAccessScope, CodeBodyScope, ImportedScopes, IsQualifiedAccess, CallResolutionStrategy, IsNameOfScope);
            }

            /// <summary>
            /// Sets both scopes to accessScope and keeps the inherited imports and all flags; no
            /// imports are added.
            /// </summary>
            public ScopeData WithoutImports(
                [NotNull] IScope accessScope)
            {
                if (accessScope == null) { throw new ArgumentNullException(nameof(accessScope)); }

                return new ScopeData(accessScope, accessScope, ImportedScopes, IsQualifiedAccess, CallResolutionStrategy, IsNameOfScope);
            }

            public ScopeData WithNameOfStrategy()
            {
                return new ScopeData(AccessScope, CodeBodyScope, ImportedScopes, IsQualifiedAccess, CallResolutionStrategy, true);
            }

            /// <summary>
            /// isQualifiedAccess is not inherited, so leaving it out clears the qualifier; the
            /// initializer visitors rely on this when they enter structure and array initializers.
            /// </summary>
            public ScopeData WithoutImports(
                [NotNull] IScope accessScope,
                [NotNull] IScope codeBodyScope,
                bool isQualifiedAccess = false)
            {
                return new ScopeData(accessScope, codeBodyScope, ImportedScopes, isQualifiedAccess, CallResolutionStrategy, IsNameOfScope);
            }

            /// <summary>
            /// Makes accessScope the code body scope as well, and puts the given imports in front
            /// of the inherited ones. For example, inherited [N1, N2] plus one local import U gives
            /// [U, N1, N2] with length 3. With no imports, the inherited memory is reused as it is.
            /// </summary>
            public ScopeData WithImports(
                [NotNull] IScope accessScope,
                [NotNull][ItemNotNull] IReadOnlyCollection<IUsingDirective> imports)
            {
                if (imports.Count == 0)
                {
                    return new ScopeData(accessScope, accessScope, ImportedScopes, IsQualifiedAccess, CallResolutionStrategy, IsNameOfScope);
                }

                var resultLength = (ImportedScopes.Length + imports.Count);
                var resultImportedScope = new IScope[resultLength];
                ConcatImportedScopes(resultImportedScope, ImportedScopes, imports.Select((x) => x.ImportedScope));

                return new ScopeData(accessScope, accessScope, resultImportedScope.AsMemory(0, resultLength), IsQualifiedAccess, CallResolutionStrategy, false);
            }

            /// <summary>
            /// Same as the overload above, but the code body scope and the qualifier flag are given
            /// separately. The declarations visitor uses this to move the access scope into a POU
            /// while keeping the outer code body scope.
            /// </summary>
            public ScopeData WithImports(
                [NotNull] IScope accessScope, 
                [NotNull] IScope codeBodyScope,
                [NotNull][ItemNotNull] IReadOnlyCollection<IUsingDirective> imports,
                bool isQualifiedAccess = false)
            {
                if (imports.Count == 0)
                {
                    return new ScopeData(accessScope, codeBodyScope, ImportedScopes, isQualifiedAccess, CallResolutionStrategy, IsNameOfScope);
                }

                var resultLength = (ImportedScopes.Length + imports.Count);
                var resultImportedScope = new IScope[resultLength];
                ConcatImportedScopes(resultImportedScope, ImportedScopes, imports.Select((x) => x.ImportedScope));

                return new ScopeData(accessScope, codeBodyScope, resultImportedScope.AsMemory(0, resultLength), isQualifiedAccess, CallResolutionStrategy, IsNameOfScope);
            }

            /// <summary>
            /// resultScopes must hold at least the local imports plus the inherited ones; the local
            /// imports fill the front and the inherited scopes follow them in their existing order.
            /// </summary>
            private static void ConcatImportedScopes(Span<IScope> resultScopes, Memory<IScope> inheritedScopes, [NotNull][ItemNotNull] IEnumerable<IScope> localImports)
            {
                var localImportArray = localImports.ToArray();
                int i = 0;
                for (; i < localImportArray.Length; i++)
                {
                    resultScopes[i] = localImportArray[i];
                }

                for (int j = 0; j < inheritedScopes.Length; j++, i++)
                {
                    resultScopes[i] = inheritedScopes.Span[j];
                }
            }
        }

        /// <summary>
        /// Binds the symbols that declarations need: type accesses, using directives, and the
        /// program and task references of configurations. For POUs it binds the using directives
        /// and walks the variable declarations; initializer nodes are stopped by empty overrides
        /// and left to InitializerLinker.
        /// </summary>
        private sealed class DeclarationsLinker : SemanticNodeVisitorBase<ScopeData>
        {
            /// <summary>
            /// Holds array bounds and string capacities whose type is not yet defined, each paired
            /// with the access scope it was found in; LinkDeclarations binds them after the walk.
            /// </summary>
            [NotNull]
            public ICollection<(ISemanticExpression Expression, IScope Scope)> ExpressionToLink { get; } = 
                new List<(ISemanticExpression, IScope)>();

            public override void Visit(INamespaceDeclaration namespaceDeclaration, ScopeData scopeData)
            {
                VisitDeclaration(namespaceDeclaration, scopeData);

                // Using directives are resolved in the outer context, before this namespace's own
                // imports are added, so a directive is never resolved through another import
                // declared beside it.
                foreach (var usingDirective in namespaceDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                scopeData = scopeData.WithImports(namespaceDeclaration.LocalScope, namespaceDeclaration.Imports);

                foreach (var declaration in namespaceDeclaration.Declarations)
                {
                    declaration.Accept(this, scopeData);
                }
            }

            public override void Visit(IProgramConfigurationDeclaration programConfigurationDeclaration, ScopeData scopeData)
            {
                // The program reference must name a POU; the task reference, when present, must
                // name a task configuration. Both are looked up from the current context.
                BindSymbol<IPouDeclaration>(programConfigurationDeclaration.Program, in scopeData);
                if (programConfigurationDeclaration.Task != null)
                {
                    BindSymbol<ITaskConfigurationDeclaration>(programConfigurationDeclaration.Task, in scopeData);
                }
            }

            public override void Visit(ITaskConfigurationDeclaration taskConfigurationDeclaration, ScopeData scopeData)
            {
                taskConfigurationDeclaration.Task.Accept(this, scopeData);

                // The task's initializer is bound inside the task type's own scope.
                scopeData = scopeData.WithoutImports(taskConfigurationDeclaration.Type.LocalScope);

                taskConfigurationDeclaration.Initializer?.Accept(this, scopeData);
            }

            public override void Visit(IConfigurationDeclaration configurationDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithoutImports(configurationDeclaration.LocalScope);
                base.Visit(configurationDeclaration, scopeData);
            }

            public override void Visit(IFunctionDeclaration functionDeclaration, ScopeData scopeData)
            {
                foreach (var usingDirective in functionDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                // The POU's scope becomes the access scope, while the outer code body scope and
                // the POU's imports are carried along for its variables.
                scopeData = scopeData.WithImports(functionDeclaration.LocalScope, scopeData.CodeBodyScope, functionDeclaration.Imports);

                foreach (var variableDeclaration in functionDeclaration.Variables)
                {
                    variableDeclaration.Accept(this, scopeData);
                }
            }

            public override void Visit(IFunctionBlockDeclaration functionBlockDeclaration, ScopeData scopeData)
            {
                foreach (var usingDirective in functionBlockDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                scopeData = scopeData.WithImports(functionBlockDeclaration.LocalScope, scopeData.CodeBodyScope, functionBlockDeclaration.Imports);

                foreach (var variableDeclaration in functionBlockDeclaration.Variables)
                {
                    variableDeclaration.Accept(this, scopeData);
                }

                // The function block's type is visited with the same context, so type accesses
                // inside it are bound too.
                functionBlockDeclaration.FunctionBlockType.Accept(this, scopeData);
            }

            public override void Visit(IMethodDeclaration methodDeclaration, ScopeData scopeData)
            {
                foreach (var usingDirective in methodDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                scopeData = scopeData.WithImports(methodDeclaration.LocalScope, scopeData.CodeBodyScope, methodDeclaration.Imports);

                foreach (var variableDeclaration in methodDeclaration.Variables)
                {
                    variableDeclaration.Accept(this, scopeData);
                }
            }

            public override void Visit(IClassDeclaration classDeclaration, ScopeData scopeData)
            {
                foreach (var usingDirective in classDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                // A class, unlike the POUs above, becomes its own code body scope before its
                // members are visited.
                scopeData = scopeData.WithImports(classDeclaration.LocalScope, classDeclaration.Imports);

                base.Visit(classDeclaration, scopeData);
            }

            public override void Visit(IProgramDeclaration programDeclaration, ScopeData scopeData)
            {
                foreach (var usingDirective in programDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                scopeData = scopeData.WithImports(programDeclaration.LocalScope, scopeData.CodeBodyScope, programDeclaration.Imports);

                foreach (var variableDeclaration in programDeclaration.Variables)
                {
                    variableDeclaration.Accept(this, scopeData);
                }
            }

            public override void Visit(ITaskDeclaration taskDeclaration, ScopeData scopeData)
            {
                foreach (var usingDirective in taskDeclaration.Imports)
                {
                    usingDirective.Accept(this, scopeData);
                }

                scopeData = scopeData.WithImports(taskDeclaration.LocalScope, scopeData.CodeBodyScope, taskDeclaration.Imports);

                foreach (var variableDeclaration in taskDeclaration.Variables)
                {
                    variableDeclaration.Accept(this, scopeData);
                }
            }

            public override void Visit(IStructuredTypeDeclaration typeDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithoutImports(typeDeclaration.LocalScope);
                base.Visit(typeDeclaration, scopeData);
            }

            /// <summary>
            /// Resolves the directive's symbols from left to right, and each resolved namespace
            /// becomes the only scope searched for the next symbol; for example, with symbols A and
            /// B, B is looked up only inside A.
            /// </summary>
            public override void Visit(IUsingDirective usingDirective, ScopeData scopeData)
            {
                foreach (var symbol in usingDirective.ChildNodes.OfType<ISymbol>())
                {
                    if (BindSymbol<INamespaceDeclaration>(symbol, scopeData) is INamespaceDeclaration declaration)
                    {
                        scopeData = scopeData.WithoutImports(declaration.LocalScope, scopeData.CodeBodyScope, true);
                    }
                }
            }

            public override void Visit(IDimension dimension, ScopeData data)
            {
                // Bounds that already have a type are left alone; only untyped ones are queued,
                // together with the scope their names must be resolved from.
                if (dimension.UpperBound != null && !dimension.UpperBound.IsTypeDefined)
                {
                    ExpressionToLink.Add((dimension.UpperBound, data.AccessScope));
                }

                if (dimension.LowerBound != null && !dimension.LowerBound.IsTypeDefined)
                {
                    ExpressionToLink.Add((dimension.LowerBound, data.AccessScope));
                }
            }

            public override void Visit(IStringTypeDeclaration stringTypeDeclaration, ScopeData scopeData)
            {
                if (stringTypeDeclaration.CapacityExpression != null && 
                    !stringTypeDeclaration.CapacityExpression.IsTypeDefined)
                {
                    ExpressionToLink.Add((stringTypeDeclaration.CapacityExpression, scopeData.AccessScope));
                }
            }

            /// <summary>
            /// The visitor does not descend into enum declarations; InitializerLinker binds their
            /// initializers in the enum's own scope.
            /// </summary>
            public override void Visit(IEnumTypeDeclaration enumTypeDeclaration, ScopeData scopeData)
            {
                
            }

            public override void Visit(INamedValueTypeDeclaration namedValueTypeDeclaration, ScopeData scopeData)
            {
                // The underlying value type of a named value type may be any type declaration.
                BindTypeSymbol<ITypeDeclaration>(namedValueTypeDeclaration.ValueTypeAccess, scopeData);
            }

            public override void Visit(ISemanticTypeAccess semanticTypeAccess, ScopeData scopeData)
            {
                BindTypeSymbol<ITypeDeclaration>(semanticTypeAccess, scopeData);

                // An anonymous type declared inline is visited as well, so the type accesses
                // inside it are bound.
                if (semanticTypeAccess.Type is IAnonymousTypeDeclaration anonDecl)
                {
                    anonDecl.Accept(this, scopeData);
                }
            }

            /// <summary>
            /// Initializers are not entered in this walk; InitializerLinker binds them with scopes
            /// chosen from the storage types.
            /// </summary>
            public override void Visit(ISemanticStructureInitializer structureInitializer, ScopeData data)
            {
                
            }

            public override void Visit(ISemanticInitializerExpression initializerExpression, ScopeData data)
            {
                
            }

            public override void Visit(ISemanticArrayInitializer arrayInitializer, ScopeData data)
            {
            }
        }

        /// <summary>
        /// Binds symbols in instruction lists, and, when called from LinkDeclarations, in the
        /// collected bound and capacity expressions. Each POU's scope becomes both the access scope
        /// and the code body scope, and its imports are layered on those of its namespace.
        /// </summary>
        private sealed class CodeLinker : SemanticNodeVisitorBase<ScopeData>
        {
            public override void Visit(INamespaceDeclaration namespaceDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(namespaceDeclaration.LocalScope, namespaceDeclaration.Imports);
                base.Visit(namespaceDeclaration, scopeData);
            }

            public override void Visit(IProgramDeclaration programDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(programDeclaration.LocalScope, programDeclaration.Imports);
                // Only the instructions are visited; variable declarations are handled by the
                // declarations and initializer visitors.
                programDeclaration.Instructions.Accept(this, scopeData);
            }

            public override void Visit(IFunctionDeclaration functionDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(functionDeclaration.LocalScope, functionDeclaration.Imports);
                functionDeclaration.Instructions.Accept(this, scopeData);
            }

            public override void Visit(IFunctionBlockDeclaration functionBlockDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(functionBlockDeclaration.LocalScope, functionBlockDeclaration.Imports);
                functionBlockDeclaration.Instructions.Accept(this, scopeData);
            }

            public override void Visit(IClassDeclaration classDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(classDeclaration.LocalScope, classDeclaration.Imports);

                // Each method's scope and imports are layered on the class context, and only its
                // instructions are visited.
                foreach (var methodDeclaration in classDeclaration.Methods)
                {
                    var methodScopeData = scopeData.WithImports(methodDeclaration.LocalScope, methodDeclaration.Imports);
                    methodDeclaration.Instructions.Accept(this, methodScopeData);
                }
            }
            
            /// <summary>
            /// The left side is visited with the call strategy cleared, so in a call through a
            /// member access only the member is resolved as the call target. If the left side has a
            /// type, the member is looked up only in that type's scope. If it is an identifier
            /// bound to a namespace, the member is looked up only in that namespace. The call
            /// strategy and code body scope carry over to the member. Otherwise the member stays
            /// unbound.
            /// </summary>
            public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, ScopeData scopeData)
            {
                memberAccessExpression.Lhs.Accept(this, scopeData.WithCallStrategy(null));

                if (memberAccessExpression.Lhs.IsTypeDefined)
                {
                    var memberScopeData = scopeData.WithoutImports(memberAccessExpression.Lhs.Type.LocalScope, scopeData.CodeBodyScope, true);
                    memberAccessExpression.Member.Accept(this, memberScopeData);
                    return;
                }

                if (memberAccessExpression.Lhs is ISemanticIdentifierAccess identifierAccess)
                {
                    if (identifierAccess.AccessedSymbol.Declaration is INamespaceDeclaration decl)
                    {
                        var memberScopeData = scopeData.WithoutImports(decl.LocalScope, scopeData.CodeBodyScope, true);
                        memberAccessExpression.Member.Accept(this, memberScopeData);
                    }
                }
            }

            public override void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, ScopeData scopeData)
            {
                BindQualifiedEnumAccess(this, qualifiedEnumAccess, scopeData);
            }

            public override void Visit(ISemanticBinaryExpression binExpr, ScopeData scopeData)
            {
                BindBinaryExpression(this, binExpr, scopeData);
            }

            public override void Visit(ISemanticUnaryExpression unaryExpression, ScopeData scopeData)
            {
                // Under name-of, an identifier operand may bind to a declaration of any kind.
                // Other operands are visited with the name-of flag set, so identifiers that reach
                // the visitor, such as the parts of a member access, also accept any kind.
                if (unaryExpression.Kind == SemanticUnaryExpressionKind.NameOf)
                {
                    if (unaryExpression.Operand is ISemanticIdentifierAccess identifierAccess)
                    {
                        var accessedSymbol = identifierAccess.AccessedSymbol;
                        var scopeDataWithResolvingStrategy = scopeData.WithNameOfStrategy();
                        BindSymbol<IDeclaration>(accessedSymbol, scopeDataWithResolvingStrategy);

                        return;
                    }

                    var scopeDataWithNameOf = scopeData.WithNameOfStrategy();
                    BindExpression(this, unaryExpression.Operand, scopeDataWithNameOf);
                }
                else
                {
                    BindExpression(this, unaryExpression.Operand, scopeData);
                }
            }

            
            /// <summary>
            /// With a call strategy the identifier is a callee: it is resolved as a call target
            /// and, if that yields UndefinedDeclaration, looked up as a storage instead. Without
            /// one, it is looked up as a storage first and then as a namespace, and the namespace
            /// lookup only applies if the symbol is still undefined; under name-of, any kind of
            /// declaration is accepted.
            /// </summary>
            public override void Visit(ISemanticIdentifierAccess identifierAccess, ScopeData scopeData)
            {
                var symbol = identifierAccess.AccessedSymbol;

                if (scopeData.CallResolutionStrategy != null)
                {
                    if (!(symbol is IEditableSymbol editableSymbol))
                    {
                        return;
                    }

                    editableSymbol.Declaration = scopeData.CallResolutionStrategy.Invoke(symbol, scopeData);
                    if (symbol.Declaration.Equals(UndefinedDeclaration.Instance))
                    {
                        BindStorageSymbol(identifierAccess, scopeData);
                    }
                }
                else
                {
                    var strategy = scopeData.IsQualifiedAccess ? LookupStrategy.Local : LookupStrategy.LocalAscending;

                    if (scopeData.IsNameOfScope)
                    {
                        BindSymbol<IDeclaration>(symbol, scopeData, strategy);
                        return;
                    }

                    BindExpression(this, identifierAccess, scopeData);
                    BindSymbol<INamespaceDeclaration>(symbol, scopeData, strategy);
                }
            }

            public override void Visit(ISemanticCallExpression call, ScopeData scopeData)
            {
                // Arguments are resolved with the access scope reset to the code body scope, so in
                // a member call they are looked up in the caller's body rather than in the
                // object's type; imports and flags are kept.
                var argumentScopeData = scopeData.WithoutImports(scopeData.CodeBodyScope);
                foreach (var assignment in call.ParameterList.GetArguments())
                {
                    BindExpression(this, assignment, argumentScopeData);
                }

                Func<ISymbol, ScopeData, IDeclaration> resolveCallFunc;
                // A super call searches only the local scope of the type that the enclosing class
                // extends, where the class is the parent of the access scope. If that parent is
                // not a class or extends nothing, the callee is undefined.
                if (call.IsSuperCall)
                {
                    resolveCallFunc = (symbol, methodScopeData) =>
                    {
                        if ((methodScopeData.AccessScope.Parent as IClassDeclaration)?.ExtendedType == null)
                        {
                            return UndefinedDeclaration.Instance;
                        }

                        var baseLookupScope = (methodScopeData.AccessScope.Parent as IClassDeclaration).ExtendedType.LocalScope;
                        var localScopeData = scopeData.WithAccessScope(baseLookupScope);
                        return BindCallableSymbol(symbol, in localScopeData, call.ParameterList, LookupStrategy.Local);
                    };
                }
                else
                {
                    resolveCallFunc = (symbol, scope) =>
                    {
                        // A qualified callee is searched only in the qualifying scope. An
                        // unqualified one is searched starting at the access scope's parent and
                        // climbing from there. If that finds a method, the search is run again
                        // starting at the parent of the scope that contains the method.
                        var lookupStrategy = scope.IsQualifiedAccess ? LookupStrategy.Local : LookupStrategy.ParentAscending;

                        IDeclaration result = BindCallableSymbol(symbol, scope, call.ParameterList, lookupStrategy);
                        if (!scope.IsQualifiedAccess && result.Kind == DeclarationKind.Method)
                        {
                            var newScope = scope.WithoutImports(result.ContainingScope);
                            // RebindCallableSymbol is used here because the symbol is now defined,
                            // and BindCallableSymbol would simply return the method again.
                            result = RebindCallableSymbol(symbol, newScope, call.ParameterList, LookupStrategy.ParentAscending);
                        }

                        return result;
                    };
                }

                var calleeScopeData = scopeData.WithCallStrategy(resolveCallFunc);
                call.Callee.Accept(this, calleeScopeData);

                // Parameter names in the assignments are bound in the callee POU's local scope; if
                // the callee's type is not callable, they are looked up in the current context.
                var declaration = (call.Callee.Type as ICallableTypeDeclaration)?.PouDeclaration;
                var formalParameterScopeData = declaration != null
                    ? scopeData.WithoutImports(declaration.LocalScope)
                    : scopeData;
                foreach (var parameterAssignment in call.ParameterList)
                {
                    BindSymbol<IVariableDeclaration>(parameterAssignment.Parameter, in formalParameterScopeData);
                }
            }

            public override void Visit(ISemanticAssignmentInstruction assignment, ScopeData scopeData)
            {
                // The storage location and the assigned value are both bound in the same context;
                // neither is scoped by the other.
                BindExpression(this, assignment.StorageLocation, scopeData);
                BindExpression(this, assignment.Expression, scopeData);
            }

            public override void Visit(ISemanticAssignmentAttemptInstruction assignmentAttempt, ScopeData scopeData)
            {
                BindExpression(this, assignmentAttempt.StorageLocation, scopeData);
                BindExpression(this, assignmentAttempt.Expression, scopeData);
            }

            public override void Visit(ISemanticIfConditionalStatement condStatement, ScopeData scopeData)
            {
                BindExpression(this, condStatement.Condition, scopeData);

                condStatement.Instructions.Accept(this, scopeData);

                // Each else-if branch is visited as a conditional instruction list, which binds
                // its own condition before its instructions.
                foreach (var elseIfInstrList in condStatement.ElseIfConditionalInstructionLists)
                {
                    elseIfInstrList.Accept(this, scopeData);
                }

                condStatement.ElseInstructionList?.Accept(this, scopeData);
            }

            public override void Visit(ISemanticForStatement forStatement, ScopeData scopeData)
            {
                // The initial value assignment is visited like any assignment; the increment is
                // optional and is bound only when present.
                forStatement.InitialValueAssignment.Accept(this, scopeData);
                BindExpression(this, forStatement.FinalValueExpression, scopeData);
                if (forStatement.IncrementExpression != null)
                {
                    BindExpression(this, forStatement.IncrementExpression, scopeData);
                }

                forStatement.Instructions.Accept(this, scopeData);
            }

            public override void Visit(ISemanticWhileStatement whileStatement, ScopeData scopeData)
            {
                BindExpression(this, whileStatement.Condition, scopeData);
                whileStatement.Instructions.Accept(this, scopeData);
            }

            public override void Visit(ISemanticRepeatStatement repeatStatement, ScopeData scopeData)
            {
                BindExpression(this, repeatStatement.Condition, scopeData);
                repeatStatement.Instructions.Accept(this, scopeData);
            }

            public override void Visit(IConditionalInstructionList condInstrList, ScopeData scopeData)
            {
                BindExpression(this, condInstrList.Condition, scopeData);
                condInstrList.Instructions.Accept(this, scopeData);
            }

            /// <summary>
            /// The visitor does not descend into configurations in this walk.
            /// </summary>
            public override void Visit(IConfigurationDeclaration configurationDeclaration, ScopeData data)
            {
            }
        }

        /// <summary>
        /// Visits the storage declarations of POUs, classes, structured types, configurations and
        /// tasks, and binds the identifiers in their initializers. The scope for each initializer
        /// is chosen from the declared type by DetermineInitializerScope. Enum and named value type
        /// initializers are bound in the type's own scope, without imports.
        /// </summary>
        private sealed class InitializerLinker : SemanticNodeVisitorBase<ScopeData>
        {
            public override void Visit(INamespaceDeclaration namespaceDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(namespaceDeclaration.LocalScope, namespaceDeclaration.Imports);
                base.Visit(namespaceDeclaration, scopeData);
            }

            public override void Visit(IFunctionDeclaration functionDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(functionDeclaration.LocalScope, functionDeclaration.Imports);
                VisitStorageDeclarations(functionDeclaration.Variables, in scopeData);
            }

            public override void Visit(IFunctionBlockDeclaration functionBlockDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(functionBlockDeclaration.LocalScope, functionBlockDeclaration.Imports);
                VisitStorageDeclarations(functionBlockDeclaration.Variables, in scopeData);
                functionBlockDeclaration.FunctionBlockType.Accept(this, scopeData);
            }

            public override void Visit(IMethodDeclaration methodDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(methodDeclaration.LocalScope, methodDeclaration.Imports);
                VisitStorageDeclarations(methodDeclaration.Variables, in scopeData);
            }

            public override void Visit(IMethodPrototypeDeclaration methodPrototypeDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(methodPrototypeDeclaration.LocalScope, methodPrototypeDeclaration.Imports);
                VisitStorageDeclarations(methodPrototypeDeclaration.Variables, in scopeData);
            }

            public override void Visit(IClassDeclaration classDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(classDeclaration.LocalScope, classDeclaration.Imports);

                // Fields are bound in the class context, then each method in that same context,
                // and each method then adds its own scope and imports.
                VisitStorageDeclarations(classDeclaration.Fields, in scopeData);
                foreach (var methodDeclaration in classDeclaration.Methods)
                {
                    methodDeclaration.Accept(this, scopeData);
                }
            }

            public override void Visit(IProgramDeclaration programDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithImports(programDeclaration.LocalScope, programDeclaration.Imports);

                VisitStorageDeclarations(programDeclaration.Variables, in scopeData);
            }

            public override void Visit(IStructuredTypeDeclaration typeDeclaration, ScopeData scopeData)
            {
                // Structured type fields are bound in the type's own scope, keeping the inherited
                // imports.
                scopeData = scopeData.WithoutImports(typeDeclaration.LocalScope);

                VisitStorageDeclarations(typeDeclaration.Fields, in scopeData);
            }

            public override void Visit(IConfigurationDeclaration configurationDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithoutImports(configurationDeclaration.LocalScope);

                VisitStorageDeclarations(configurationDeclaration.Variables, in scopeData);

                foreach (var taskConfigurationDeclaration in configurationDeclaration.TaskConfigurations)
                {
                    if (taskConfigurationDeclaration.Initializer != null)
                    {
                        // A task configuration's initializer takes its scope from the task type,
                        // so a structure initializer there names members of that type.
                        var innerScope = DetermineInitializerScope(scopeData, taskConfigurationDeclaration.Type, taskConfigurationDeclaration.Initializer);
                        taskConfigurationDeclaration.Initializer.Accept(this, innerScope);
                    }
                }

            }

            public override void Visit(ITaskDeclaration taskDeclaration, ScopeData scopeData)
            {
                scopeData = scopeData.WithoutImports(taskDeclaration.LocalScope);
                VisitStorageDeclarations(taskDeclaration.Variables, in scopeData);

            }

            public override void Visit(IEnumTypeDeclaration enumTypeDeclaration, ScopeData scopeData)
            {
                if (enumTypeDeclaration.Initializer != null)
                {
                    // A fresh context drops the surrounding imports and code body scope, so names
                    // in the initializer resolve only from the enum's scope and its parents.
                    var enumTypeDeclarationScope = new ScopeData(enumTypeDeclaration.LocalScope);

                    enumTypeDeclaration.Initializer.Accept(this, enumTypeDeclarationScope);
                }
            }

            public override void Visit(INamedValueTypeDeclaration namedValueTypeDeclaration, ScopeData scopeData)
            {
                // Named value types are visited in a fresh context rooted at their own scope,
                // without the surrounding imports.
                base.Visit(namedValueTypeDeclaration, new ScopeData(namedValueTypeDeclaration.LocalScope));
            }

            public override void Visit(ISemanticStructureInitializer structureInitializer, ScopeData scopeData)
            {
                // Keeps both scopes but clears the qualifier flag, so member names inside are
                // searched from the access scope, typically the structure type, and then through
                // its parents.
                var innerScope = scopeData.WithoutImports(scopeData.AccessScope, scopeData.CodeBodyScope);
                base.Visit(structureInitializer, innerScope);
            }

            public override void Visit(ISemanticArrayInitializer arrayInitializer, ScopeData scopeData)
            {
                // Keeps the element type's scope as the access scope, so a nested structure
                // initializer looks up its member names in the element type.
                var innerScope = scopeData.WithoutImports(scopeData.AccessScope, scopeData.CodeBodyScope);
                base.Visit(arrayInitializer, innerScope);
            }

            public override void Visit(ISemanticInitializerExpression initializerExpression, ScopeData scopeData)
            {
                // A plain value expression resolves from the code body scope, not from the type
                // scope set by an enclosing structure or array initializer. For example, in a
                // structure initializer the member name is looked up in the structure type, while
                // the value assigned to it is looked up in the enclosing body.
                var innerScope = scopeData.WithoutImports(scopeData.CodeBodyScope);
                base.Visit(initializerExpression, innerScope);
            }

            public override void Visit(ISemanticMemberInitializer memberInitializer, ScopeData scopeData)
            {
                // The member name is bound in the current context, which inside a structure
                // initializer is the structure type's scope; the context for the value then
                // follows the member's type, so nested structure and array initializers get their
                // own scopes.
                memberInitializer.Member.Accept(this, scopeData);

                var initializerScopeData = DetermineInitializerScope(scopeData, memberInitializer.Member.Type, memberInitializer.Initializer);

                memberInitializer.Initializer.Accept(this, initializerScopeData);
            }

            public override void Visit(ISemanticIdentifierAccess identifierAccess, ScopeData scopeData)
            {
                // Identifiers in initializers are bound as storage only; no namespace or
                // call-target lookup is tried.
                BindExpression(this, identifierAccess, scopeData);
            }

            public override void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, ScopeData scopeData)
            {
                BindQualifiedEnumAccess(this, qualifiedEnumAccess, scopeData);
            }

            public override void Visit(ISemanticBinaryExpression binExpr, ScopeData scopeData)
            {
                BindBinaryExpression(this, binExpr, scopeData);
            }
            
            private void VisitStorageDeclarations(
                [NotNull][ItemNotNull] IEnumerable<IStorageDeclaration> storageDeclarations, 
                in ScopeData scopeData)
            {
                foreach (var variableDeclaration in storageDeclarations)
                {
                    VisitStorageDeclaration(variableDeclaration, scopeData);
                }
            }

            private void VisitStorageDeclaration([NotNull] IStorageDeclaration storageDeclaration, in ScopeData scopeData)
            {
                // A declaration without an initializer has nothing to bind.
                if (storageDeclaration.Initializer == null)
                {
                    return;
                }

                var initializerScopeData = DetermineInitializerScope(scopeData, storageDeclaration.Type, storageDeclaration.Initializer);

                storageDeclaration.Initializer.Accept(this, initializerScopeData);
            }

            /// <summary>
            /// Chooses where the names in an initializer resolve. An undefined storage type gives a
            /// fresh context at the code body scope, without imports. An array initializer for an
            /// array type uses the element type's scope; a structure initializer uses the storage
            /// type's scope; anything else uses the code body scope. The two type-scoped cases keep
            /// the code body scope and imports, so value expressions inside can return to them.
            /// </summary>
            private static ScopeData DetermineInitializerScope(
                in ScopeData scopeData, 
                [NotNull] ITypeDeclaration typeOfStorage,
                [CanBeNull] ISemanticInitializer initializer)
            {
                if (typeOfStorage.Equals(UndefinedTypeDeclaration.Instance))
                {
                    return new ScopeData(scopeData.CodeBodyScope);
                }

                if (initializer is ISemanticArrayInitializer && typeOfStorage is IArrayTypeDeclaration arrayType)
                {
                    return scopeData.WithoutImports(arrayType.ElementTypeAccess.Type.LocalScope, scopeData.CodeBodyScope);
                }

                if (initializer is ISemanticStructureInitializer)
                {
                    return scopeData.WithoutImports(typeOfStorage.LocalScope, scopeData.CodeBodyScope);
                }
                
                return scopeData.WithoutImports(scopeData.CodeBodyScope);
            }
        }
    }
}
