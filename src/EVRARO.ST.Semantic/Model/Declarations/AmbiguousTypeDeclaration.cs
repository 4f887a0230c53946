/*
 * Placeholder type declaration for a type name that resolved to several candidate types. It is
 * built like the non-type variant: the factory links a fresh undefined symbol and the declaration
 * to each other. The placeholder has the empty scope, no location, no generic category, no
 * namespace and no children.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("Ambiguous Type")]
	internal sealed class AmbiguousTypeDeclaration : TypeDeclaration, IAmbiguousDeclaration
	{
		public IReadOnlyCollection<IDeclaration> Declarations { get; }

		[NotNull]
		public static AmbiguousTypeDeclaration GenerateAmbiguousTypeDeclaration(
			[NotNull] [ItemNotNull] IReadOnlyCollection<ITypeDeclaration> declarations
		)
		{
			var symbol      = new UndefinedSymbol();
			var declaration = new AmbiguousTypeDeclaration(declarations, symbol);
			symbol.Declaration = declaration;

			return declaration;
		}

		private AmbiguousTypeDeclaration(
			[NotNull] [ItemNotNull] IReadOnlyCollection<ITypeDeclaration> declarations,
			[NotNull] ISymbol symbol
		)
			: base(EmptyScope.Instance, symbol, AX.Text.Location.None, null, null, null, null)
		{
			// IReadOnlyCollection is covariant, so the collection of type declarations can be
			// stored as a collection of IDeclaration.
			Declarations = declarations;
		}

		public override IEnumerable<ISemanticNode> ChildNodes { get; } = System.Linq.Enumerable.Empty<ISemanticNode>();

		public override DeclarationKind Kind => DeclarationKind.Ambiguous;

		public override GenericDataType GenericType => GenericDataType.None;

		public override INamespaceDeclaration ContainingNamespace => null;

		/// <summary>
		/// Does not call the visitor, so tree walks pass over ambiguous types silently.
		/// </summary>
		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { }
	}
}
