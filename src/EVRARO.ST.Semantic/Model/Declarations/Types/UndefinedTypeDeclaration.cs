/*
 * Provides one shared placeholder type declaration, named UNDEFINED, for use where a type cannot
 * be resolved. Its static constructor creates the symbol and the instance together and links them
 * both ways. Most members are explicit interface implementations that answer with empty
 * collections, null or false. The type counts as equal or assignable only to itself, by reference.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types;

[PublicAPI]
public class UndefinedTypeDeclaration : ITypeDeclaration
{
    public static ITypeDeclaration Instance { get; }

    /// <summary>
    /// The symbol is built first, without a declaration, because the private constructor needs it.
    /// Its Declaration is set afterwards to close the cycle, so Instance.Symbol.Declaration returns
    /// Instance itself.
    /// </summary>
    static UndefinedTypeDeclaration()
    {
        var symbol = new UndefinedSymbol();
        Instance = new UndefinedTypeDeclaration(symbol);
        symbol.Declaration = Instance;
    }

    private UndefinedTypeDeclaration([JetBrains.Annotations.NotNull] ISymbol symbol) => Symbol = symbol;

    #region Implementation of IType

    GenericDataType ITypeDeclaration.GenericType => GenericDataType.None;

    /// <summary>
    /// Returns true only for GenericDataType.None, which keeps it consistent with GenericType.
    /// </summary>
    bool ITypeDeclaration.IsOfGenericType(GenericDataType genericType) => genericType == GenericDataType.None;

    IScope ITypeDeclaration.LocalScope => EmptyScope.Instance;

    ISemanticInitializer ITypeDeclaration.Initializer => null;

    /// <summary>
    /// It is never assigned, so it always reads the enum's default value.
    /// </summary>
    AccessModifier ITypeDeclaration.AccessModifier { get; }

    Location ISemanticNode.Location => Location.None;

    IEnumerable<ISemanticNode> ISemanticNode.ChildNodes => Array.Empty<ISemanticNode>();

    /// <summary>
    /// With no children, the descendant walk is just the empty child list.
    /// </summary>
    IEnumerable<ISemanticNode> ISemanticNode.GetDescendentNodes() => ((ISemanticNode) this).ChildNodes;

    #endregion

    #region Implementation of IDeclaration

    string IDeclaration.Name => "UNDEFINED";

    string IDeclaration.FullyQualifiedName => ((IDeclaration) this).Name;

    DeclarationKind IDeclaration.Kind => DeclarationKind.Undefined;

    public ISymbol Symbol { get; }

    IScope IDeclaration.ContainingScope => EmptyScope.Instance;

    INamespaceDeclaration IDeclaration.ContainingNamespace => null;

    public IReadOnlyCollection<ITypeDeclaration> GetAllExtendedTypes() => Array.Empty<ITypeDeclaration>();

    public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfaces() => Array.Empty<IInterfaceDeclaration>();

    public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfacesUniquely() => Array.Empty<IInterfaceDeclaration>();

    public bool Extends(ITypeDeclaration type) => false;

    public bool Implements(IInterfaceDeclaration @interface) => false;

    public ISemanticTypeAccess ExtendedTypeAccess => null;

    public IReadOnlyCollection<ISemanticTypeAccess> ExtendedTypeAccesses => Array.Empty<ISemanticTypeAccess>();

    public IReadOnlyCollection<ISemanticTypeAccess> ImplementedInterfaces => Array.Empty<ISemanticTypeAccess>();

    ITypeDeclaration IDeclaration.Type => this;

    IReadOnlyCollection<EVRARO.ST.Semantic.Pragmas.IPragma> IDeclaration.Pragmas => Array.Empty<EVRARO.ST.Semantic.Pragmas.IPragma>();

    void ISemanticNode.Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
    {
        // no visiting (certain) undefined declaration
    }

    bool IEquatable<IDeclaration>.Equals(IDeclaration other) => ReferenceEquals(this, other);

    #endregion

    /// <summary>
    /// Equality defers to assignability, which is reference identity. The placeholder therefore
    /// matches only itself, and comparing it with any other type fails.
    /// </summary>
    bool ITypeDeclaration.IsEqualType(ITypeDeclaration other) => ((ITypeDeclaration) this).IsAssignableTo(other);

    bool ITypeDeclaration.IsAssignableTo(ITypeDeclaration other) => ReferenceEquals(this, other);

    /// <summary>
    /// Callers asking for a literal of this type get a NotImplementedException rather than a
    /// default value.
    /// </summary>
    public T GetLiteralValue<T>(string literal) => throw new NotImplementedException("There is no literal value for Undefined types.");
}
