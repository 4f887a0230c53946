/*
 * Generic type categories as flags. Each base category has its own bit, and the wider categories
 * are unions of those bits, so membership in a category can be tested with a bitwise AND.
 */
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [System.Flags]
    [PublicAPI]
    public enum GenericDataType
    {
        None            = 0,
        AnySigned       = 1,
        AnyUnsigned     = 2,
        AnyInt          = AnySigned | AnyUnsigned,
        AnyReal         = 4,
        AnyNum          = AnyInt | AnyReal,
        AnyDuration     = 8,
        AnyMagnitude    = AnyNum | AnyDuration,
        AnyBit          = 16,
        AnyString       = 32,
        AnyChar         = 64,
        AnyChars        = AnyString | AnyChar,
        AnyDate         = 128,
        /// <summary>
        /// AnyElementary is 15 | 16 | 96 | 128, which is 255: the low eight bits.
        /// </summary>
        AnyElementary   = AnyMagnitude | AnyBit | AnyChars | AnyDate,
        AnyEnum         = 256,
        AnyInterface    = 512,
        /// <summary>
        /// Bit 1024 belongs only to AnyDerived and has no name of its own, so AnyDerived is 1792
        /// and Any is 255 | 1792 | 2048, which is 4095.
        /// </summary>
        AnyDerived      = AnyEnum | AnyInterface | 1024,
        AnyReference    = 2048,
        Any             = AnyElementary | AnyDerived | AnyReference,
    }
}
