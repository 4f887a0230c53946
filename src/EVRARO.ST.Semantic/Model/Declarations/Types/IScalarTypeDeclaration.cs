/*
 * Describes a scalar type by its width in bits, its bounds read as a requested type T, and its
 * default value as raw bytes.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface IScalarTypeDeclaration : ITypeDeclaration
    {
        int                                 BitWidth            { get; }
        ScalarDataTypeBounds<T>             GetBounds<T>();
        byte[]                              GetDefaultValueBytes();
    }
}
