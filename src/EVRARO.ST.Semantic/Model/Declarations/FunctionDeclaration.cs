/*
 * Models a function as a POU of kind Function. Apart from visitor dispatch, all of its state and
 * behaviour come from PouDeclaration.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("FUNCTION {Name}")]
	internal sealed class FunctionDeclaration : PouDeclaration, IFunctionDeclaration
	{
		internal FunctionDeclaration(
			[NotNull] IScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(localScope, symbol, declarationLocation, DeclarationKind.Function, pragmas)
		{
		}

		/// <summary>
		/// Routes to the visitor's overload for functions.
		/// </summary>
		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }
	}
}
