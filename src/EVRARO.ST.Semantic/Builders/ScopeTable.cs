namespace EVRARO.ST.Semantic.Builders
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;

    using EVRARO.ST.Semantic.Model;

    using JetBrains.Annotations;

    /// <summary>
    ///     This table will be used to store <see cref="Scope"/>s of POUs and namespaces.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Scope names are compared case-insensitively.
    ///     </para>
    ///     <para>
    ///         The naming convention of scopes is as follows.
    ///         <list type="number">
    ///             <item>
    ///                 <term>Root scope</term>
    ///                 <description>The name of the root scope is "$ROOT".</description>
    ///             </item>
    ///             <item>
    ///                 <term>Global scope</term>
    ///                 <description>
    ///                     The name of the global scope is "$GLOBAL".
    ///                 </description>
    ///             </item>
    ///             <item>
    ///                 <term>Nested scopes.</term>
    ///                 <description>
    ///                     Scopes below a non-internal parent are stored under the parent's
    ///                     fully qualified name and their own name, joined by a dot. E.g. "foo.bar.buz".
    ///                 </description>
    ///             </item>
    ///         </list>
    ///     </para>
    /// </remarks>
    internal class ScopeTable : IScopeTable
    {
        public ScopeTable() : this(CreateRootScope())
        {
        }

        /// <summary>
        ///     Gets the scopes.
        /// </summary>
        /// <value>
        ///     The scopes.
        /// </value>
        [NotNull]
        private IDictionary<string, IEditableScope> Scopes { get; } = new Dictionary<string, IEditableScope>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        ///     Initializes a new instance of the <see cref="ScopeTable"/> class.
        /// </summary>
        /// <param name="rootScope">The root scope.</param>
        public ScopeTable(IScope rootScope)
        {
            RootScope = rootScope;
            // Made internal so that scopes placed directly under the global scope are keyed by
            // their bare names.
            GlobalScope = GetOrCreateScope("$GLOBAL", RootScope, true);
        }

        public static IEditableScope CreateRootScope()
        {
            // The root scope is never added to Scopes, so it cannot be found by name through this
            // table.
            return new Scope("$ROOT", null, true);
        }

        public IScope RootScope { get; }

        public IEditableScope GlobalScope { get; }

        public IEditableScope GetOrCreateScope(string name, IScope parentScope, bool isInternal = false)
        {
            // Children of an internal parent, or of no parent, are keyed by their bare name. All
            // others are keyed by the parent's name without internals, a dot, and their own name.
            // For example, "bar" under "foo" is stored as "foo.bar", while "foo" directly under
            // the internal $GLOBAL is stored as just "foo".
            string lookup = parentScope != null && !parentScope.IsInternal ? $"{parentScope.FullyQualifiedNameExcludingInternals}.{name}" : name;
            // A repeated name returns the scope already stored, and the parentScope and isInternal
            // given on the later call are ignored.
            if (!Scopes.TryGetValue(lookup, out var scope))
            {
                scope = new Scope(name, parentScope, isInternal);
                Scopes[lookup] = scope;
            }

            return scope;
        }

        public IEditableScope GetScope(string fullyQualifiedName)
        {
            // Throws KeyNotFoundException for an unknown name. The name must have the dotted form
            // built by GetOrCreateScope.
            return Scopes[fullyQualifiedName];
        }

        public bool TryGetScope([NotNull] string fullyQualifiedName, out IEditableScope scope)
        {
            return Scopes.TryGetValue(fullyQualifiedName, out scope);
        }
    }
}
