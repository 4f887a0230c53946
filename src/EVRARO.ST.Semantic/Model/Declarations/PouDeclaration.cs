/*
 * Shared base for callable declarations such as the method and method-prototype classes. It holds
 * variables, imports, the instruction list, an optional return type and an access modifier, and it
 * serves as its own local scope. Each subclass fixes the declaration kind through the constructor.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRARO.ST.Semantic.Model.Declarations {
	internal abstract class PouDeclaration : ScopeDeclaration, IPouDeclaration {
		public IReadOnlyList<IVariableDeclaration> Variables { get; set; } = Array.Empty<IVariableDeclaration>();

		public IReadOnlyList<IUsingDirective> Imports { get; private set; } = Array.Empty<IUsingDirective>();

		public ISemanticInstructionList Instructions { get; set; } = SemanticInstructionList.Empty;

		protected PouDeclaration(
			[NotNull] IScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			DeclarationKind declarationKind,
			[CanBeNull] IReadOnlyCollection<IPragma>? pragmas = null

		)
			: base(localScope, symbol, declarationLocation, pragmas) {
			Kind = declarationKind;
		}

		public virtual ISemanticTypeAccess? ReturnTypeAccess { get; set; }

		public override DeclarationKind Kind { get; }

		public bool IsExtern { get; set; } = false;

		public void AddImports(IEnumerable<IUsingDirective> usingDirectives) {
			// Prepends, so newer directives come before earlier ones.
			Imports = usingDirectives.Concat(Imports).ToArray();
		}

		/// <summary>
		/// This explicit implementation makes IDeclaration.Type return the callable type property
		/// below.
		/// </summary>
		ITypeDeclaration IDeclaration.Type => Type;

		public virtual ICallableTypeDeclaration Type { get; set; }

		public IScope LocalScope => this;

		/// <summary>
		/// Null when the containing scope is not a namespace. The method subclasses override this
		/// to reach the namespace through their class or interface.
		/// </summary>
		public override INamespaceDeclaration? ContainingNamespace => ContainingScope as INamespaceDeclaration;

		public AccessModifier AccessModifier { get; set; }

		/// <summary>
		/// Order is the symbol, then the return type only when set, then imports, variables and
		/// instructions. Instructions default to an empty list, so they are yielded even when
		/// empty.
		/// </summary>
		public override IEnumerable<ISemanticNode> ChildNodes {
			get {
				yield return Symbol;

				if (ReturnTypeAccess != null) {
					yield return ReturnTypeAccess;
				}

				foreach (IUsingDirective c in this.Imports) {
					yield return c;
				}

				foreach (var variable in Variables) {
					yield return variable;
				}

				yield return Instructions;
			}
		}
	}
}
