using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
	/// <summary>
	/// Declaration of an array type
	/// </summary>
	[DebuggerDisplay("ARRAY {Name}")]
	internal class ArrayTypeDeclaration : TypeDeclaration, IArrayTypeDeclaration
	{
		/// <summary>
		/// The constructor does not check the dimension count against this limit.
		/// </summary>
		public const int MaxDimensionCount = 6;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArrayTypeDeclaration"/> class
		/// </summary>
		public ArrayTypeDeclaration([NotNull] IScope parentScope, [NotNull] ISymbol symbol, [NotNull] Location declarationLocation,
			[NotNull] IReadOnlyList<IDimension> dimensions, [NotNull] ISemanticTypeAccess elementType, [CanBeNull] ISemanticInitializer initializer = null,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(parentScope, symbol, declarationLocation, initializer: initializer, pragmas: pragmas)
		{
			Dimensions = dimensions;
			ElementTypeAccess = elementType;
		}

		/// <summary>
		/// Base children come first, then dimensions in order, then the element type.
		/// </summary>
		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				foreach (var c in base.ChildNodes)
				{
					yield return c;
				}
				foreach (var d in Dimensions)
				{
					yield return d;
				}
				yield return ElementTypeAccess;
			}
		}

		/// <summary>
		/// Gets the kind of the declaration
		/// </summary>
		public override DeclarationKind Kind => DeclarationKind.Array;

		/// <summary>
		/// Gets the generic type of the declaration
		/// </summary>
		public override GenericDataType GenericType => GenericDataType.AnyDerived;

		/// <summary>
		/// Gets the element type of the array
		/// </summary>
		public ISemanticTypeAccess ElementTypeAccess { get; }

		/// <summary>
		/// Gets dimensions of the array
		/// </summary>
		[NotNull]
		public IReadOnlyList<IDimension> Dimensions { get; }

		/// <summary>
		/// Gets a count of elements
		/// </summary>
		public decimal CountOfElements
		{
			// This is the product of the per-dimension counts, e.g. [1..10, 0..2] gives 10 * 3 =
			// 30. With no dimensions it is 1. Decimal keeps large products from overflowing int.
			get
			{
				var count = 1m;
				foreach (var dim in Dimensions)
				{
					count *= dim.CountOfElements;
				}
				return count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is star array
		/// </summary>
		public bool IsArrayStar => Dimensions.Any(d => d.IsStarDimension);

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);

		/// <summary>
		/// Determines if this type can be assigned to the specified type
		/// </summary>
		/// <param name="other">
		/// The destination type of the assignment. For example: <c>x := y</c>.
		/// This method checks if type of variable <c>y</c> is assignable to type of variable <c>x</c>.
		/// Destination type of the assignment is type of variable <c>x</c> in this case.
		/// </param>
		public override bool IsAssignableTo(ITypeDeclaration other)
		{
			// The destination must be an array with the same number of dimensions and an equal
			// element type.
			if (!(other is IArrayTypeDeclaration otherArrayType))
			{
				return false;
			}

			if (Dimensions.Count != otherArrayType.Dimensions.Count)
			{
				return false;
			}

			if (!ElementTypeAccess.Type.IsEqualType(otherArrayType.ElementTypeAccess.Type))
			{
				return false;
			}

			// A star destination accepts any bounds. Otherwise dimensions are compared pairwise
			// with Equals, and bound dimensions then need equal constant integer bounds.
			return otherArrayType.IsArrayStar || Dimensions.SequenceEqual(otherArrayType.Dimensions);
		}
	}
}
