/*
 * The storage modifier of a declaration; None is zero and so is the default.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [PublicAPI]
    public enum StorageModifier
    {
        None = 0,
        Constant,
        Retain,
        NonRetain
    }
}
