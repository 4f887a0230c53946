/*
 * Models an interface declaration in the semantic tree. It holds the interface's imported using
 * directives and method prototypes, and exposes them to tree walkers after the base class's own
 * children. It also answers whether it can be assigned to another type declaration. Extended
 * interfaces come in through the constructor and are later filtered out of the base type accesses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations {
	[DebuggerDisplay("INTERFACE {Name}")]
	internal sealed class InterfaceDeclaration : ScopeTypeDeclaration, IInterfaceDeclaration {
		public IReadOnlyList<IUsingDirective> Imports { get; private set; } = Array.Empty<IUsingDirective>();

		public IReadOnlyList<IMethodPrototypeDeclaration> Methods { get; set; } = Array.Empty<IMethodPrototypeDeclaration>();

		public InterfaceDeclaration(
			[NotNull] IEditableScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull][ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess>? extendedInterfaces = null,
			[CanBeNull] ISemanticInitializer? initializer = null,
			[CanBeNull] IReadOnlyCollection<IPragma>? pragmas = null
		)
			: base(localScope, symbol, declarationLocation, extendedInterfaces, null, initializer, pragmas) {
		}

		/// <summary>
		/// Yields the base class's children first, then the imports, then the method prototypes, so
		/// visitors meet them in that order.
		/// </summary>
		public override IEnumerable<ISemanticNode> ChildNodes {
				get {
					foreach (var childNode in base.ChildNodes) {
						yield return childNode;
					}

					foreach (var c in Imports) {
						yield return c;
					}

					foreach (var method in Methods) {
						yield return method;
					}
				}
			}

		public override DeclarationKind Kind => DeclarationKind.Interface;

		/// <summary>
		/// Reads prototypes from the local scope, not from the Methods property, so the result
		/// depends on what was registered in the scope even when the two differ.
		/// </summary>
		public IEnumerable<IMethodPrototypeDeclaration> GetAllMethodPrototypes() {
			return Scope.GetDeclarations(LookupStrategy.Local).OfType<IMethodPrototypeDeclaration>();
		}

		public void AddImports(IEnumerable<IUsingDirective> usingDirectives) {
			// New directives go before existing ones: adding [B] and then [A] leaves Imports as
			// [A, B].
			Imports = usingDirectives.Concat(Imports).ToArray();
		}

		public override GenericDataType GenericType => GenericDataType.AnyInterface;

		/// <summary>
		/// Keeps only accesses whose type resolves to an interface, and Distinct drops repeats when
		/// the same interface is listed twice.
		/// </summary>
		public IEnumerable<IInterfaceDeclaration> ExtendedInterfaces => ExtendedTypeAccesses.Select(e => e.Type).OfType<IInterfaceDeclaration>().Distinct();

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

		/// <summary>
		/// The same instance is always assignable. Another interface is assignable only if this one
		/// extends it, and any other type falls back to type equality.
		/// </summary>
		public override bool IsAssignableTo(ITypeDeclaration other) {
			if (other == this) {
				return true;
			}

			if (other is IInterfaceDeclaration otherInterface) {
				return Extends(otherInterface);
			}

			return IsEqualType(other);
		}
	}
}
