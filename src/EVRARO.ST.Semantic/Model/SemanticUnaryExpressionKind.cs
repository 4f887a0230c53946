/*
 * Enumerates unary operation kinds, with Undefined as the zero default value.
 */
namespace EVRARO.ST.Semantic.Model
{
    public enum SemanticUnaryExpressionKind
    {
        Undefined,
        Not,
        Reference,
        Dereference,
        Convert,
        ConvertDate,
        NameOf,
    }
}
