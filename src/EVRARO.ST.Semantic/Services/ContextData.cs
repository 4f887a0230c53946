/*
 * Bundles the scope and namespace a semantic lookup runs in into one immutable value.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;

namespace EVRARO.ST.Semantic.Services
{
    public readonly struct ContextData
    {
        [NotNull]
        internal IScope LocalScope { get; }
        [NotNull]
        internal INamespaceDeclaration LocalNamespace { get; }

        /// <summary>
        /// The default struct value leaves both properties null; only this constructor assigns
        /// them.
        /// </summary>
        public ContextData([NotNull] IScope localScope, [NotNull] INamespaceDeclaration localNamespace)
        {
            LocalScope = localScope;
            LocalNamespace = localNamespace;
        }
    }
}
