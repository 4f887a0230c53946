/*
 * Models a method signature declared inside an interface. It uses public access, and its namespace
 * is taken from the interface that contains it.
 */
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics;

namespace EVRARO.ST.Semantic.Model.Declarations {
	[DebuggerDisplay("PROTO METHOD {FullyQualifiedName}")]
	internal sealed class MethodPrototypeDeclaration : PouDeclaration, IMethodPrototypeDeclaration {
		public MethodPrototypeDeclaration(
			[NotNull] IScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull] IReadOnlyCollection<IPragma>? pragmas = null
		)
			: base(localScope, symbol, declarationLocation, DeclarationKind.MethodPrototype, pragmas) {
			// Prototypes start public, whereas class methods in MethodDeclaration start protected.
			AccessModifier = AccessModifier.Public;
		}

		public override INamespaceDeclaration ContainingNamespace => ContainingInterface.ContainingNamespace;

		/// <summary>
		/// The cast throws InvalidCastException when the containing scope is not an interface, and
		/// ContainingNamespace depends on it.
		/// </summary>
		public IInterfaceDeclaration ContainingInterface => (IInterfaceDeclaration)ContainingScope;

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
	}
}
