/*
 * Models a class: a structured type that extends at most one other type and implements interfaces,
 * and also holds using directives and methods. The constructor turns the optional base type into a
 * zero- or one-element array for the base class, and ExtendedType reads that single entry back.
 * Child nodes come as the base class's children, then imports, then methods. Assignability is
 * checked by reference identity first, then through interface implementation on the class or its
 * base chain, and otherwise falls back to type equality.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("CLASS {Name}")]
	internal sealed class ClassDeclaration : StructuredTypeDeclaration, IClassDeclaration
	{
		public IReadOnlyList<IUsingDirective> Imports { get; private set; } = System.Array.Empty<IUsingDirective>();

		public IReadOnlyList<IMethodDeclaration> Methods { get; set; } = System.Array.Empty<IMethodDeclaration>();

		public ClassDeclaration(
			[NotNull] IEditableScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			ClassModifier classModifier = ClassModifier.None,
			[CanBeNull] ISemanticTypeAccess extendedType = null,
			[CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> implementedTypes = null,
			[CanBeNull] ISemanticInitializer initializer = null,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(
				localScope,
				symbol,
				declarationLocation,
				extendedType != null
					? new[] {extendedType}
					: System.Array.Empty<ISemanticTypeAccess>(),
				implementedTypes,
				initializer,
				pragmas
			)
		{
			ClassModifier = classModifier;
		}

		public ClassModifier ClassModifier { get; }

		/// <summary>
		/// The constructor passes at most one extended type access, so SingleOrDefault yields it or
		/// null; the as cast also gives null when that type is not a class.
		/// </summary>
		public IClassDeclaration ExtendedType =>
			(ExtendedTypeAccesses.SingleOrDefault()?.Type as IClassDeclaration);

		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				foreach (var node in base.ChildNodes)
				{
					yield return node;
				}

				foreach (var import in Imports)
				{
					yield return import;
				}

				foreach (var method in Methods)
				{
					yield return method;
				}
			}
		}

		public override DeclarationKind Kind => DeclarationKind.Class;

		/// <summary>
		/// Looks only in this class's own scope with a local lookup; methods of a base class are
		/// reached through GetMethodsFromExtendedTypes.
		/// </summary>
		public IEnumerable<IMethodDeclaration> GetAllMethods() => Scope.GetDeclarations(LookupStrategy.Local).OfType<IMethodDeclaration>();

		/// <summary>
		/// Reaches one level up only, into the direct base class's local scope; with no base class
		/// it returns an empty array.
		/// </summary>
		public IEnumerable<IMethodDeclaration> GetMethodsFromExtendedTypes() => ExtendedType?.LocalScope.GetDeclarations(LookupStrategy.Local).OfType<IMethodDeclaration>() ?? System.Array.Empty<IMethodDeclaration>();

		/// <summary>
		/// New directives go before the existing ones; for example, holding [A] and adding [B, C]
		/// gives [B, C, A].
		/// </summary>
		public void AddImports(IEnumerable<IUsingDirective> usingDirectives) =>
			Imports = usingDirectives.Concat(Imports).ToArray();

		public override GenericDataType GenericType => GenericDataType.AnyDerived;

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }

		public override bool IsAssignableTo(ITypeDeclaration other)
		{
			if (ReferenceEquals(other, this))
				return true;

			// Recursion through each base type's IsAssignableTo walks up the extension chain, so
			// an interface implemented by a grandparent also counts.
			if (other is IInterfaceDeclaration interfaceDeclaration)
				return Implements(interfaceDeclaration) ||
				       ExtendedTypeAccesses.Any(t => t.Type.IsAssignableTo(other));

			return IsEqualType(other);
		}
	}
}
