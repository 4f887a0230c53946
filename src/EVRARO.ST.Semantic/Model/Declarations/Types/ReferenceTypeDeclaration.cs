using System;
using System.Collections.Generic;
using System.Diagnostics;
using AX.Text;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a reference type.
    /// </summary>
    [DebuggerDisplay("{FullyQualifiedName}")]
    internal class ReferenceTypeDeclaration : TypeDeclaration, IReferenceTypeDeclaration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceTypeDeclaration"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">Throws when <paramref name="parentScope"/> or <paramref name="symbol"/> or <paramref name="declarationLocation"/> or <paramref name="referencedType"/>is <see langword="null"/>.</exception>
        public ReferenceTypeDeclaration(
            [NotNull] IScope parentScope,
            [NotNull] ISymbol symbol,
            [NotNull] Location declarationLocation,
            [NotNull] ISemanticTypeAccess referencedType,
            [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null) : base(
                parentScope,
                symbol,
                declarationLocation,
                pragmas: pragmas) =>
            ReferencedType = referencedType;

        /// <summary>
        /// The base children come first and the referenced type comes last, which is the order
        /// visitors and descendant walks see.
        /// </summary>
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                foreach (var childNode in base.ChildNodes)
                {
                    yield return childNode;
                }

                // ReferencedType is required by the constructor, so it is never skipped here.
                yield return ReferencedType;
            }
        }

        /// <summary>
        /// Determines whether this type is the same type as the <paramref name="other" /> type.
        /// </summary>
        public override bool IsEqualType(ITypeDeclaration other)
        {
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // Two reference types are equal when their targets are equal, compared through the
            // target's own IsEqualType, so nested references compare all the way down.
            if (other is IReferenceTypeDeclaration referenceType)
            {
                return referenceType.ReferencedType.Type.IsEqualType(ReferencedType.Type);
            }

            return false;
        }

        /// <summary>
        /// Determines whether assignment of this type to the <paramref name="other" /> type is possible.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if assignment is possible; otherwise <c>false</c></returns>
        public override bool IsAssignableTo(ITypeDeclaration other)
        {
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // A target equal to the NULL type singleton always accepts this reference.
            if (other.Equals(NullTypeDeclaration.Instance))
            {
                return true;
            }

            // This tests the concrete class, unlike IsEqualType, which tests the interface; other
            // IReferenceTypeDeclaration implementations give false here.
            if (!(other is ReferenceTypeDeclaration otherReference))
            {
                return false;
            }

            var thisReferencedType  = ReferencedType.Type;
            var otherReferencedType = otherReference.ReferencedType.Type;

            // A class target is accepted when the class is assignable to, or extends, the other
            // target. An array target follows the array's own rule, and any other target needs an
            // exact type match.
            switch (thisReferencedType)
            {
                case IClassDeclaration _:
                    return thisReferencedType.IsAssignableTo(otherReferencedType)
                        || thisReferencedType.Extends(otherReferencedType);

                case IArrayTypeDeclaration _:
                    return thisReferencedType.IsAssignableTo(otherReferencedType);

                default:
                    return thisReferencedType.IsEqualType(otherReferencedType);
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        public override DeclarationKind Kind => DeclarationKind.ReferenceType;

        /// <summary>
        /// Gets the <see cref="GenericDataType"/>.
        /// </summary>
        public override GenericDataType GenericType => GenericDataType.AnyReference;

        public ISemanticTypeAccess ReferencedType { get; }

        /// <summary>
        /// Is this a reference to array_star?
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this is a reference to <c>array_star</c>; otherwise, <see langword="false" />.
        /// </value>
        public bool IsReferenceToArrayStar =>
            ReferencedType.Type is IArrayTypeDeclaration array && array.IsArrayStar;
    }
}
