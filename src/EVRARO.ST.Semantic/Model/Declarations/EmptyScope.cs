/*
 * Singleton null-object scope with no name prefix, no parent and no declarations, flagged as
 * internal. Lookups return empty results or the default, yet they still reject a null name or
 * scope argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	internal class EmptyScope : IScope, IEquatable<IScope>
	{
		private EmptyScope() { }

		public string Name => "EmptyScope";

		public string FullyQualifiedName => Name;

		/// <summary>
		/// An empty string makes Declaration's name builder give child declarations only their own
		/// name, with no leading dot.
		/// </summary>
		public string FullyQualifiedNameExcludingInternals => string.Empty;

		public IScope Parent { get; } = null;

		public bool IsInternal => true;

		public IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy = LookupStrategy.Local) =>
			Enumerable.Empty<IDeclaration>();

		public IEnumerable<T> LookupDeclarations<T>([NotNull] string name, LookupStrategy strategy = LookupStrategy.Local)
			where T : class, IDeclaration =>
			name == null
				? throw new ArgumentNullException(nameof(name))
				: Enumerable.Empty<T>();

		public T LookupDeclaration<T>([NotNull] string name, LookupStrategy strategy = LookupStrategy.Local)
			where T : class, IDeclaration =>
			name == null
				? throw new ArgumentNullException(nameof(name))
				: default;

		/// <summary>
		/// The scope counts as a descendant only of itself, compared by reference.
		/// </summary>
		public bool IsDescendentOf(IScope scope) =>
			scope == null
				? throw new ArgumentNullException(nameof(scope))
				: Equals(scope);

		public int Count => 0;

		public bool Equals(IScope other) => ReferenceEquals(this, other);

		public static IScope Instance { get; } = new EmptyScope();
	}
}
