/*
 * Models a namespace as both a declaration and its own scope. It records member declarations in
 * the order they are added, keeps its imported using directives, and tells whether it lies above
 * or below another namespace in the scope hierarchy. Two namespace declarations are equal when
 * their scopes are equal, and the hash code follows the scope so that hashing agrees with
 * equality.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace EVRARO.ST.Semantic.Model.Declarations {
	[DebuggerDisplay("NAMESPACE {Name}")]
	internal sealed class NamespaceDeclaration : ScopeDeclaration, INamespaceDeclaration {
		/// <summary>
		/// Holds members in insertion order for ChildNodes. Add also forwards each one to the base
		/// scope, so both views get every member.
		/// </summary>
		[NotNull]
		[ItemNotNull]
		private readonly List<IDeclaration> declarations = new List<IDeclaration>();

		public IReadOnlyList<IUsingDirective> Imports { get; private set; } = Array.Empty<IUsingDirective>();

		public NamespaceDeclaration(
			[NotNull] IScope namespaceScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation
		)
			: base(namespaceScope, symbol, declarationLocation) {
		}

		public IScope LocalScope => this;

		public void AddImports(IEnumerable<IUsingDirective> usingDirectives) {
			// Prepends the new batch, so the latest directives come first.
			Imports = usingDirectives.Concat(Imports).ToArray();
		}

		public IReadOnlyCollection<IDeclaration> Declarations => declarations;

		/// <summary>
		/// Strict relation: a namespace is never above itself, and a null argument throws before
		/// any comparison.
		/// </summary>
		public bool IsAbove(INamespaceDeclaration otherNamespace) {
			if (otherNamespace == null) {
				throw new ArgumentNullException(nameof(otherNamespace));
			}

			if (this == otherNamespace) {
				return false;
			}

			return otherNamespace.LocalScope.IsDescendentOf(this.LocalScope);
		}

		/// <summary>
		/// Mirror of IsAbove: true only when this namespace's scope descends from the other's, and
		/// false for the same instance.
		/// </summary>
		public bool IsBelow(INamespaceDeclaration otherNamespace) {
			if (otherNamespace == null) {
				throw new ArgumentNullException(nameof(otherNamespace));
			}

			if (this == otherNamespace) {
				return false;
			}

			return this.LocalScope.IsDescendentOf(otherNamespace.LocalScope);
		}

		public override IEnumerable<ISemanticNode> ChildNodes {
			get {
				yield return Symbol;

				foreach (IUsingDirective c in Imports) {
					yield return c;
				}

				foreach (var d in declarations) {
					yield return d;
				}
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

		public override void Add(IDeclaration declaration) {
			declarations.Add(declaration);
			base.Add(declaration);
		}

		public override DeclarationKind Kind => DeclarationKind.Namespace;

		public override INamespaceDeclaration? ContainingNamespace => Parent as INamespaceDeclaration;

		/// <summary>
		/// Null is never equal and the same reference always is. Two NamespaceDeclaration instances
		/// compare by scope, so separate objects sharing a scope are equal, while other declaration
		/// kinds defer to the base.
		/// </summary>
		public override bool Equals(IDeclaration? other) {
			if (other == null) {
				return false;
			}

			if (this == other) {
				return true;
			}

			if (other is NamespaceDeclaration otherDeclaration) {
				return Scope.Equals(otherDeclaration.Scope);
			}

			return base.Equals(other);
		}

		/// <summary>
		/// Hashes by scope to match the scope-based equality above.
		/// </summary>
		public override int GetHashCode() {
			return Scope.GetHashCode();
		}
	}
}
