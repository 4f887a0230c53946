/*
 * Models a method that belongs to a class and relates it to interface prototypes and to methods of
 * other classes. Implementation and override checks all go through one private signature
 * comparison, and only the prototype check also compares return types. The containing class and
 * namespace are derived by casting the containing scope, so the method must sit in a class scope.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Services;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace EVRARO.ST.Semantic.Model.Declarations {
	[DebuggerDisplay("METHOD {FullyQualifiedName}")]
	internal sealed class MethodDeclaration : PouDeclaration, IMethodDeclaration {

		public MethodDeclaration(
			[NotNull] IScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull] IReadOnlyCollection<IPragma>? pragmas = null,
			MethodModifiers methodMods = MethodModifiers.None
		)
			: base(localScope, symbol, declarationLocation, DeclarationKind.Method, pragmas) {
			// Methods start out protected; the settable AccessModifier on the base class can
			// change this afterwards.
			AccessModifier = AccessModifier.Protected;
			MethodModifiers = methodMods;
		}

		public override INamespaceDeclaration ContainingNamespace => ContainingClass.ContainingNamespace;

		public MethodModifiers MethodModifiers { get; }

		/// <summary>
		/// The explicit cast throws InvalidCastException if the containing scope is not a class
		/// declaration.
		/// </summary>
		public IClassDeclaration ContainingClass => (IClassDeclaration)ContainingScope;

		public bool IsImplementationOf(IMethodPrototypeDeclaration prototype) {
			return CompareSignature(prototype, PouSignatureComparer.Options.ConsiderReturn);
		}

		/// <summary>
		/// The modifiers must equal Abstract exactly, and every override condition must also hold.
		/// </summary>
		public bool IsImplementationOf(IMethodDeclaration abstractMethod) {
			return
				abstractMethod.MethodModifiers == EVRARO.ST.Semantic.Model.Declarations.MethodModifiers.Abstract
				&& IsOverrideOf(abstractMethod);
		}

		/// <summary>
		/// All five conditions must hold. The classes differ, this class extends the other's class,
		/// and the signatures match under the default options. This method must not be private, and
		/// the other method's symbol must be accessible from this method's scope and namespace.
		/// </summary>
		public bool IsOverrideOf(IMethodDeclaration otherMethod) {
			return
				!ContainingClass.Equals(otherMethod.ContainingClass)
				&& ContainingClass.Extends(otherMethod.ContainingClass)
				&& CompareSignature(otherMethod)
				&& AccessModifier != AccessModifier.Private
				&& AccessibilityEvaluator.IsAccessibleInContext(otherMethod.Symbol, new ContextData(ContainingScope, ContainingNamespace));
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

		private bool CompareSignature([NotNull] IPouDeclaration other, PouSignatureComparer.Options options = PouSignatureComparer.Options.Default) {
			return new PouSignatureComparer(options).Equals(this, other);
		}
	}
}
