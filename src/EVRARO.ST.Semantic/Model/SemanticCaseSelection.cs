/*
 * Represents one branch of a CASE statement as a semantic tree node: the subranges that select the
 * branch and the instruction list that runs when one of them matches. Both are checked for null at
 * construction and exposed to tree walkers through ChildNodes.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticCaseSelection : SemanticNode, ISemanticCaseSelection
    {
        public SemanticCaseSelection([NotNull] [ItemNotNull] IReadOnlyList<ISemanticSubrange> caseList, [NotNull] Location location, [NotNull] ISemanticInstructionList instructions)
            : base(location)
        {
            CaseList = caseList ?? throw new ArgumentNullException(nameof(caseList));
            Instructions = instructions ?? throw new ArgumentNullException(nameof(instructions));
        }

        public IReadOnlyList<ISemanticSubrange> CaseList { get; }
        public ISemanticInstructionList Instructions { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // Subranges come first, in list order, and the instruction list comes last; an
                // empty case list yields only the instructions.
                foreach (ISemanticSubrange subrange in CaseList)
                {
                    yield return subrange;
                }

                yield return Instructions;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }
    }
}
