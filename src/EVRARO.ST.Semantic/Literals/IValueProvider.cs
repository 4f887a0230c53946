/*
 * Declares a covariant converter from a non-null literal string to a value of type T.
 */
namespace EVRARO.ST.Semantic.Literals
{
    using JetBrains.Annotations;
    internal interface IValueProvider<out T>
    {
        T GetValue([NotNull] string literal);
    }
}
