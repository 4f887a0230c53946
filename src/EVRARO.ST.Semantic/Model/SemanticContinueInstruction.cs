/*
 * Represents a CONTINUE instruction as a leaf semantic node that carries only its source location,
 * reports no children through a shared empty sequence, and dispatches itself to the visitor.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticContinueInstruction : SemanticNode, ISemanticContinueInstruction
    {
        public SemanticContinueInstruction([NotNull] Location location)
            : base(location)
        {
        }

        public override IEnumerable<ISemanticNode> ChildNodes { get; } = Enumerable.Empty<ISemanticNode>();

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }
    }
}
