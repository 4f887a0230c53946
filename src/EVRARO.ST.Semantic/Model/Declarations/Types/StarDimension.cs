using System;
using System.Collections.Generic;
using System.Linq;
using AX.Text;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a star range of an array dimension.
    /// </summary>
    /// <seealso cref="SemanticNode" />
    /// <seealso cref="IDimension" />
    internal class StarDimension : SemanticNode, IDimension
    {
        /// <summary>
        /// A star dimension has no bound expressions; only its source location is kept.
        /// </summary>
        public StarDimension([NotNull] Location location) : base(location)
        {
        }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        /// <value>
        /// There are no child nodes; thus, an empty, non-<c>null</c> collection.
        /// </value>
        public override IEnumerable<ISemanticNode> ChildNodes => Enumerable.Empty<ISemanticNode>();

        /// <inheritdoc />
        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        /// <summary>
        /// Gets the lower bound expression.
        /// </summary>
        public ISemanticExpression LowerBound => null;

        /// <summary>
        /// Gets the lower bound value.
        /// </summary>
        /// <exception cref="InvalidOperationException">Unbound dimensions have no bounds.</exception>
        public decimal LowerBoundValue => throw new InvalidOperationException("Unbound dimension has no lower bound.");


        /// <summary>
        /// Gets the upper bound expression.
        /// </summary>
        public ISemanticExpression UpperBound => null;

        /// <summary>
        /// Gets the upper bound value.
        /// </summary>
        /// <exception cref="InvalidOperationException">Unbound dimensions have no bounds.</exception>
        public decimal UpperBoundValue => throw new InvalidOperationException("Unbound dimension has no upper bound.");

        /// <summary>
        /// Gets the elements count.
        /// </summary>
        /// <exception cref="InvalidOperationException">Unbound dimensions have no element count.</exception>
        public decimal CountOfElements => throw new InvalidOperationException($"Unbound dimension has no element count.");

        /// <summary>
        /// This is always false because there are no bounds. Callers must check this or
        /// IsStarDimension before reading the bound or count values, which throw.
        /// </summary>
        public bool AreBoundsConstantInteger => false;

        /// <summary>
        /// Is this <see cref="IDimension"/> an star dimension?
        /// </summary>
        /// <value>
        /// Always <see langword="true" />.
        /// </value>
        public bool IsStarDimension => true;

        /// <summary>
        /// Determines whether the two <see cref="IDimension" />s are equal.
        /// </summary>
        /// <returns><see langword="true" /> if equals the other.</returns>
        public bool Equals(IDimension other) => Equals((object) other);


        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <returns><see langword="true" /> if the instances are equal; otherwise, <see langword="false" />.</returns>
        public override bool Equals(object obj)
        {
            // Null never equals a star dimension.
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any two instances of the same runtime type are equal whatever their location, so all
            // star dimensions compare as one. A subclass instance never equals a base instance.
            return obj.GetType() == GetType();
        }
        /// <summary>
        /// The hash is a constant so that all instances that compare equal also hash alike.
        /// </summary>
        public override int GetHashCode() => 1;

    }
}
