/*
 * Pairs a condition expression with the instruction block it guards, as one semantic tree node.
 * Both parts are required at construction, where a null for either throws ArgumentNullException.
 * Tree walks see the condition before the instructions, and visitors reach the node through
 * Accept.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class ConditionalInstructionList : SemanticNode, IConditionalInstructionList
    {
        public ConditionalInstructionList(
            [NotNull] ISemanticExpression condition,
            [NotNull] ISemanticInstructionList codeBlock,
            Location location)
            : base(location)
        {
            Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            Instructions = codeBlock ?? throw new ArgumentNullException(nameof(codeBlock));
        }

        /// <summary>
        /// Condition can be replaced after construction, and this setter takes any value.
        /// Instructions stays fixed to the block given to the constructor.
        /// </summary>
        public ISemanticExpression Condition { get; set; }

        public ISemanticInstructionList Instructions { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Condition;
                yield return Instructions;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);
    }
}
