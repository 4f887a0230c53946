/*
 * Node for a subrange with a required lower bound and an optional upper bound; both bounds can be
 * replaced after construction.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticSubrange : SemanticNode, ISemanticSubrange
    {
        [NotNull]
        public ISemanticExpression Lower { get; set; }

        [CanBeNull]
        public ISemanticExpression Upper { get; set; }


        /// <summary>
        /// Note the parameter order: the location sits between the lower and upper bounds.
        /// </summary>
        public SemanticSubrange(
            [NotNull] ISemanticExpression lower,
            [NotNull] Location location,
            [CanBeNull] ISemanticExpression upper)
            : base(location)
        {
            // Only the lower bound is checked; passing a null upper bound leaves the subrange with
            // a single bound.
            Lower = lower ?? throw new ArgumentNullException(nameof(lower));
            Upper = upper;
        }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Lower;
                // A missing upper bound is left out, so a subrange with one bound reports a single
                // child.
                if (Upper != null)
                    yield return Upper;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
