namespace EVRARO.ST.Semantic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using EVRARO.ST.Semantic.Model.Declarations;

    using JetBrains.Annotations;

    /// <summary>
    ///     A scope holding declarations, e.g. of a namespace or a program organization unit.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Declarations are looked up by name case-insensitively. They are returned in the order they were added,
    ///         those of the nearest scope first when ancestor scopes are searched too.
    ///     </para>
    ///     <para>
    ///         Internal scopes (e.g. "$ROOT", "$GLOBAL", "$Type") are created by the compiler and do not contribute
    ///         their names to <see cref="FullyQualifiedNameExcludingInternals"/>.
    ///     </para>
    /// </remarks>
    [DebuggerDisplay("Scope {FullyQualifiedName}, Count={Count}")]
    internal sealed class Scope : IEditableScope
    {
        [NotNull]
        [ItemNotNull]
        private readonly List<IDeclaration> declarations = new List<IDeclaration>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="Scope"/> class.
        /// </summary>
        /// <param name="name">The name of the scope.</param>
        /// <param name="parent">The enclosing scope, <see langword="null"/> for the root scope.</param>
        /// <param name="isInternal">Whether the scope is created by the compiler and has no name in source.</param>
        public Scope([NotNull] string name, [CanBeNull] IScope parent, bool isInternal)
        {
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Parent = parent;
            this.IsInternal = isInternal;
            this.FullyQualifiedName = parent != null ? $"{parent.FullyQualifiedName}.{name}" : name;

            // internal scopes contribute no name: they take the one of their parent
            var parentName = parent?.FullyQualifiedNameExcludingInternals ?? string.Empty;
            if (isInternal)
            {
                this.FullyQualifiedNameExcludingInternals = parentName;
            }
            else
            {
                this.FullyQualifiedNameExcludingInternals = parentName.Length > 0 ? $"{parentName}.{name}" : name;
            }
        }

        public string Name { get; }

        public string FullyQualifiedName { get; }

        public string FullyQualifiedNameExcludingInternals { get; }

        public IScope Parent { get; }

        public bool IsInternal { get; }

        public int Count => this.declarations.Count;

        public void Add(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            this.declarations.Add(declaration);
        }

        public IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy = LookupStrategy.Local)
        {
            return this.GetScopes(strategy).SelectMany(GetLocalDeclarations);
        }

        public IEnumerable<T> LookupDeclarations<T>(string name, LookupStrategy strategy = LookupStrategy.Local)
            where T : class, IDeclaration
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return this.GetScopes(strategy).SelectMany(scope => LookupLocalDeclarations<T>(scope, name));
        }

        public T LookupDeclaration<T>(string name, LookupStrategy strategy = LookupStrategy.Local)
            where T : class, IDeclaration
        {
            return this.LookupDeclarations<T>(name, strategy).FirstOrDefault();
        }

        /// <summary>
        ///     Determines whether this scope is <paramref name="scope"/> itself or lies (indirectly) within it.
        /// </summary>
        public bool IsDescendentOf(IScope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            for (IScope current = this; current != null; current = current.Parent)
            {
                if (current.Equals(scope))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Scopes are equal if they are the same scope object. Other <see cref="IScope"/> implementations
        ///     (scope declarations, extended scopes) wrap a scope and are equal to the scope they wrap.
        /// </summary>
        public bool Equals(IScope other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // a wrapper compares its wrapped scope with this one
            return !(other is Scope) && other.Equals(this);
        }

        public override bool Equals(object obj) => obj is IScope other && this.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        ///     The scopes searched by <paramref name="strategy"/>, nearest first.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private IEnumerable<IScope> GetScopes(LookupStrategy strategy)
        {
            switch (strategy)
            {
                case LookupStrategy.Local:
                    yield return this;
                    break;
                case LookupStrategy.LocalAscending:
                    for (IScope current = this; current != null; current = current.Parent)
                    {
                        yield return current;
                    }

                    break;
                case LookupStrategy.Parent:
                    if (this.Parent != null)
                    {
                        yield return this.Parent;
                    }

                    break;
                case LookupStrategy.ParentAscending:
                    for (IScope current = this.Parent; current != null; current = current.Parent)
                    {
                        yield return current;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(strategy), strategy, null);
            }
        }

        /// <summary>
        ///     The declarations made directly in <paramref name="scope"/>.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private IEnumerable<IDeclaration> GetLocalDeclarations([NotNull] IScope scope)
        {
            // a snapshot, so that callers may add declarations while enumerating
            return ReferenceEquals(scope, this) ? this.declarations.ToArray() : scope.GetDeclarations(LookupStrategy.Local);
        }

        [NotNull]
        [ItemNotNull]
        private IEnumerable<T> LookupLocalDeclarations<T>([NotNull] IScope scope, [NotNull] string name)
            where T : class, IDeclaration
        {
            if (!ReferenceEquals(scope, this))
            {
                return scope.LookupDeclarations<T>(name, LookupStrategy.Local);
            }

            // names may change after linking (anonymous types are named after their element types), so compare on lookup
            return this.declarations
                .OfType<T>()
                .Where(declaration => string.Equals(declaration.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
