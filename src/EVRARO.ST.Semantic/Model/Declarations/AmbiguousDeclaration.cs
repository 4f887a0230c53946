/*
 * Represents a name that resolved to several declarations at once by wrapping the candidates in a
 * placeholder with the empty scope, no location and no children. The private constructor leaves
 * the static factory as the only way to build one. The factory creates an undefined symbol, builds
 * the declaration with it, then points the symbol back at the declaration, so each refers to the
 * other.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("Ambiguous")]
	internal sealed class AmbiguousDeclaration : Declaration, IAmbiguousDeclaration
	{
		[NotNull]
		[ItemNotNull]
		public IReadOnlyCollection<IDeclaration> Declarations { get; }

		[NotNull]
		public static AmbiguousDeclaration GenerateAmbiguousDeclaration([NotNull] [ItemNotNull] IReadOnlyCollection<IDeclaration> declarations)
		{
			var symbol      = new UndefinedSymbol();
			var declaration = new AmbiguousDeclaration(declarations, symbol);
			// The back-reference can only be set here, after construction, because the constructor
			// already needs the symbol.
			symbol.Declaration = declaration;

			return declaration;
		}

		private AmbiguousDeclaration(
			[NotNull] [ItemNotNull] IReadOnlyCollection<IDeclaration> declarations,
			[NotNull] ISymbol symbol
		)
			: base(EmptyScope.Instance, symbol, AX.Text.Location.None, null)
		{
			Declarations = declarations;
		}

		public override IEnumerable<ISemanticNode> ChildNodes { get; } = System.Linq.Enumerable.Empty<ISemanticNode>();

		public override DeclarationKind Kind => DeclarationKind.Ambiguous;

		public override INamespaceDeclaration ContainingNamespace => null;

		/// <summary>
		/// No visitor method is called, so a visitor walking the tree skips this node and its
		/// candidates.
		/// </summary>
		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { }
	}
}
