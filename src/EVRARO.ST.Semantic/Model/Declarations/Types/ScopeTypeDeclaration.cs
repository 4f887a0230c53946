using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a type, which holds child declarations in an own scope.
    /// </summary>
    internal abstract class ScopeTypeDeclaration : TypeDeclaration, IEditableScope
    {
        /// <summary>
        /// The parent comes from localScope and the constructor throws when it is null. The base
        /// constructor runs first, so ExtendedTypeAccesses is already filled when the body reads
        /// it.
        /// </summary>
        protected ScopeTypeDeclaration(
            [NotNull] IEditableScope localScope,
            [NotNull] ISymbol symbol,
            [NotNull] Location declarationLocation,
            [CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> extendedTypes,
            [CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> implementedTypes,
            [CanBeNull] ISemanticInitializer initializer,
            [CanBeNull] IReadOnlyCollection<IPragma> pragmas)
            : base(localScope.Parent ?? throw new InvalidOperationException($"Scope declaration '{symbol.Name}' has no parent"),
                   symbol,
                   declarationLocation,
                   extendedTypes,
                   implementedTypes,
                   initializer,
                   pragmas)
        {
            // create an augmented scope holding "super" variables
            if (ExtendedTypeAccesses.Count > 0)
            {
                // With extended types, lookups go through an ExtendedScope that wraps the local
                // scope and also holds the "super" variables.
                Scope = new ExtendedScope(this, localScope, ExtendedTypeAccesses);
            }
            else
            {
                // With no extended types, the local scope is used directly, with no wrapper.
                Scope = localScope;
            }
        }

        /// <summary>
        /// Gets the local <see cref="ITypeDeclaration"/> scope of this type.
        /// </summary>
        public override IScope LocalScope => this;

        /// <summary>
        /// Gets the parent scope. Must not be <see langword="null" />.
        /// </summary>
        public override IScope ContainingScope => Scope.Parent;

        /// <summary>
        /// Gets the fully qualified name (including namespace).
        /// </summary>
        string IScope.FullyQualifiedName => Scope.FullyQualifiedName;

        /// <summary>
        /// Gets the fully qualified name excluding internal scopes.
        /// </summary>
        string IScope.FullyQualifiedNameExcludingInternals => Scope.FullyQualifiedNameExcludingInternals;

        /// <summary>
        /// Gets the parent scope. Must not be <see langword="null" />.
        /// </summary>
        IScope IScope.Parent => Scope.Parent;

        /// <summary>
        ///  Gets a value indicating whether this scope is an internal scope created by this compiler.
        /// </summary>
        bool IScope.IsInternal => Scope.IsInternal;

        /// <summary>
        /// Every IScope and IEditableScope member forwards to this value, and LocalScope returns
        /// this, so any wrapping chosen in the constructor applies to all lookups and additions.
        /// </summary>
        [NotNull]
        protected IEditableScope Scope {get;}

        /// <summary>
        /// Gets all declarations.
        /// </summary>
        IEnumerable<IDeclaration> IScope.GetDeclarations(LookupStrategy strategy) => Scope.GetDeclarations(strategy);

        /// <summary>
        /// Searches for declarations by the given <paramref name="name" />.
        /// </summary>
        IEnumerable<T> IScope.LookupDeclarations<T>(string name, LookupStrategy strategy)
        {
            return Scope.LookupDeclarations<T>(name, strategy);
        }

        /// <summary>
        /// Searches for the first declaration of the given <paramref name="name" />.
        /// </summary>
        T IScope.LookupDeclaration<T>(string name, LookupStrategy strategy)
        {
            return Scope.LookupDeclaration<T>(name, strategy);
        }

        /// <summary>
        /// Determines whether this scope is a descendent of the <see cref="IScope" />.
        /// </summary>
        bool IScope.IsDescendentOf(IScope scope)
        {
            return Scope.IsDescendentOf(scope);
        }

        /// <summary>
        /// Gets number of declarations within this <see cref="IScope" />.
        /// </summary>
        public int Count => Scope.Count;

        /// <summary>
        /// Adds the specified declarations to the scope.
        /// </summary>
        public void Add(IDeclaration declaration) => Scope.Add(declaration);

        /// <summary>
        /// Determines whether the specified <see cref="IScope"/>, is equal to this instance.
        /// </summary>
        public bool Equals(IScope other) => Scope.Equals(other);

    }
}
