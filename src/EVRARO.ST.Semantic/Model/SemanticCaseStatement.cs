/*
 * Models a whole CASE statement: the selector expression, the ordered branch selections and an
 * optional ELSE instruction list. ChildNodes gives them to tree walkers in source order, and
 * Accept passes the node to the visitor's matching overload.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticCaseStatement : SemanticNode, ISemanticCaseStatement
    {
        public SemanticCaseStatement([NotNull] ISemanticExpression caseSelector, [NotNull] IEnumerable<ISemanticCaseSelection> caseSelections, [NotNull] Location location, [CanBeNull] ISemanticInstructionList elseInstructionList = null)
            : base(location)
        {
            CaseSelector = caseSelector ?? throw new ArgumentNullException(nameof(caseSelector));
            CaseSelections = caseSelections ?? throw new ArgumentNullException(nameof(caseSelections));
            ElseInstructionList = elseInstructionList;
        }

        /// <summary>
        /// The public setter lets the selector be replaced after construction, and the
        /// constructor's null check does not cover such later assignments.
        /// </summary>
        public ISemanticExpression CaseSelector { get; set; }
        public IEnumerable<ISemanticCaseSelection> CaseSelections { get; }
        public ISemanticInstructionList ElseInstructionList { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return CaseSelector;

                foreach (ISemanticCaseSelection caseSelection in CaseSelections)
                {
                    yield return caseSelection;
                }

                // A missing ELSE branch is stored as null, so it is skipped rather than yielded as
                // a null child.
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
