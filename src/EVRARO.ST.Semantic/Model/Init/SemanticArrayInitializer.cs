/*
 * Semantic tree node for an array initializer that holds an ordered list of element initializers.
 * Only the inner initializers are exposed as children, so a tree walk never sees the repetition
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
	internal class SemanticArrayInitializer : SemanticNode, ISemanticArrayInitializer
	{
		public SemanticArrayInitializer([NotNull] IReadOnlyList<ArrayElementInitializer> elementInitializers, [NotNull] Location location) : base(location)
		{
			// A null list throws immediately; an empty list is accepted and simply yields no
			// children.
			ElementInitializers = elementInitializers ?? throw new ArgumentNullException(nameof(elementInitializers));
		}

		/// <inheritdoc />
		public override IEnumerable<ISemanticNode> ChildNodes => ElementInitializers.Select(elementInitializer => elementInitializer.Initializer);

		/// <inheritdoc />
		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

		/// <inheritdoc />
		public IReadOnlyList<ArrayElementInitializer> ElementInitializers { get; }
	}
}
