using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
	/// <summary>
	/// Represents dimension of an array together with its lower and upper bounds
	/// </summary>
	internal class BoundDimension : SemanticNode, IDimension
	{
		public BoundDimension([NotNull] Location location, [NotNull] ISemanticExpression lowerBound,
			[NotNull] ISemanticExpression upperBound)
			: base(location)
		{
			// Null bounds are rejected here, so later members never check for them.
			LowerBound = lowerBound ?? throw new ArgumentNullException(nameof(lowerBound));
			UpperBound = upperBound ?? throw new ArgumentNullException(nameof(upperBound));
		}

		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return LowerBound;
				yield return UpperBound;
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);

		/// <summary>
		/// Gets a lower bound of the dimension
		/// </summary>
		[NotNull]
		public ISemanticExpression LowerBound { get; }

		/// <summary>
		/// This is evaluated on every read. Equals checks AreBoundsConstantInteger before reading
		/// either value.
		/// </summary>
		public decimal LowerBoundValue => LowerBound.GetValue<decimal>();

		/// <summary>
		/// Gets an upper bound of the dimension
		/// </summary>
		[NotNull]
		public ISemanticExpression UpperBound { get; }

		/// <summary>
		/// CountOfElements below counts both ends: 1..10 gives 10 and 0..0 gives 1. An upper bound
		/// below the lower gives zero or less.
		/// </summary>
		public decimal UpperBoundValue => UpperBound.GetValue<decimal>();


		/// <summary>
		/// Gets a count of elements
		/// </summary>
		public decimal CountOfElements => UpperBoundValue - LowerBoundValue + 1;

		/// <summary>
		/// Both bounds must be constant, typed as ANY_INT, and actually evaluable. Short-circuiting
		/// means evaluation is only tried after the cheaper checks pass.
		/// </summary>
		public bool AreBoundsConstantInteger
		{
			get
			{
				return
					LowerBound.IsConstant && UpperBound.IsConstant &&
					LowerBound.Type.IsOfGenericType(GenericDataType.AnyInt) &&
					UpperBound.Type.IsOfGenericType(GenericDataType.AnyInt) &&
					LowerBound.TryGetValue(out _) &&
					UpperBound.TryGetValue(out _);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this dimension is a star dimension
		/// </summary>
		public bool IsStarDimension => false;

		/// <summary>
		/// Dimensions whose bounds are not constant integers are unequal to any other instance.
		/// Only the reference check in Equals(object) can make them equal.
		/// </summary>
		protected bool Equals(BoundDimension other)
		{
			return AreBoundsConstantInteger && other.AreBoundsConstantInteger &&
				LowerBoundValue.Equals(other.LowerBoundValue) &&
				UpperBoundValue.Equals(other.UpperBoundValue);
		}

		/// <summary>
		/// This goes through Equals(object), so a dimension of any other class is never equal.
		/// </summary>
		public bool Equals(IDimension other) => Equals((object)other);

		public override bool Equals(object obj)
		{
			if (obj is null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The runtime type must match exactly; a subclass never equals this class.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((BoundDimension)obj);
		}

		/// <summary>
		/// Equality depends on evaluated bound values. A constant hash keeps equal dimensions in
		/// the same bucket, at the cost of all of them colliding.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
	}
}
