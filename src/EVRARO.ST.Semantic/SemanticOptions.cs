/*
 * Bit flags selecting semantic analysis options; Default is zero and options combine with OR, e.g.
 * CompileToLib | EnableHints equals 0b101.
 */
namespace EVRARO.ST.Semantic
{
    using System;

    [Flags]
    public enum SemanticOptions
    {
        Default = 0b00000000,
        CompileToLib = 0b00000001,
        WarnNotAssignedOutputs = 0b00000010,
        EnableHints = 0b00000100,
    }
}
