/*
 * Models a FOR loop: the assignment that gives the start value, the final-value expression, an
 * optional increment expression and the loop body. ChildNodes yields these in that order, and
 * Accept dispatches the node to the visitor.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticForStatement : SemanticNode, ISemanticForStatement
    {
        public SemanticForStatement([NotNull] ISemanticAssignmentInstruction initialValueAssignment, [NotNull] ISemanticExpression finalValueExpression, [CanBeNull] ISemanticExpression incrementExpression, [NotNull] ISemanticInstructionList instructions, [NotNull] Location location)
            : base(location)
        {
            InitialValueAssignment = initialValueAssignment ?? throw new ArgumentNullException(nameof(initialValueAssignment));
            FinalValueExpression = finalValueExpression ?? throw new ArgumentNullException(nameof(finalValueExpression));
            // The increment is optional and may be null; it is stored as given, and ChildNodes
            // skips it when it is absent.
            IncrementExpression = incrementExpression;
            Instructions = instructions ?? throw new ArgumentNullException(nameof(instructions));
        }

        public ISemanticAssignmentInstruction InitialValueAssignment { get; }
        /// <summary>
        /// The final value and the increment have setters, so they can be replaced after
        /// construction; the start assignment and the body cannot.
        /// </summary>
        public ISemanticExpression FinalValueExpression { get; set; }
        public ISemanticExpression IncrementExpression { get; set; }
        public ISemanticInstructionList Instructions { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return InitialValueAssignment;
                yield return FinalValueExpression;

                if (IncrementExpression != null)
                {
                    yield return IncrementExpression;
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
