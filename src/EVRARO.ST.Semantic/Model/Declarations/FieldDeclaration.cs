/*
 * Models a field of a structured type: its type access, optional direct address, settable
 * initializer and storage modifier, with access defaulting to protected. Constancy needs both a
 * CONSTANT storage modifier and an expression initializer that the constant evaluator can compute.
 * The namespace comes from the containing declaration. Children are the symbol, the type access,
 * then the initializer if one is present.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("{Name}:{TypeAccess.TypeSymbol.Name}")]
	internal sealed class FieldDeclaration : Declaration, IFieldDeclaration
	{
		public AccessModifier AccessModifier { get; set; } = AccessModifier.Protected;

		internal FieldDeclaration(
			[NotNull] IScope containingScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[NotNull] ISemanticTypeAccess type,
			[CanBeNull] IDirectAccess address,
			[CanBeNull] ISemanticInitializer initializer = null,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(containingScope, symbol, declarationLocation, pragmas)
		{
			TypeAccess  = type;
			Address     = address;
			Initializer = initializer;
		}

		public ISemanticTypeAccess TypeAccess { get; }

		public IDirectAccess Address { get; }

		public ISemanticInitializer Initializer { get; set; }

		public StorageModifier StorageModifier { get; set; }

		/// <summary>
		/// Recomputed on each read because Initializer and StorageModifier are settable. Example:
		/// declared constant with an expression that evaluates gives true; declared constant with
		/// no initializer or a non-expression one gives false.
		/// </summary>
		public bool IsConstant =>
			IsDeclaredConstant &&
			Initializer is ISemanticInitializerExpression initializer &&
			ConstantEvaluator.SafeTryGetValue(initializer.Expression, out _);

		public bool IsDeclaredConstant => StorageModifier == StorageModifier.Constant;

		public bool IsDeclaredReadOnly => false;

		/// <summary>
		/// Assumes the containing scope is itself a declaration; the cast throws
		/// InvalidCastException otherwise.
		/// </summary>
		public override INamespaceDeclaration ContainingNamespace =>
			((IDeclaration)ContainingScope).ContainingNamespace;

		public override Types.ITypeDeclaration Type => TypeAccess.Type;

		public override DeclarationKind Kind => DeclarationKind.Field;

		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return Symbol;
				yield return TypeAccess;

				if (Initializer != null)
					yield return Initializer;
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }
	}
}
