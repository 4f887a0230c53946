using System;
using System.Collections.Generic;
using System.Diagnostics;
using AX.Text;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a <c>NULL</c> type.
    /// </summary>
    /// <seealso cref="ITypeDeclaration" />
    [PublicAPI]
    [DebuggerDisplay("{Name}")]
    public class NullTypeDeclaration : ITypeDeclaration
    {
        /// <summary>
        /// The symbol and the declaration point at each other, so the symbol is built first, handed
        /// to the constructor, and then linked back once the instance exists.
        /// </summary>
        static NullTypeDeclaration()
        {
            var symbol = new UndefinedSymbol();
            Instance = new NullTypeDeclaration(symbol);
            // This runs after Instance is assigned; earlier, the symbol's Declaration would be
            // null.
            symbol.Declaration = Instance;
        }

        /// <summary>
        /// The constructor is private and only the static constructor calls it, so Instance is the
        /// one NULL type object and reference comparison is enough to identify it.
        /// </summary>
        private NullTypeDeclaration([NotNull] ISymbol symbol) => Symbol = symbol;

        /// <summary>
        /// Gets the instance of <see cref="ITypeDeclaration"/> which represents the <c>NULL</c> type.
        /// </summary>
        public static ITypeDeclaration Instance { get; }


        /// <summary>
        /// Gets the declaration's <see cref="Symbols.ISymbol"/>.
        /// </summary>
        /// <value>
        /// The declaration's <see cref="Symbols.ISymbol"/>.
        /// </value>
        public ISymbol Symbol { get; private set; }
        /// <summary>
        /// Gets the <see cref="Location"/>.
        /// </summary>
        /// <value>
        /// The source <see cref="Location"/>.
        /// </value>
        public Location Location => Location.None;

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        /// <value>
        /// Returns an empty collection.
        /// </value>
        public IEnumerable<ISemanticNode> ChildNodes => Array.Empty<ISemanticNode>();

        /// <summary>
        /// Gets all descendent child nodes.
        /// </summary>
        /// <returns>
        /// Returns an empty collection.
        /// </returns>
        public IEnumerable<ISemanticNode> GetDescendentNodes()
        {
            // NULL has no children, so its descendants are the same empty collection.
            return ChildNodes;
        }

        /// <inheritdoc />
        public bool Equals(IDeclaration other)
        {
            // Reference equality holds because Instance is the only NullTypeDeclaration ever
            // created.
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        public string Name => "NULL";

        /// <summary>
        /// Gets the fully qualified name (including namespace).
        /// </summary>
        public string FullyQualifiedName => Name;

        /// <summary>
        /// Gets the declaration kind.
        /// </summary>
        public DeclarationKind Kind => DeclarationKind.Undefined;

        /// <summary>
        /// Gets the containing scope.
        /// </summary>
        public IScope ContainingScope => EmptyScope.Instance;

        /// <summary>
        /// Gets the containing namespace.
        /// </summary>
        public INamespaceDeclaration ContainingNamespace => null;

        /// <summary>
        /// Gets the type, which is this instance.
        /// </summary>
        public ITypeDeclaration Type => this;

        /// <summary>
        /// Gets the pragma collection.
        /// </summary>
        public IReadOnlyCollection<IPragma> Pragmas => Array.Empty<IPragma>();

        /// <summary>
        /// Gets all extended types.
        /// </summary>
        public IReadOnlyCollection<ISemanticTypeAccess> ExtendedTypeAccesses => Array.Empty<ISemanticTypeAccess>();

        /// <summary>
        /// Gets all interfaces the type implements.
        /// </summary>
        public IReadOnlyCollection<ISemanticTypeAccess> ImplementedInterfaces => Array.Empty<ISemanticTypeAccess>();

        /// <summary>
        /// Gets all extended types.
        /// </summary>
        public IReadOnlyCollection<ITypeDeclaration> GetAllExtendedTypes() => Array.Empty<ITypeDeclaration>();

        /// <summary>
        /// Gets all interfaces the type implements.
        /// </summary>
        public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfaces() => Array.Empty<IInterfaceDeclaration>();

        /// <summary>
        /// Gets all unique interfaces the type implements.
        /// </summary>
        public IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfacesUniquely() => Array.Empty<IInterfaceDeclaration>();

        /// <summary>
        /// Determines whether this type extends the specified type.
        /// </summary>
        public bool Extends(ITypeDeclaration type) => false;

        /// <summary>
        /// Determines whether this type implements the specified interface.
        /// </summary>
        public bool Implements(IInterfaceDeclaration @interface) => false;

        /// <summary>
        /// Gets the <see cref="GenericDataType" />.
        /// </summary>
        public GenericDataType GenericType => GenericDataType.AnyReference;

        /// <summary>
        /// Determines whether this type is of the specified generic type.
        /// </summary>
        public bool IsOfGenericType(GenericDataType genericType)
        {
            // HasFlag is true only when every bit of AnyReference is set in genericType, so a
            // wider group that includes those bits also matches.
            return genericType.HasFlag(GenericDataType.AnyReference);
        }

        /// <summary>
        /// Determines whether this type is the same type as the <paramref name="other"/> type.
        /// </summary>
        public bool IsEqualType(ITypeDeclaration other) => ReferenceEquals(this, other);

        /// <summary>
        /// Determines whether assignment of this type to the <paramref name="other"/> type is possible.
        /// </summary>
        public bool IsAssignableTo(ITypeDeclaration other) => other.IsOfGenericType(GenericDataType.AnyReference) ||
                                                              other.Kind == DeclarationKind.Interface;

        /// <summary>
        /// Not implemented for this instance.
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public T GetLiteralValue<T>(string literal)
        {
            // NULL has no literal form, so callers must not ask this type to parse one.
            throw new NotSupportedException("There is no literal value for the NULL type.");
        }

        /// <summary>
        /// Gets the declaration's <see cref="IScope"/>.
        /// </summary>
        public IScope LocalScope { get; } = EmptyScope.Instance;
        /// <summary>
        /// Gets the declaration's initializer.
        /// </summary>
        public ISemanticInitializer Initializer { get; }
        /// <summary>
        /// This is an explicit interface implementation, so it is visible only through an
        /// ITypeDeclaration reference, not on the class.
        /// </summary>
        AccessModifier ITypeDeclaration.AccessModifier => AccessModifier.Public;

        /// <summary>
        /// Accepts the specified semantic node visitor.
        /// </summary>
        public void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            // do nothing
        }
    }
}
