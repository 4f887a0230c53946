/*
 * Outcome of parsing a character string literal: success or one of three failure kinds.
 */
namespace EVRARO.ST.Semantic.Literals
{
    internal enum StCharsStringValueParseResult
    {
        Ok,
        IllegalControlSequence,
        UnexpectedEndOfControlSequence,
        CharacterOutOfBounds
    }
}
