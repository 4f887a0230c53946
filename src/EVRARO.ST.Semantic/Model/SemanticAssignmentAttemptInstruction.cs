/*
 * Represents an assignment attempt: a target storage location and the expression whose value is to
 * go there. Tree walks and visitors see the target first, then the value.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticAssignmentAttemptInstruction : SemanticNode, ISemanticAssignmentAttemptInstruction
    {
        public SemanticAssignmentAttemptInstruction(
            [NotNull] ISemanticExpression storageLocation,
            [NotNull] ISemanticExpression expression,
            [NotNull] Location location)
            : base(location)
        {
            StorageLocation = storageLocation;
            Expression = expression;
        }

        /// <summary>
        /// Neither the constructor nor these setters reject null. Both parts can be swapped after
        /// construction, for example when later passes rewrite the tree.
        /// </summary>
        public ISemanticExpression StorageLocation { get; set; }

        public ISemanticExpression Expression { get; set; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return StorageLocation;
                yield return Expression;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);
    }
}
