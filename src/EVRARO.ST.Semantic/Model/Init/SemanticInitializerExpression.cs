/*
 * Semantic tree node that wraps a single expression used as an initializer. The expression is
 * required, is the node's only child, and the node reaches visitors through their matching Visit
 * overload.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
	internal class SemanticInitializerExpression : SemanticNode, ISemanticInitializerExpression
	{
		public SemanticInitializerExpression([NotNull] ISemanticExpression expression, [NotNull] Location location) : base(location)
		{
			Expression = expression ?? throw new ArgumentNullException(nameof(expression));
		}

		public ISemanticExpression Expression { get; }

		/// <inheritdoc />
		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				// Exactly one child is produced, so traversals always reach the wrapped
				// expression.
				yield return Expression;
			}
		}
		/// <inheritdoc />
		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
	}
}
