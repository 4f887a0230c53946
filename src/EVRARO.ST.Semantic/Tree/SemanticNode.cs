/*
 * Abstract base for semantic nodes: it holds a required source location and builds a descendant
 * walk on top of each subclass's ChildNodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using AX.Text;

namespace EVRARO.ST.Semantic.Tree {
	[DebuggerDisplay("{GetType().Name}")]
	internal abstract class SemanticNode : ISemanticNode {
		protected SemanticNode([NotNull] Location location) {
			Location = location ?? throw new ArgumentNullException(nameof(location));
		}

		public Location Location { get; }

		/// <summary>
		/// Lazy pre-order walk that leaves out the node itself. Children B (with child D) and C
		/// yield B, D, C.
		/// </summary>
		public IEnumerable<ISemanticNode> GetDescendentNodes() {
			foreach (var childNode in ChildNodes) {
				yield return childNode;
				foreach (var grandChildNode in childNode.GetDescendentNodes()) {
					yield return grandChildNode;
				}
			}
		}

		public abstract IEnumerable<ISemanticNode> ChildNodes { get; }

		public abstract void Accept<T>(ISemanticNodeVisitor<T> visitor, T data);
	}
}
