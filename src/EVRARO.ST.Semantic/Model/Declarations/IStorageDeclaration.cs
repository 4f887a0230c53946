/*
 * Describes a declaration that holds storage: its type is always present, while its direct address
 * and initializer may be null. It also carries a storage modifier and three flags: constant,
 * declared constant and declared read-only.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [PublicAPI]
    public interface IStorageDeclaration : IDeclaration
    {
        [NotNull]
        ISemanticTypeAccess       TypeAccess        { get; }
        [CanBeNull]
        IDirectAccess        Address           { get; }
        [CanBeNull]
        Init.ISemanticInitializer Initializer       { get; }
        StorageModifier      StorageModifier   { get; }
        bool                 IsConstant        { get; }
        bool                 IsDeclaredConstant { get; }
        bool                 IsDeclaredReadOnly { get; }
    }
}
