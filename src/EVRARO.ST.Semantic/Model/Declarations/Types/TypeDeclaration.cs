/*
 * Provides the shared base for declared types in the semantic model. It keeps the types a
 * declaration extends and the interfaces it implements, exposes them as child nodes, and answers
 * inheritance questions over them. Extends, Implements and the GetAll methods walk those lists
 * transitively, each call with a fresh HashSet of visited types, so shared bases are visited once
 * and cyclic declarations end. Type identity defaults to a case-insensitive match of fully
 * qualified names, and derived types can refine it through the virtual and abstract members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types;

/// <summary>
/// Null extended or implemented lists become empty collections, so the traversals below need no
/// null checks.
/// </summary>
internal abstract class TypeDeclaration(
    [NotNull] IScope parentScope,
    [NotNull] ISymbol symbol,
    [NotNull] Location declarationLocation,
    [CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> extendedTypes = null,
    [CanBeNull] [ItemNotNull] IReadOnlyCollection<ISemanticTypeAccess> implementedTypes = null,
    [CanBeNull] ISemanticInitializer initializer = null,
    [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
    : Declaration(parentScope, symbol, declarationLocation, pragmas), ITypeDeclaration
{
    /// <inheritdoc />
    public override ITypeDeclaration Type => this;

    /// <inheritdoc />
    public IReadOnlyCollection<ISemanticTypeAccess> ExtendedTypeAccesses { get; } = extendedTypes ?? [];

    /// <inheritdoc />
    public IReadOnlyCollection<ISemanticTypeAccess> ImplementedInterfaces { get; } = implementedTypes ?? [];

    /// <inheritdoc />
    public virtual IScope LocalScope => EmptyScope.Instance;

    /// <inheritdoc />
    public override INamespaceDeclaration ContainingNamespace => ContainingScope switch
    {
        INamespaceDeclaration containingNamespace => containingNamespace,
        IDeclaration containingDeclaration => containingDeclaration.ContainingNamespace,
        _ => null
    };

    /// <inheritdoc />
    public ISemanticInitializer Initializer { get; set; } = initializer;

    /// <inheritdoc />
    public AccessModifier AccessModifier { get; set; }

    /// <inheritdoc />
    public override IEnumerable<ISemanticNode> ChildNodes
    {
        // Yields the symbol, then the extended types, then the implemented interfaces, and the
        // initializer last, only when one is set.
        get
        {
            yield return Symbol;

            foreach (ISemanticTypeAccess extendedTypeAccess in ExtendedTypeAccesses)
            {
                yield return extendedTypeAccess;
            }

            foreach (ISemanticTypeAccess implementedTypeAccess in ImplementedInterfaces)
            {
                yield return implementedTypeAccess;
            }

            if (Initializer != null)
            {
                yield return Initializer;
            }
        }
    }

    /// <inheritdoc />
    public bool Extends(ITypeDeclaration type)
    {
        // Follows only ExtendedTypeAccesses, so true means direct or transitive inheritance.
        var allTypes = new HashSet<ITypeDeclaration>();
        return ExtendsIntern(ExtendedTypeAccesses, allTypes, type);
    }

    /// <inheritdoc />
    public bool Implements(IInterfaceDeclaration @interface)
    {
        // Starts from this type's own implemented interfaces. ExtendsIntern then follows each
        // interface's extended list, so an interface reached through interface inheritance also
        // counts.
        var allTypes = new HashSet<ITypeDeclaration>();
        return ExtendsIntern(ImplementedInterfaces, allTypes, @interface);
    }
    
    /// <summary>
    /// True only when other is a named-value type whose underlying value type equals this type.
    /// </summary>
    protected bool IsCompatibleNamedValue(ITypeDeclaration other) =>
        other is INamedValueTypeDeclaration namedValueTypeDeclaration
        && this.IsEqualType(namedValueTypeDeclaration.ValueTypeAccess.Type);

    public static bool IsEqualType([CanBeNull] ITypeDeclaration type1, [CanBeNull] ITypeDeclaration type2)
    {
        // The reference check makes two nulls equal. A single null gives false; otherwise type1's
        // own comparison decides.
        if (ReferenceEquals(type1, type2))
        {
            return true;
        }

        if (type1 == null || type2 == null)
        {
            return false;
        }

        return type1.IsEqualType(type2);
    }

    /// <inheritdoc />
    public virtual bool IsEqualType(ITypeDeclaration other) => 
        StringComparer.OrdinalIgnoreCase.Equals(FullyQualifiedName, other.FullyQualifiedName);

    /// <inheritdoc />
    public bool IsOfGenericType(GenericDataType genericType) => 
        GenericType != GenericDataType.None && genericType.HasFlag(GenericType);

    /// <inheritdoc />
    public abstract GenericDataType GenericType { get; }

    /// <inheritdoc />
    public virtual bool IsAssignableTo(ITypeDeclaration other) => IsEqualType(other);

    /// <inheritdoc />
    public IReadOnlyCollection<ITypeDeclaration> GetAllExtendedTypes()
    {
        // Builds a depth-first closure of base types. It leaves out this type unless a cycle leads
        // back to it: if A extends B and B extends A, calling this on A adds B, then A, then stops
        // at B.
        var allTypes = new HashSet<ITypeDeclaration>();

        foreach (ISemanticTypeAccess extendedType in ExtendedTypeAccesses)
        {
            AddWithBaseTypes(extendedType.Type, allTypes);
        }

        return allTypes;

        void AddWithBaseTypes(ITypeDeclaration type, ISet<ITypeDeclaration> allBaseTypes)
        {
            // Type accesses that resolve to null are skipped.
            if (type == null)
            {
                return;
            }

            // If Add returns false the type was already visited; stopping here ends cycles and
            // avoids walking a shared base twice.
            if (!allBaseTypes.Add(type))
            {
                return;
            }

            foreach (ISemanticTypeAccess extendedType in type.ExtendedTypeAccesses)
            {
                AddWithBaseTypes(extendedType.Type, allBaseTypes);
            }
        }
    }

    /// <inheritdoc />
    public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfaces()
    {
        // Collects the interfaces listed on this type, then those listed on each base type, each
        // expanded with the interfaces it extends.
        var allInterfaces = new HashSet<IInterfaceDeclaration>();

        foreach (ISemanticTypeAccess implementedInterface in ImplementedInterfaces)
        {
            AddWithExtendedInterfaces(implementedInterface.Type, allInterfaces);
        }

        foreach (ITypeDeclaration extendedType in GetAllExtendedTypes())
        {
            foreach (ISemanticTypeAccess implementedInterface in extendedType.ImplementedInterfaces)
            {
                AddWithExtendedInterfaces(implementedInterface.Type, allInterfaces);
            }
        }

        return allInterfaces;

        void AddWithExtendedInterfaces(ITypeDeclaration type, ISet<IInterfaceDeclaration> allImplementedInterfaces)
        {
            // Types that are not interfaces, and null, are ignored.
            if (type is IInterfaceDeclaration interfaceDeclaration)
            {
                if (!allImplementedInterfaces.Add(interfaceDeclaration))
                {
                    return;
                }

                foreach (var extendedInterface in interfaceDeclaration.ExtendedInterfaces)
                {
                    AddWithExtendedInterfaces(extendedInterface.Type, allImplementedInterfaces);
                }
            }
        }
    }

    /// <inheritdoc />
    public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfacesUniquely()
    {
        // Keeps only the most derived interfaces: if I2 extends I1 and both are present, I1 is
        // dropped. Each pair is tested, so cost grows with the square of the count, and the order
        // follows the set's enumeration.
        var allInterfaces = GetAllImplementedInterfaces().ToArray();
        var uniqueInterfaces = new List<IInterfaceDeclaration>();

        foreach (IInterfaceDeclaration itf in allInterfaces)
        {
            // The IsEqualType check stops an interface from removing itself when Extends reaches
            // it through a cycle.
            if (!allInterfaces.Any(i => !i.IsEqualType(itf) && i.Extends(itf)))
            {
                uniqueInterfaces.Add(itf);
            }
        }

        return uniqueInterfaces;
    }
    
    /// <summary>
    /// The visited set is shared across the whole recursion, so each type is searched at most once
    /// per top-level call.
    /// </summary>
    private static bool ExtendsIntern(
        [NotNull] [ItemNotNull] IEnumerable<ISemanticTypeAccess> types,
        [NotNull] [ItemNotNull] ISet<ITypeDeclaration> allBaseTypes,
        [NotNull] ITypeDeclaration targetType)
    {
        foreach (ISemanticTypeAccess extendedInterfaceAccess in types)
        {
            ITypeDeclaration extendedInterface = extendedInterfaceAccess.Type;
            if (!allBaseTypes.Add(extendedInterface))
            {
                // already searched: a base shared by several paths, or a recursive extension
                continue;
            }

            // A direct match is tested before recursing into that type's own extended list, which
            // makes the search depth-first; targetType's IsEqualType decides equality.
            if (targetType switch
            {
                // case for interface implementation 
                var itf when itf.IsEqualType(extendedInterface) => true,
                // case for inheritance or transitive interface implementation
                var _ when ExtendsIntern(extendedInterface.ExtendedTypeAccesses, allBaseTypes, targetType) => true,
                _ => false
            })
            {
                return true;
            }
        }

        // No listed type matched the target, either directly or through its bases.
        return false;
    }

    /// <inheritdoc />
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public override string ToString() => Name;

    /// <summary>
    /// Virtual so a derived type can parse a literal into T; here every call throws, naming the
    /// type.
    /// </summary>
    public virtual T GetLiteralValue<T>(string literal) => throw new NotSupportedException($"There is no literal representation for '{FullyQualifiedName}' types.");
}
