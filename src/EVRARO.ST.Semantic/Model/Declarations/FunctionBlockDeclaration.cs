/*
 * Models a function block as a POU that is also its own type. Its type behaviour is delegated to
 * FunctionBlockType, a structured type assigned after construction, while it reports no extended
 * types or interfaces and refuses literals. Return value, this, parameters and signature are
 * forwarded to the Type property inherited from the base class. Equality and assignability compare
 * only against other function blocks through their block types.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	[DebuggerDisplay("FUNCTION_BLOCK {Name}")]
	internal sealed class FunctionBlockDeclaration : PouDeclaration, IFunctionBlockDeclaration
	{
		internal FunctionBlockDeclaration(
			[NotNull] IScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(localScope, symbol, declarationLocation, DeclarationKind.FunctionBlock, pragmas)
		{
		}

		/// <summary>
		/// Must be set before GenericType, IsOfGenericType, Initializer or IsEqualType is used;
		/// while it is null those members throw NullReferenceException.
		/// </summary>
		public IStructuredTypeDeclaration FunctionBlockType { get; set; }

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }

		/// <summary>
		/// Explicit implementation: seen through IDeclaration, a function block's type is the block
		/// itself.
		/// </summary>
		ITypeDeclaration IDeclaration.Type => this;

		public IReadOnlyCollection<ISemanticTypeAccess> ExtendedTypeAccesses => System.Array.Empty<ISemanticTypeAccess>();

		public IReadOnlyCollection<ISemanticTypeAccess> ImplementedInterfaces => System.Array.Empty<ISemanticTypeAccess>();

		public GenericDataType GenericType => FunctionBlockType.GenericType;

		public bool IsOfGenericType(GenericDataType genericType) => FunctionBlockType.IsOfGenericType(genericType);

		public ISemanticInitializer Initializer => FunctionBlockType.Initializer;

		public bool Extends(ITypeDeclaration type) => false;

		public bool Implements(IInterfaceDeclaration @interface) => false;

		/// <summary>
		/// Two blocks are equal types when they are the same object or their block types compare
		/// equal; any other kind of type is never equal.
		/// </summary>
		public bool IsEqualType(ITypeDeclaration other) =>
			(ReferenceEquals(this, other)) ||
			(other is FunctionBlockDeclaration otherFunctionBlock && FunctionBlockType.IsEqualType(otherFunctionBlock.FunctionBlockType));

		/// <summary>
		/// Assignability is plain equality, so a function block converts to no other type.
		/// </summary>
		public bool IsAssignableTo(ITypeDeclaration other) => IsEqualType(other);

		/// <summary>
		/// Always throws, naming the block's fully qualified name in the message.
		/// </summary>
		public T GetLiteralValue<T>(string literal) =>
			throw new System.NotSupportedException($"There is no literal representation for '{FullyQualifiedName}' types.");

		public IReadOnlyCollection<ITypeDeclaration> GetAllExtendedTypes() => System.Array.Empty<ITypeDeclaration>();

		public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfaces() => System.Array.Empty<IInterfaceDeclaration>();

		public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfacesUniquely() => System.Array.Empty<IInterfaceDeclaration>();

		public IPouDeclaration PouDeclaration => this;

		public IVariableDeclaration Return => Type.Return;

		public IVariableDeclaration This => Type.This;

		public IReadOnlyList<IVariableDeclaration> Parameters => Type.Parameters;

		public bool HasParameter(IDeclaration parameter) => Type.HasParameter(parameter);

		public IVariableDeclaration GetParameter(string name) => Type.GetParameter(name);

		public string GetPrintableSignature() => Type.GetPrintableSignature();
	}
}
