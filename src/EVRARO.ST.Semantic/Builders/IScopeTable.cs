/*
 * Declares a table of scopes that exposes a root scope and an editable global scope, and finds
 * scopes either by name under a parent or by fully qualified name.
 */
namespace EVRARO.ST.Semantic.Builders
{
    using JetBrains.Annotations;

    internal interface IScopeTable
    {
        [NotNull]
        IScope RootScope { get; }

        [NotNull]
        IEditableScope GlobalScope { get; }

        /// <summary>
        /// The parent may be null, and isInternal defaults to false.
        /// </summary>
        [NotNull]
        IEditableScope GetOrCreateScope([NotNull] string name, [CanBeNull] IScope parentScope, bool isInternal = false);

        [NotNull]
        IEditableScope GetScope([NotNull] string fullyQualifiedName);
    }
}
