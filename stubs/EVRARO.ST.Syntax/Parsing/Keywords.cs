// Stand-in for the keyword table of the ST lexer of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    /// <summary>
    /// The reserved words of Structured Text (case-insensitive) and the literal prefixes.
    /// </summary>
    internal static class Keywords
    {
        private static readonly Dictionary<string, int> Table = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["PROGRAM"] = SyntaxKind.ProgramKeyword,
            ["END_PROGRAM"] = SyntaxKind.EndProgramKeyword,
            ["FUNCTION"] = SyntaxKind.FunctionKeyword,
            ["END_FUNCTION"] = SyntaxKind.EndFunctionKeyword,
            ["FUNCTION_BLOCK"] = SyntaxKind.FunctionBlockKeyword,
            ["END_FUNCTION_BLOCK"] = SyntaxKind.EndFunctionBlockKeyword,
            ["CLASS"] = SyntaxKind.ClassKeyword,
            ["END_CLASS"] = SyntaxKind.EndClassKeyword,
            ["METHOD"] = SyntaxKind.MethodKeyword,
            ["END_METHOD"] = SyntaxKind.EndMethodKeyword,
            ["INTERFACE"] = SyntaxKind.InterfaceKeyword,
            ["END_INTERFACE"] = SyntaxKind.EndInterfaceKeyword,
            ["NAMESPACE"] = SyntaxKind.NamespaceKeyword,
            ["END_NAMESPACE"] = SyntaxKind.EndNamespaceKeyword,
            ["USING"] = SyntaxKind.UsingKeyword,
            ["TYPE"] = SyntaxKind.TypeKeyword,
            ["END_TYPE"] = SyntaxKind.EndTypeKeyword,
            ["STRUCT"] = SyntaxKind.StructKeyword,
            ["END_STRUCT"] = SyntaxKind.EndStructKeyword,
            ["ARRAY"] = SyntaxKind.ArrayKeyword,
            ["OF"] = SyntaxKind.OfKeyword,
            ["REF_TO"] = SyntaxKind.RefToKeyword,
            ["CONFIGURATION"] = SyntaxKind.ConfigurationKeyword,
            ["END_CONFIGURATION"] = SyntaxKind.EndConfigurationKeyword,
            ["TASK"] = SyntaxKind.TaskKeyword,
            ["END_TASK"] = SyntaxKind.EndTaskKeyword,
            ["WITH"] = SyntaxKind.WithKeyword,
            ["VAR"] = SyntaxKind.VarKeyword,
            ["VAR_INPUT"] = SyntaxKind.InputKeyword,
            ["VAR_OUTPUT"] = SyntaxKind.OutputKeyword,
            ["VAR_IN_OUT"] = SyntaxKind.InOutKeyword,
            ["VAR_TEMP"] = SyntaxKind.TempKeyword,
            ["VAR_EXTERNAL"] = SyntaxKind.ExternKeyword,
            ["VAR_GLOBAL"] = SyntaxKind.GlobalKeyword,
            ["END_VAR"] = SyntaxKind.EndVarKeyword,
            ["CONSTANT"] = SyntaxKind.ConstantKeyword,
            ["RETAIN"] = SyntaxKind.RetainKeyword,
            ["NON_RETAIN"] = SyntaxKind.NonRetainKeyword,
            ["AT"] = SyntaxKind.AtKeyword,
            ["EXTERN"] = SyntaxKind.ExternModifierKeyword,
            ["EXTENDS"] = SyntaxKind.ExtendsKeyword,
            ["IMPLEMENTS"] = SyntaxKind.ImplementsKeyword,
            ["FINAL"] = SyntaxKind.FinalKeyword,
            ["ABSTRACT"] = SyntaxKind.AbstractKeyword,
            ["OVERRIDE"] = SyntaxKind.OverrideKeyword,
            ["IF"] = SyntaxKind.IfKeyword,
            ["THEN"] = SyntaxKind.ThenKeyword,
            ["ELSIF"] = SyntaxKind.ElsifKeyword,
            ["ELSE"] = SyntaxKind.ElseKeyword,
            ["END_IF"] = SyntaxKind.EndIfKeyword,
            ["CASE"] = SyntaxKind.CaseKeyword,
            ["END_CASE"] = SyntaxKind.EndCaseKeyword,
            ["FOR"] = SyntaxKind.ForKeyword,
            ["TO"] = SyntaxKind.ToKeyword,
            ["BY"] = SyntaxKind.ByKeyword,
            ["DO"] = SyntaxKind.DoKeyword,
            ["END_FOR"] = SyntaxKind.EndForKeyword,
            ["WHILE"] = SyntaxKind.WhileKeyword,
            ["END_WHILE"] = SyntaxKind.EndWhileKeyword,
            ["REPEAT"] = SyntaxKind.RepeatKeyword,
            ["UNTIL"] = SyntaxKind.UntilKeyword,
            ["END_REPEAT"] = SyntaxKind.EndRepeatKeyword,
            ["EXIT"] = SyntaxKind.ExitKeyword,
            ["CONTINUE"] = SyntaxKind.ContinueKeyword,
            ["RETURN"] = SyntaxKind.ReturnKeyword,
            ["ASM"] = SyntaxKind.AsmKeyword,
            ["END_ASM"] = SyntaxKind.EndAsmKeyword,
            ["NOT"] = SyntaxKind.NotKeyword,
            ["AND"] = SyntaxKind.AndKeyword,
            ["OR"] = SyntaxKind.OrKeyword,
            ["XOR"] = SyntaxKind.XorKeyword,
            ["MOD"] = SyntaxKind.Mod,
            ["THIS"] = SyntaxKind.ThisKeyword,
            ["SUPER"] = SyntaxKind.SuperKeyword,
            ["DT"] = SyntaxKind.DtKeyword,
            ["DATE_AND_TIME"] = SyntaxKind.DtKeyword,
            ["LDT"] = SyntaxKind.LdtKeyword,
            ["LDATE_AND_TIME"] = SyntaxKind.LdtKeyword,
            ["TOD"] = SyntaxKind.TodKeyword,
            ["TIME_OF_DAY"] = SyntaxKind.TodKeyword,
            ["LTOD"] = SyntaxKind.LtodKeyword,
            ["LTIME_OF_DAY"] = SyntaxKind.LtodKeyword,
            ["DATE"] = SyntaxKind.DateKeyword,
            ["LDATE"] = SyntaxKind.LdateKeyword,
            ["TIME"] = SyntaxKind.TimeKeyword,
            ["LTIME"] = SyntaxKind.LtimeKeyword,
            ["BOOL"] = SyntaxKind.BoolKeyword,
            ["BYTE"] = SyntaxKind.ByteKeyword,
            ["WORD"] = SyntaxKind.WordKeyword,
            ["DWORD"] = SyntaxKind.DwordKeyword,
            ["LWORD"] = SyntaxKind.LwordKeyword,
            ["SINT"] = SyntaxKind.SintKeyword,
            ["INT"] = SyntaxKind.IntKeyword,
            ["DINT"] = SyntaxKind.DintKeyword,
            ["LINT"] = SyntaxKind.LintKeyword,
            ["USINT"] = SyntaxKind.UsintKeyword,
            ["UINT"] = SyntaxKind.UintKeyword,
            ["UDINT"] = SyntaxKind.UdintKeyword,
            ["ULINT"] = SyntaxKind.UlintKeyword,
            ["REAL"] = SyntaxKind.RealKeyword,
            ["LREAL"] = SyntaxKind.LrealKeyword,
            ["CHAR"] = SyntaxKind.CharKeyword,
            ["WCHAR"] = SyntaxKind.WcharKeyword,
            ["STRING"] = SyntaxKind.StringKeyword,
            ["WSTRING"] = SyntaxKind.WStringKeyword,
            ["PUBLIC"] = IecSyntaxKind.AccessModifierPublicToken,
            ["PRIVATE"] = IecSyntaxKind.AccessModifierPrivateToken,
            ["PROTECTED"] = IecSyntaxKind.AccessModifierProtectedToken,
            ["INTERNAL"] = IecSyntaxKind.AccessModifierInternalToken,
            ["TRUE"] = SyntaxKind.BooleanLiteral,
            ["FALSE"] = SyntaxKind.BooleanLiteral,
            ["NULL"] = SyntaxKind.Null,
        };

        /// <summary>
        /// Built-in operators that are written like calls; they are keywords only in front of '(' (contextual).
        /// </summary>
        private static readonly Dictionary<string, int> CallLikeOperators = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["REF"] = SyntaxKind.RefKeyword,
            ["NAMEOF"] = SyntaxKind.NameOfKeyword,
            ["SHL"] = SyntaxKind.ShlKeyword,
            ["SHR"] = SyntaxKind.ShrKeyword,
            ["ROL"] = SyntaxKind.RolKeyword,
            ["ROR"] = SyntaxKind.RorKeyword,
            ["LBOUND"] = SyntaxKind.LboundKeyword,
            ["UBOUND"] = SyntaxKind.UboundKeyword,
        };

        /// <summary>
        /// The keyword kind of a call-like operator name (REF, NAMEOF, SHL, SHR, ROL, ROR, LBOUND, UBOUND), or
        /// <see cref="SyntaxKind.None"/>.
        /// </summary>
        public static int ClassifyCallLikeOperator(string word)
        {
            return CallLikeOperators.TryGetValue(word, out var kind) ? kind : SyntaxKind.None;
        }

        /// <summary>
        /// The kind of a word: a keyword kind, or <see cref="SyntaxKind.Identifier"/>.
        /// </summary>
        public static int Classify(string word)
        {
            return Table.TryGetValue(word, out var kind) ? kind : SyntaxKind.Identifier;
        }

        /// <summary>
        /// True for the kinds of the elementary type keywords (DT .. WSTRING).
        /// </summary>
        public static bool IsElementaryType(int kind) => kind >= SyntaxKind.DtKeyword && kind <= SyntaxKind.WStringKeyword;

        /// <summary>
        /// The long names of DT, LDT, TOD and LTOD, under which the library declares these types.
        /// </summary>
        private static readonly Dictionary<int, string> LongTypeNames = new Dictionary<int, string>
        {
            [SyntaxKind.DtKeyword] = "DATE_AND_TIME",
            [SyntaxKind.LdtKeyword] = "LDATE_AND_TIME",
            [SyntaxKind.TodKeyword] = "TIME_OF_DAY",
            [SyntaxKind.LtodKeyword] = "LTIME_OF_DAY",
        };

        /// <summary>
        /// The type name of an elementary type keyword: the long name of a date and time type, otherwise the text as written.
        /// </summary>
        public static string TypeName(ISyntaxToken keyword) => LongTypeNames.TryGetValue(keyword.SyntaxKind, out var name) ? name : keyword.Text;

        /// <summary>
        /// True for the access modifier keywords.
        /// </summary>
        public static bool IsAccessModifier(int kind) =>
            kind == IecSyntaxKind.AccessModifierPublicToken || kind == IecSyntaxKind.AccessModifierPrivateToken ||
            kind == IecSyntaxKind.AccessModifierProtectedToken || kind == IecSyntaxKind.AccessModifierInternalToken;

        /// <summary>
        /// True for the keywords that open a VAR section.
        /// </summary>
        public static bool IsVarSection(int kind) =>
            kind == SyntaxKind.VarKeyword || kind == SyntaxKind.InputKeyword || kind == SyntaxKind.OutputKeyword ||
            kind == SyntaxKind.InOutKeyword || kind == SyntaxKind.TempKeyword || kind == SyntaxKind.ExternKeyword ||
            kind == SyntaxKind.GlobalKeyword;

        /// <summary>
        /// What a literal prefix before '#' makes of the literal.
        /// </summary>
        public static LiteralPrefix ClassifyPrefix(string prefix)
        {
            switch (prefix.ToUpperInvariant())
            {
                case "T":
                case "TIME":
                case "LT":
                case "LTIME":
                    return LiteralPrefix.Duration;
                case "D":
                case "DATE":
                case "LD":
                case "LDATE":
                    return LiteralPrefix.Date;
                case "TOD":
                case "TIME_OF_DAY":
                case "LTOD":
                case "LTIME_OF_DAY":
                    return LiteralPrefix.TimeOfDay;
                case "DT":
                case "DATE_AND_TIME":
                case "LDT":
                case "LDATE_AND_TIME":
                    return LiteralPrefix.DateAndTime;
                case "STRING":
                case "CHAR":
                    return LiteralPrefix.String;
                case "WSTRING":
                case "WCHAR":
                    return LiteralPrefix.WString;
                case "BOOL":
                case "BYTE":
                case "WORD":
                case "DWORD":
                case "LWORD":
                case "SINT":
                case "INT":
                case "DINT":
                case "LINT":
                case "USINT":
                case "UINT":
                case "UDINT":
                case "ULINT":
                case "REAL":
                case "LREAL":
                    return LiteralPrefix.Numeric;
                default:
                    return LiteralPrefix.None;
            }
        }
    }

    internal enum LiteralPrefix
    {
        None,
        Numeric,
        Duration,
        Date,
        TimeOfDay,
        DateAndTime,
        String,
        WString,
    }
}
