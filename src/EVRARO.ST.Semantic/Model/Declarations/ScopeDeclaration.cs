/*
 * Makes a declaration that is also a scope by wrapping a separate local scope and forwarding the
 * scope members to it. The declaration itself is registered in the local scope's parent, and
 * ContainingScope reports that same parent. Add goes through a cast to IEditableScope, so a
 * read-only wrapped scope fails only when something is added.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Pragmas;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	internal abstract class ScopeDeclaration : Declaration, IEditableScope
	{
		[NotNull]
		protected IScope Scope { get; }


		/// <summary>
		/// Throws rather than returning null, so callers never see a missing containing scope.
		/// </summary>
		[NotNull]
		public override IScope ContainingScope => Parent ??
			throw new InvalidOperationException($"Scope declaration '{Name}' has no parent");


		/// <summary>
		/// A root scope with no parent is rejected with ArgumentException while the base arguments
		/// are evaluated, before the base constructor runs.
		/// </summary>
		protected ScopeDeclaration([NotNull] IScope localScope, [NotNull] EVRARO.ST.Semantic.Symbols.ISymbol symbol,
			[NotNull] Location declarationLocation, [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(localScope.Parent ?? throw new ArgumentException($"Scope {localScope.Name} has no parent scope"),
				symbol, declarationLocation, pragmas)
		{
			Scope = localScope;
		}


		string IScope.FullyQualifiedName => Scope.FullyQualifiedName;
		public virtual string FullyQualifiedNameExcludingInternals => Scope.FullyQualifiedNameExcludingInternals;
		public IScope Parent => Scope.Parent;
		public bool IsInternal => Scope.IsInternal;

		public IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy = LookupStrategy.Local)
			=> Scope.GetDeclarations(strategy);

		public IEnumerable<T> LookupDeclarations<T>(string name, LookupStrategy strategy = LookupStrategy.Local)
			where T : class, IDeclaration => Scope.LookupDeclarations<T>(name, strategy);

		public T LookupDeclaration<T>(string name, LookupStrategy strategy = LookupStrategy.Local)
			where T : class, IDeclaration => Scope.LookupDeclaration<T>(name, strategy);

		public bool IsDescendentOf(IScope scope) => Scope.IsDescendentOf(scope);
		public int Count => Scope.Count;
		public virtual void Add(IDeclaration declaration) => AsEditableScope().Add(declaration);

		/// <summary>
		/// Checked on each call, so a read-only scope is accepted at construction time.
		/// </summary>
		private IEditableScope AsEditableScope()
			=> Scope as IEditableScope  ??
				throw new InvalidOperationException("Scope " + Name + " is readonly");

		/// <summary>
		/// Equality is delegated to the wrapped scope, not decided by this declaration.
		/// </summary>
		public bool Equals(IScope other) => Scope.Equals(other);
	}
}
