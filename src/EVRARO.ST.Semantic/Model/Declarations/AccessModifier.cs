/*
 * Enumerates member access levels; Public is the zero value and so the default.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public enum AccessModifier
    {
        Public,
        Internal,
        Protected,
        Private,
    }
}
