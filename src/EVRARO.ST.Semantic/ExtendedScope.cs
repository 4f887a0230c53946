/*
 * Presents a type's own scope together with the local scopes of its base types as one scope.
 * Lookups search the type's own scope first, then each distinct base scope in order. Additions
 * always go only to the type's own scope. Identity members such as Name, Parent and Equals come
 * from the type's own scope. When the type extends itself, base scopes are ignored entirely, so
 * searches cannot loop back into the same type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;

namespace EVRARO.ST.Semantic
{
    /// <summary>
    /// Extends functionality of <see cref="IScope"/> with additional scopes.
    /// </summary>
    [DebuggerDisplay("Scope {Name}, Count={Count}")]
    internal sealed class ExtendedScope : IEditableScope
    {
        /// <summary>
        /// The select and distinct steps are lazy, so each use reads every base type's current
        /// LocalScope again. Duplicate base scopes are visited once.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private IEnumerable<IScope> BaseTypeScopes { get; }

        /// <summary>
        /// Type source for this scope.
        /// </summary>
        [NotNull]
        private ITypeDeclaration Type { get; }

        /// <summary>
        /// Editable scope with declarations of the type.
        /// </summary>
        [NotNull]
        private IEditableScope TypeScope { get; }

        /// <summary>
        /// The base type list is not copied, so later changes to the source sequence show up in
        /// lookups.
        /// </summary>
        public ExtendedScope(
            [NotNull] ITypeDeclaration type,
            [NotNull] IEditableScope typeScope,
            [NotNull][ItemNotNull] IEnumerable<ISemanticTypeAccess> baseTypes)
        {
            this.Type = type;
            this.TypeScope = typeScope;
            this.BaseTypeScopes =
                    baseTypes.Select(t => t.Type.LocalScope).Distinct();
        }

        public bool Equals(IScope other)
        {
            return this.TypeScope.Equals(other);
        }

        public string Name => this.TypeScope.Name;

        public string FullyQualifiedName => this.TypeScope.FullyQualifiedName;

        public string FullyQualifiedNameExcludingInternals => this.TypeScope.FullyQualifiedNameExcludingInternals;

        public IScope Parent => this.TypeScope.Parent;

        public bool IsInternal => this.TypeScope.IsInternal;

        /// <summary>
        /// Own declarations come first. The reference-based distinct step drops a declaration
        /// reached through two base scopes while keeping its first position.
        /// </summary>
        public IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy = LookupStrategy.Local)
        {
            IEnumerable<IDeclaration> declarationsInTypeScope = TypeScope.GetDeclarations(strategy);
            // A type that extends itself would reach its own scope again through its bases, so
            // only its own scope is searched.
            if (this.IsRecursiveViaExtension())
                return declarationsInTypeScope;
            return declarationsInTypeScope
                .Concat(BaseTypeScopes.SelectMany(s => s.GetDeclarations(strategy)))
                .Distinct(new RefEqualComparer<IDeclaration>());
        }

        public IEnumerable<T> LookupDeclarations<T>(string name, LookupStrategy strategy = LookupStrategy.Local) where T : class, IDeclaration
        {
            IEnumerable<T> declarationsInTypeScope = TypeScope.LookupDeclarations<T>(name, strategy);
            if (this.IsRecursiveViaExtension())
                return declarationsInTypeScope;
            return declarationsInTypeScope
                .Concat(BaseTypeScopes.SelectMany(s => s.LookupDeclarations<T>(name, strategy)))
                .Distinct(new RefEqualComparer<T>());
        }

        /// <summary>
        /// A match in the type's own scope hides any declaration with the same name in a base type.
        /// Among the bases, the first scope in list order that finds a match wins, and null is
        /// returned if none does.
        /// </summary>
        public T LookupDeclaration<T>(string name, LookupStrategy strategy = LookupStrategy.Local) where T : class, IDeclaration
        {
            T result = TypeScope.LookupDeclaration<T>(name, strategy);
            if (result != null || this.IsRecursiveViaExtension())
                return result;
            foreach (IScope scope in BaseTypeScopes)
            {
                result = scope.LookupDeclaration<T>(name, strategy);
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether this type is descendent of <paramref name="scope"/> scope.
        /// </summary>
        public bool IsDescendentOf(IScope scope)
        {
            return this.TypeScope.IsDescendentOf(scope);
        }

        /// <summary>
        /// The count is the own-scope count plus the plain sum of the base scope counts.
        /// </summary>
        public int Count
        {
            get
            {
                int ourCount = TypeScope.Count;
                if (this.IsRecursiveViaExtension())
                    return ourCount;
                ourCount += BaseTypeScopes.Sum(s => s.Count);
                return ourCount;
            }
        }

        /// <summary>
        /// Base type scopes are never modified through this scope.
        /// </summary>
        public void Add(IDeclaration declaration)
        {
            this.TypeScope.Add(declaration);
        }

        /// <summary>
        /// Checks whether the type extends itself.
        /// </summary>
        private bool IsRecursiveViaExtension()
        {
            return this.Type.Extends(this.Type);
        }

        /// <summary>
        /// Two items match only when they are the same instance. Equal references always share a
        /// hash code, so using the object's own hash is consistent with this.
        /// </summary>
        private class RefEqualComparer<T> : IEqualityComparer<T>
        {
            public bool Equals(T x, T y)
            {
                return ReferenceEquals(x, y);
            }
            public int GetHashCode(T obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
