/*
 * Describes a named scope that sits in a chain of parents, holds declarations and answers lookups
 * by name. Every query method takes a LookupStrategy that defaults to Local. Names come in a plain
 * form, a fully qualified form and a fully qualified variant excluding internals.
 */
namespace EVRARO.ST.Semantic
{
    using System;
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model.Declarations;

    using JetBrains.Annotations;


    /// <summary>
    /// CannotApplyEqualityOperator marks that scopes should be compared through IEquatable Equals,
    /// not with ==.
    /// </summary>
    [PublicAPI]
    [CannotApplyEqualityOperator]
    public interface IScope : IEquatable<IScope>
    {
        [NotNull]
        string Name { get; }

        [NotNull]
        string FullyQualifiedName { get; }

        [NotNull]
        string FullyQualifiedNameExcludingInternals { get; }

        /// <summary>
        /// Null for a scope with no parent, the top of the chain.
        /// </summary>
        [CanBeNull]
        IScope Parent { get; }

        bool IsInternal { get; }

        [NotNull, ItemNotNull]
        IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy = LookupStrategy.Local);

        [NotNull]
        IEnumerable<T> LookupDeclarations<T>([NotNull] string name, LookupStrategy strategy = LookupStrategy.Local)
            where T : class, IDeclaration;

        /// <summary>
        /// Returns null when nothing of type T matches the name, whereas LookupDeclarations returns
        /// a non-null, possibly empty sequence.
        /// </summary>
        [CanBeNull]
        T LookupDeclaration<T>([NotNull] string name, LookupStrategy strategy = LookupStrategy.Local)
            where T : class, IDeclaration;

        bool IsDescendentOf([NotNull] IScope scope);

        int Count { get; }
    }
}
