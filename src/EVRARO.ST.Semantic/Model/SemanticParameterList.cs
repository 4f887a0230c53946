/*
 * Node for a call's parameter assignments that is itself the sequence of those assignments,
 * flagged as formal or not. It provides lookup by name, the resolved variable declarations and the
 * argument expressions. The source sequence is kept as given and enumerated again on each query,
 * so a lazy source is re-evaluated every time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticParameterList : SemanticNode, ISemanticParameterList
    {
        public SemanticParameterList(
            [NotNull, ItemNotNull] IEnumerable<ISemanticParameterAssignment> assignments,
            [NotNull] Location location,
            bool isFormal)
            : base(location)
        {
            // The sequence is stored without a null check or a copy.
            parameterAssignments = assignments;
            IsFormal = isFormal;
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        /// <summary>
        /// The children are the assignments themselves, produced through this list's own
        /// enumerator.
        /// </summary>
        public override IEnumerable<ISemanticNode> ChildNodes => this;

        [NotNull]
        private readonly IEnumerable<ISemanticParameterAssignment> parameterAssignments;

        public IEnumerator<ISemanticParameterAssignment> GetEnumerator() => parameterAssignments.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool IsFormal { get; }

        [CanBeNull]
        public ISemanticParameterAssignment GetParameterAssignmentByName([NotNull] string parameterName)
        {
            if (parameterName is null)
                throw new ArgumentNullException(nameof(parameterName));

            // Linear search with a case-insensitive ordinal comparison; for example, "speed"
            // matches a parameter named SPEED. When names repeat, the first match wins, and null
            // is returned when nothing matches.
            foreach (var assignment in parameterAssignments)
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(assignment.Parameter.Name, parameterName))
                    return assignment;
            }
            return null;
        }

        /// <summary>
        /// Assignments whose parameter declaration is not a variable declaration are skipped, so
        /// the result can be shorter than the list.
        /// </summary>
        [NotNull]
        public IEnumerable<IVariableDeclaration> GetResolvedParameters()
            => parameterAssignments
                .Select(a => a.Parameter.Declaration as IVariableDeclaration)
                .Where(d => d != null);

        /// <summary>
        /// Yields one argument per assignment, in the same order as the assignments.
        /// </summary>
        [NotNull]
        public IEnumerable<ISemanticExpression> GetArguments() => parameterAssignments.Select(a => a.Argument);
    }
}
