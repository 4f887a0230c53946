/*
 * Models a named value: a typed name whose value comes from an initializer. It always reports
 * itself as declared constant and never as read-only, with no address and no storage modifier. The
 * expression is taken from the initializer once, at construction. Whether it is really constant,
 * and its evaluated value, are worked out from that expression on demand.
 */
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace EVRARO.ST.Semantic.Model.Declarations {
	[DebuggerDisplay("NAMED VALUE {Name} := {Value}")]
	internal class NamedValueDeclaration : Declaration, INamedValueDeclaration {
		public ISemanticExpression? ValueExpression { get; }

		public NamedValueDeclaration(
			[NotNull] IScope scope,
			[NotNull] ISemanticTypeAccess namedValueType,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[NotNull] ISemanticInitializer initializer,
			[CanBeNull] IReadOnlyCollection<IPragma>? pragmas = null
		)
			: base(scope, symbol, declarationLocation, pragmas) {
			TypeAccess = namedValueType;
			Initializer = initializer;

			// Must run after Initializer is assigned, because DetermineValue reads it; run
			// earlier, the cast would see null and ValueExpression would stay null.
			ValueExpression = DetermineValue();
		}

		public override IEnumerable<ISemanticNode> ChildNodes {
			get {
				yield return Symbol;
				yield return Initializer;
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

		public override DeclarationKind Kind => DeclarationKind.NamedValue;

		/// <summary>
		/// Casts the parent of the containing scope, so a named value is expected to sit one level
		/// below a namespace; a non-namespace parent throws InvalidCastException.
		/// </summary>
		public override INamespaceDeclaration ContainingNamespace => (INamespaceDeclaration)ContainingScope.Parent;

		public override ITypeDeclaration Type => TypeAccess.Type;

		public ISemanticTypeAccess TypeAccess { get; }

		public IDirectAccess? Address => null;

		public ISemanticInitializer Initializer { get; }

		public StorageModifier StorageModifier => StorageModifier.None;

		/// <summary>
		/// False whenever the initializer is not a plain expression initializer, because
		/// ValueExpression is then null.
		/// </summary>
		public bool IsConstant => ValueExpression?.IsConstant ?? false;

		public bool IsDeclaredConstant => true;

		public bool IsDeclaredReadOnly => false;

		/// <summary>
		/// Non-constant values throw. For constant ones, a failed evaluation comes back as a
		/// NotConstant result rather than an exception.
		/// </summary>
		public IExpressionEvalResult Value {
			get {
				if (!IsConstant) {
					throw new InvalidOperationException("Can not evaluate non constant expression");
				}

				if (ConstantEvaluator.SafeTryGetValue(ValueExpression!, out var value)) {
					return value;
				}

				return new ConstantEvaluationResult(ValueExpression!, ExpressionEvalError.NotConstant);
			}
		}

		[CanBeNull]
		private ISemanticExpression? DetermineValue() {
			// Any other initializer form yields null.
			return (Initializer as ISemanticInitializerExpression)?.Expression;
		}
	}
}
