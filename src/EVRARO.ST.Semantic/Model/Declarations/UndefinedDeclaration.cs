/*
 * Supplies one shared placeholder declaration with no location, no children and no namespace. The
 * static constructor builds it in the empty scope together with an undefined symbol that points
 * back to it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("Undefined")]
	internal sealed class UndefinedDeclaration : Declaration
	{
		public static IDeclaration Instance { get; }


		static UndefinedDeclaration()
		{
			var undefinedSymbol = new UndefinedSymbol();
			Instance = new UndefinedDeclaration(undefinedSymbol);
			// The symbol is linked after construction because the declaration needs the symbol
			// first, which closes the cycle.
			undefinedSymbol.Declaration = Instance;
		}


		public override IEnumerable<ISemanticNode> ChildNodes { get; } = Enumerable.Empty<ISemanticNode>();

		private UndefinedDeclaration([NotNull] ISymbol symbol)
			: base(EmptyScope.Instance, symbol, Location.None, null)
		{
		}

		public override DeclarationKind Kind => DeclarationKind.Undefined;
		public override INamespaceDeclaration ContainingNamespace => null;

		/// <summary>
		/// Visitors are never called for this placeholder.
		/// </summary>
		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
		{
		}
	}
}
