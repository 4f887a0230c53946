/*
 * Records an imported name path and resolves it, on each read, to the scope it names; its child
 * nodes are the symbols of the path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("using {FullyQualifiedName}")]
	internal class UsingDirective : SemanticNode, IUsingDirective
	{
		internal SemanticQualifiedAccess QualifiedAccess { get; }

		public UsingDirective([NotNull] SemanticQualifiedAccess qualifiedAccess, [NotNull] Location location)
			: base(location)
		{
			QualifiedAccess = qualifiedAccess
				?? throw new ArgumentNullException(nameof(qualifiedAccess));
		}

		/// <summary>
		/// The last symbol of the path is the imported one. An empty path, or a last declaration
		/// that isn't a scope, yields the empty scope instead of null.
		/// </summary>
		public IScope ImportedScope
			=> QualifiedAccess.Symbols.LastOrDefault()?.Declaration as IScope ?? EmptyScope.Instance;

		public IEnumerable<ISymbol> NamespaceSymbols => QualifiedAccess.NamespaceSymbols;
		public string FullyQualifiedName => QualifiedAccess.FullyQualifiedName;
		public override IEnumerable<ISemanticNode> ChildNodes => QualifiedAccess.Symbols;

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);
	}
}
