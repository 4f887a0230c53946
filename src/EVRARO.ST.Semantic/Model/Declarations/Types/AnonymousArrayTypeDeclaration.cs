/*
 * Describes an array type written inline rather than declared by name. Its name is rebuilt from
 * the dimensions and the element type on every read, and it also serves as the fully qualified
 * name. Type equality is structural: the dimension counts must match, the element types must be
 * equal, and each dimension pair must be either both star or have equal constant integer bounds.
 */
using System.Collections.Generic;
using System.Text;
using EVRARO.ST.Semantic.Model.Declarations.Types;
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
	internal class AnonymousArrayTypeDeclaration : ArrayTypeDeclaration, IAnonymousTypeDeclaration
	{
		public AnonymousArrayTypeDeclaration([NotNull] IScope scope, [NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation, [NotNull] IReadOnlyList<IDimension> dimensions,
			[NotNull] ISemanticTypeAccess elementType, [CanBeNull] ISemanticInitializer initializer = null,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(scope, symbol, declarationLocation, dimensions, elementType, initializer, pragmas)
		{
		}

		/// <summary>
		/// Gets the name of the declaration
		/// </summary>
		public override string Name => BuildArrayTypeName();

		/// <summary>
		/// Gets the fully qualified name of the declaration, which is independent of the file it is declared in
		/// </summary>
		public override string FullyQualifiedName => Name;

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);

		/// <summary>
		/// Determines whether source type has the same meaning as destination type
		/// </summary>
		/// <param name="other">Destination type</param>
		/// <returns>True if types have the same meaning</returns>
		public override bool IsEqualType(ITypeDeclaration other)
		{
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

			// Example: ARRAY [1..10] OF INT against ARRAY [0..9] OF INT passes the count and
			// element checks, then fails here on lower bounds 1 and 0.
			for (var i = 0; i < Dimensions.Count; i++)
			{
				var myDim = Dimensions[i];
				var otherDim = otherArrayType.Dimensions[i];
				if (myDim.IsStarDimension && otherDim.IsStarDimension)
				{
					continue;
				}

				// Bounds that are not constant integers can't be compared, so such a dimension
				// makes the types unequal even if its expressions look identical.
				if (!myDim.AreBoundsConstantInteger || !otherDim.AreBoundsConstantInteger)
				{
					return false;
				}

				if (myDim.LowerBoundValue != otherDim.LowerBoundValue ||
					myDim.UpperBoundValue != otherDim.UpperBoundValue)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Example: dimensions 1..10 and a star, with element type INT, give "ARRAY [1..10, *] OF "
		/// followed by the element type's fully qualified name.
		/// </summary>
		private string BuildArrayTypeName()
		{
			var nameBuilder = new StringBuilder();
			nameBuilder.Append("ARRAY [");
			AppendDimensions();
			nameBuilder.Append("] OF ");
			nameBuilder.Append(ElementTypeAccess.Type.FullyQualifiedName);
			return nameBuilder.ToString();


			void AppendDimensions()
			{
				var first = true;
				foreach (var dim in Dimensions)
				{
					if (!first)
					{
						nameBuilder.Append(", ");
					}
					first = false;

					if (dim.IsStarDimension)
					{
						nameBuilder.Append("*");
					}
					else
					{
						AppendBound(dim.LowerBound);
						nameBuilder.Append("..");
						AppendBound(dim.UpperBound);
					}
				}
			}

			void AppendBound(ISemanticExpression expression)
			{
				if (expression.IsConstant)
				{
					nameBuilder.Append(expression.GetValue<decimal>());
				}
				else
				{
					// A bound that isn't constant prints as "?", so arrays with different
					// non-constant bounds get the same name.
					nameBuilder.Append("?");
				}
			}
		}
	}
}
