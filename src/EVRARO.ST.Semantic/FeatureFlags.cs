using System;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic
{
    [Flags]
    public enum FeatureFlags
    {
        None = 0,

        Asm = 1 << 0,
        UseRecDescParser = 1 << 1,

        /// <summary>
        ///     If enabled, then the parser can parse external functions of the following form:
        ///     ```C
        ///     FUNCTION EXTERN MyActualCFunction : INT
        ///     VAR_INPUT
        ///         methodHandle: ANY;
        ///         methodType: UDINT;
        ///         access: UDINT;
        ///     END_VAR
        ///     END_FUNCTION
        ///     ```
        /// </summary>
        ExternFunctions = 1 << 2,

        UnsafeAssignment = 1 << 3,

        SymbolicIo = 1 << 4
    }
}
