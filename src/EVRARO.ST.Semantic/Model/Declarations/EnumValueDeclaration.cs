/*
 * Models one value of an enumeration and places it in the enumeration type's local scope. The
 * constructor extracts the expression from an expression initializer once. OrdinalValue evaluates
 * that expression as a decimal only when it reports itself constant, and is zero otherwise. The
 * value is always declared constant, never read-only, and has no address.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("ENUM VALUE {Name} := {OrdinalValue}")]
	internal class EnumValueDeclaration : Declaration, IEnumValueDeclaration
	{
		[CanBeNull]
		private ISemanticExpression ValueExpression { get; }

		public EnumValueDeclaration(
			[NotNull] ISemanticTypeAccess enumType,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[NotNull] ISemanticInitializer initializer,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(enumType.Type.LocalScope, symbol, declarationLocation, pragmas)
		{
			TypeAccess      = enumType;
			Initializer     = initializer;
			// This must come after Initializer is assigned, because DetermineValue reads it; run
			// earlier, it would always return null.
			ValueExpression = DetermineValue();
		}

		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return Symbol;
				yield return Initializer;
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

		public override DeclarationKind Kind => DeclarationKind.EnumerationValue;

		/// <summary>
		/// The containing scope is the enumeration type's local scope, so its parent is cast to a
		/// namespace, and the cast throws if it is anything else.
		/// </summary>
		public override INamespaceDeclaration ContainingNamespace => (INamespaceDeclaration)ContainingScope.Parent;


		public override Types.ITypeDeclaration Type => TypeAccess.Type;


		public ISemanticTypeAccess TypeAccess { get; }

		public IDirectAccess Address => null;


		public ISemanticInitializer Initializer { get; }

		public StorageModifier StorageModifier => StorageModifier.None;

		public bool IsConstant => ValueExpression?.IsConstant ?? false;

		public bool IsDeclaredConstant => true;

		public bool IsDeclaredReadOnly => false;

		/// <summary>
		/// Example: a constant initializer expression 3 gives 3; a non-expression initializer
		/// leaves ValueExpression null, so IsConstant is false and the ordinal is 0.
		/// </summary>
		public decimal OrdinalValue => IsConstant
			? ValueExpression.GetValue<decimal>()
			: decimal.Zero;

		[CanBeNull]
		private ISemanticExpression DetermineValue()
		{
			// Any other initializer kind yields null.
			if (Initializer is ISemanticInitializerExpression expressionInitializer)
				return expressionInitializer.Expression;

			return null;
		}
	}
}
