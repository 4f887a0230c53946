using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
	/// <summary>
	/// Declaration of a reference type, that was not declared explicitly by the <see cref="ReferenceTypeDeclaration"/>
	/// </summary>
	[DebuggerDisplay("REF_TO {ReferencedType.TypeSymbol.Name}")]
	internal class AnonymousReferenceTypeDeclaration : ReferenceTypeDeclaration, IAnonymousTypeDeclaration
	{
		/// <summary>
		/// Name is built from the referenced type's fully qualified name. Two anonymous references
		/// to the same type therefore share a name, wherever they are declared.
		/// </summary>
		public AnonymousReferenceTypeDeclaration([NotNull] IScope parentScope, [NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation, [NotNull] ISemanticTypeAccess referencedType,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(parentScope, symbol, declarationLocation, referencedType, pragmas)
		{
		}

		/// <summary>
		/// Gets the name of the declaration
		/// </summary>
		public override string Name => "REF_TO " + ReferencedType.Type.FullyQualifiedName;

		/// <summary>
		/// Gets the fully qualified name of the declaration, which is independent of the file it is declared in
		/// </summary>
		public override string FullyQualifiedName => Name;
	}
}
