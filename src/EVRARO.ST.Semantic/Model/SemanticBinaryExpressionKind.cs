/*
 * Enumerates binary operation kinds: arithmetic, logical, comparisons, bit rotations and shifts,
 * date and time operations, and subrange bound constraints. Undefined is the zero default.
 */
namespace EVRARO.ST.Semantic.Model
{
    public enum SemanticBinaryExpressionKind
    {
        Undefined,
        Addition,
        Subtraction,
        Multiply,
        Divide,
        Modulo,
        Exponentiation,
        And,
        Or,
        Xor,
        LessThan,
        LessEqualThan,
        GreaterThan,
        GreaterEqualThan,
        NotEqual,
        Equal,

        Rol,
        Ror,
        Shl,
        Shr,

        // Дата и время
        MulTime,
        DivTime,
        AddDateTime,
        SubDateTime,
        SubDateDate,

        // Ограничения на субдиапазонах
        LowerBound,
        UpperBound
    }
}
