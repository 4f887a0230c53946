/*
 * Kind of a character value, with Undefined as the default zero member.
 */
namespace EVRARO.ST.Semantic.Literals
{
    internal enum StCharsValueKind
    {
        Undefined,
        Int,
        S_String,
        D_String,
    }
}
