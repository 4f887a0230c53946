/*
 * Formats a literal value can be written in. Unknown is the zero member, so an unset ValueFormat
 * reads as Unknown.
 */
namespace EVRARO.ST.Semantic.Literals
{
    internal enum ValueFormat
    {
        Unknown,
        Decimal,
        Bool,
        Binary,
        Octal,
        Hex,
        Float,
        String,
        WString,
        Duration,
        Time,
        Date,
        DateAndTime,
        StringOrChar,
    }
}
