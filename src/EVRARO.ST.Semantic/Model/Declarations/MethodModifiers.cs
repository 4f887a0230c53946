/*
 * Method modifiers as bit flags, so they combine; for example Final | Override is 3.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [PublicAPI]
    [System.Flags]
    public enum MethodModifiers
    {
        None        = 0,
        Final       = 1,
        Override    = 2,
        Abstract    = 4,
    }
}
