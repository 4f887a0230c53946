/*
 * Enumerates assignment operator kinds, with None as the zero default value.
 */
namespace EVRARO.ST.Semantic.Model
{
    using JetBrains.Annotations;

    [PublicAPI]
    public enum AssignOperator
    {
        None,
        Assign,
        Arrow,
    }
}
