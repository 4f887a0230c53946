/*
 * Enumerates character and string type kinds for literals, with Untyped as the zero default.
 */
namespace EVRARO.ST.Semantic.Literals
{
    internal enum StCharsTypeKind
    {
        Untyped,
        Char,
        WChar,
        String,
        WString,
    }
}
