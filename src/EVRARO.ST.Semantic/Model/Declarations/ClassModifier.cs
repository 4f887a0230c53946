/*
 * Class modifier, where None, the zero default, means neither Final nor Abstract.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public enum ClassModifier
    {
        None,
        Final,
        Abstract
    }
}
