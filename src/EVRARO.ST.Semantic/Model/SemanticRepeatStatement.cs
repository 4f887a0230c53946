/*
 * Node for a REPEAT loop that holds a condition and a body instruction list, and is also exposed
 * as a conditional instruction list. The condition can be replaced after construction; the body
 * cannot.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticRepeatStatement : SemanticNode, ISemanticRepeatStatement, IConditionalInstructionList
    {
        public SemanticRepeatStatement(
            [NotNull] ISemanticExpression condition,
            [NotNull] ISemanticInstructionList instructions,
            [NotNull] Location location)
            : base(location)
        {
            // Both the condition and the body are required; a null value throws at construction.
            Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            Instructions = instructions ?? throw new ArgumentNullException(nameof(instructions));
        }

        [NotNull]
        public ISemanticExpression Condition { get; set; }

        [NotNull]
        public ISemanticInstructionList Instructions { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // The condition is listed first and the body second, and traversals see them in
                // that order.
                yield return Condition;
                yield return Instructions;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
