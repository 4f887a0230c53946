/*
 * Models an IF statement with its condition and THEN body, any number of ELSIF branches held as
 * conditional instruction lists, and an optional ELSE body. ChildNodes yields the condition, the
 * body, each ELSIF branch in list order, and then ELSE if present.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticIfConditionalStatement : SemanticNode, ISemanticIfConditionalStatement
    {
        public SemanticIfConditionalStatement([NotNull] ISemanticExpression condition, [NotNull] ISemanticInstructionList instructions, [NotNull] [ItemNotNull] IList<IConditionalInstructionList> elseIfConditionalInstructionLists, [NotNull] Location location, [CanBeNull] ISemanticInstructionList elseInstructionList = null)
            : base(location)
        {
            Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            Instructions = instructions ?? throw new ArgumentNullException(nameof(instructions));
            // The ELSIF list must not be null but may be empty; because it is a mutable IList,
            // branches can still be added or removed through the property after construction.
            ElseIfConditionalInstructionLists = elseIfConditionalInstructionLists ?? throw new ArgumentNullException(nameof(elseIfConditionalInstructionLists));
            ElseInstructionList = elseInstructionList;
        }

        /// <summary>
        /// Condition has a setter, so it can be replaced after construction without the
        /// constructor's null check.
        /// </summary>
        public ISemanticExpression Condition { get; set; }
        public ISemanticInstructionList Instructions { get; }
        public IList<IConditionalInstructionList> ElseIfConditionalInstructionLists { get; }
        public ISemanticInstructionList ElseInstructionList { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Condition;
                yield return Instructions;

                foreach (IConditionalInstructionList conditionalInstructionList in ElseIfConditionalInstructionLists)
                {
                    yield return conditionalInstructionList;
                }

                if (ElseInstructionList != null)
                {
                    yield return ElseInstructionList;
                }
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }
    }
}
