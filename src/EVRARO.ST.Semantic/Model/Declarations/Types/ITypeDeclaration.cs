using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model.Init;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{

    /// <summary>
    /// Base of every type declaration; its collection members are non-null and hold no null items.
    /// </summary>
    [PublicAPI]
    public interface ITypeDeclaration : IDeclaration
    {
        /// <summary>
        /// Direct bases only; GetAllExtendedTypes follows the whole chain.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<ISemanticTypeAccess> ExtendedTypeAccesses       { get; }
        /// <summary>
        /// Directly declared interfaces only; the GetAllImplementedInterfaces methods also include
        /// inherited ones.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<ISemanticTypeAccess> ImplementedInterfaces      { get; }
        
        /// <summary>
        /// A GenericDataType flags value; composites such as AnyNum (7) cover several single bits.
        /// </summary>
        GenericDataType                 GenericType                 { get; }
        bool                            IsOfGenericType             (GenericDataType genericType);
        
        /// <summary>
        /// Scope defined by this type declaration.
        /// </summary>
        [NotNull]
        IScope                          LocalScope                  { get; }
        
        /// <summary>
        /// May be null; storage declarations carry a separate initializer of their own.
        /// </summary>
        [CanBeNull]
        ISemanticInitializer            Initializer                 { get; }
        
        AccessModifier                  AccessModifier              { get; }
        
        /// <summary>
        /// Gets all types extended by this one (including inheritance
        /// hierarchy). '<see cref="ExtendedTypeAccesses" />' gets properties of this.
        /// </summary>
        /// <returns>
        /// List of all types extended by this one including inheritance
        /// hierarchy.
        /// </returns>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<ITypeDeclaration> GetAllExtendedTypes         ();
        /// <summary>
        /// Gets all interfaces implemented by this type (including inheritance
        /// hierarchy). '<see cref="ImplementedInterfaces" />' gets properties
        /// of this.
        /// </summary>
        /// <returns>
        /// List of all interfaces implemented by this type including
        /// inheritance hierarchy.
        /// </returns>
        /// <remarks>
        /// This method returns all interfaces implemented by this type and all
        /// interfaces it extends (even if it doesn't implement them directly).
        /// Second, it returns all interfaces that are extended by implemented
        /// ones.
        /// </remarks>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfaces     ();
        /// <summary>
        /// Gets all interfaces implemented by this type (including inheritance
        /// hierarchy). '<see cref="ImplementedInterfaces" />' gets properties
        /// of this.
        /// </summary>
        /// <returns>
        /// List of all interfaces implemented by this type including
        /// inheritance hierarchy.
        /// </returns>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IInterfaceDeclaration> GetAllImplementedInterfacesUniquely ();
        /// <summary>
        /// Determines whether this type extends the specified type.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <returns>
        /// <c>true</c> if this type extends the specified type; otherwise,
        /// <c>false</c>.
        /// </returns>
        /// <remarks>
        /// If 'type' is extended indirectly (through intermediate types) then
        /// this method returns <c>true</c> too.
        /// </remarks>
        bool                           Extends              ([NotNull] ITypeDeclaration      type);
        /// <summary>
        /// Interface counterpart of Extends; the argument must not be null.
        /// </summary>
        bool                           Implements           ([NotNull] IInterfaceDeclaration @interface);
        bool                           IsEqualType          ([NotNull] ITypeDeclaration other);
        /// <summary>
        /// Separate from IsEqualType; both require a non-null other type.
        /// </summary>
        bool                           IsAssignableTo       ([NotNull] ITypeDeclaration other);

        /// <summary>
        /// The caller chooses T; the literal text must not be null.
        /// </summary>
        T GetLiteralValue<T>([NotNull] string literal);
    }
}
