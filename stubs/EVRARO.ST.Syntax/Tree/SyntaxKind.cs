// Stand-in for EVRARO.ST.Syntax.Tree.SyntaxKind of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using System.Reflection;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// The kinds of tokens and nodes. Kinds are plain <see cref="int"/> values (<see cref="ISyntaxToken.SyntaxKind"/>,
    /// <see cref="ISyntaxNode.SyntaxKind"/>); this struct only holds the constants and converts to and from <see cref="int"/>.
    /// Token kinds are below 1000, node kinds (SyntaxKind.Nodes.cs) from 1000 on; the access modifiers are in <see cref="IecSyntaxKind"/>.
    /// </summary>
    public readonly partial struct SyntaxKind
    {
        private readonly int value;

        private SyntaxKind(int value)
        {
            this.value = value;
        }

        public static implicit operator int(SyntaxKind kind) => kind.value;

        public static implicit operator SyntaxKind(int kind) => new SyntaxKind(kind);

        #region Special tokens

        public const int None = 0;
        public const int EndOfFile = 1;
        public const int BadToken = 2;
        public const int Identifier = 3;

        /// <summary>A direct address like <c>%IX0.1</c>.</summary>
        public const int DirectAddress = 5;

        /// <summary>A partial access like <c>.%X3</c> (text with the dot).</summary>
        public const int PartialAccess = 6;

        /// <summary>The brace-delimited body of an ASM statement (text with braces).</summary>
        public const int AsmCode = 7;

        #endregion

        #region Literal tokens

        /// <summary>A decimal integer, possibly negative and with <c>_</c>: <c>42</c>, <c>-1_000</c>.</summary>
        public const int IntegerLiteral = 10;

        /// <summary>A based integer: <c>2#1010</c>, <c>8#17</c>, <c>16#FF_FF</c>.</summary>
        public const int BasedIntegerLiteral = 11;

        /// <summary>A real number: <c>1.5</c>, <c>-2.0E-3</c>, <c>1E6</c>.</summary>
        public const int RealLiteral = 12;

        /// <summary><c>TRUE</c> or <c>FALSE</c>.</summary>
        public const int BooleanLiteral = 13;

        /// <summary>A numeric or boolean literal with an elementary type prefix: <c>INT#5</c>, <c>BYTE#16#FF</c>, <c>REAL#-1.5</c>, <c>BOOL#TRUE</c>, <c>BOOL#1</c>.</summary>
        public const int TypedLiteral = 14;

        /// <summary>A duration: <c>T#1h2m</c>, <c>TIME#-5s</c>, <c>LT#1ms</c>, <c>LTIME#1d</c>.</summary>
        public const int DurationLiteral = 15;

        /// <summary>A date: <c>D#2020-01-31</c>, <c>DATE#...</c>, <c>LD#...</c>, <c>LDATE#...</c>.</summary>
        public const int DateLiteral = 16;

        /// <summary>A time of day: <c>TOD#12:00:00</c>, <c>TIME_OF_DAY#...</c>, <c>LTOD#...</c>, <c>LTIME_OF_DAY#...</c>.</summary>
        public const int TimeOfDayLiteral = 17;

        /// <summary>A date and time: <c>DT#2020-01-31-12:00:00</c>, <c>DATE_AND_TIME#...</c>, <c>LDT#...</c>, <c>LDATE_AND_TIME#...</c>.</summary>
        public const int DateAndTimeLiteral = 18;

        /// <summary>A single-quoted string <c>'abc'</c> (text with quotes, escapes kept).</summary>
        public const int StringLiteral = 19;

        /// <summary>A double-quoted string <c>"abc"</c> (text with quotes, escapes kept).</summary>
        public const int WStringLiteral = 20;

        /// <summary>A single-quoted string with a type prefix: <c>STRING#'abc'</c>, <c>CHAR#'a'</c>.</summary>
        public const int TypedStringLiteral = 21;

        /// <summary>A double-quoted string with a type prefix: <c>WSTRING#"abc"</c>, <c>WCHAR#"a"</c>.</summary>
        public const int TypedWStringLiteral = 22;

        /// <summary>The <c>NULL</c> literal.</summary>
        public const int Null = 23;

        #endregion

        #region Punctuation and operators

        public const int Plus = 40;
        public const int Minus = 41;
        public const int Asterisk = 42;
        public const int Slash = 43;
        public const int DoubleAsterisk = 44;
        public const int EqualSign = 45;
        public const int NotEqual = 46;
        public const int Less = 47;
        public const int Greater = 48;
        public const int LessEq = 49;
        public const int GreaterEq = 50;
        public const int Ampersand = 51;
        public const int ColonEquals = 52;
        public const int QuestionEquals = 53;

        /// <summary>The unsafe assignment <c>:=&amp;</c>.</summary>
        public const int ColonEqualsAmpersand = 54;
        public const int Arrow = 55;
        public const int LeftParenthesis = 56;
        public const int RightParenthesis = 57;
        public const int LeftBracket = 58;
        public const int RightBracket = 59;
        public const int Comma = 60;
        public const int Semicolon = 61;
        public const int Colon = 62;
        public const int Dot = 63;
        public const int DotDot = 64;
        public const int Caret = 65;
        public const int Hash = 66;

        #endregion

        #region Keywords

        public const int ProgramKeyword = 100;
        public const int EndProgramKeyword = 101;
        public const int FunctionKeyword = 102;
        public const int EndFunctionKeyword = 103;
        public const int FunctionBlockKeyword = 104;
        public const int EndFunctionBlockKeyword = 105;
        public const int ClassKeyword = 106;
        public const int EndClassKeyword = 107;
        public const int MethodKeyword = 108;
        public const int EndMethodKeyword = 109;
        public const int InterfaceKeyword = 110;
        public const int EndInterfaceKeyword = 111;
        public const int NamespaceKeyword = 112;
        public const int EndNamespaceKeyword = 113;
        public const int UsingKeyword = 114;
        public const int TypeKeyword = 115;
        public const int EndTypeKeyword = 116;
        public const int StructKeyword = 117;
        public const int EndStructKeyword = 118;
        public const int ArrayKeyword = 119;
        public const int OfKeyword = 120;
        public const int RefToKeyword = 121;
        public const int ConfigurationKeyword = 122;
        public const int EndConfigurationKeyword = 123;
        public const int TaskKeyword = 124;
        public const int EndTaskKeyword = 125;
        public const int WithKeyword = 126;

        /// <summary><c>INTERVAL</c> (contextual, inside a task configuration).</summary>
        public const int IntervalKeyword = 127;

        /// <summary><c>PRIORITY</c> (contextual, inside a task configuration).</summary>
        public const int PriorityKeyword = 128;

        /// <summary><c>VAR</c>.</summary>
        public const int VarKeyword = 130;

        /// <summary><c>VAR_INPUT</c>.</summary>
        public const int InputKeyword = 131;

        /// <summary><c>VAR_INPUT</c> (same kind as <see cref="InputKeyword"/>).</summary>
        public const int VarInputKeyword = InputKeyword;

        /// <summary><c>VAR_OUTPUT</c>.</summary>
        public const int OutputKeyword = 132;

        /// <summary><c>VAR_OUTPUT</c> (same kind as <see cref="OutputKeyword"/>).</summary>
        public const int VarOutputKeyword = OutputKeyword;

        /// <summary><c>VAR_IN_OUT</c>.</summary>
        public const int InOutKeyword = 133;

        /// <summary><c>VAR_TEMP</c>.</summary>
        public const int TempKeyword = 134;

        /// <summary><c>VAR_EXTERNAL</c>.</summary>
        public const int ExternKeyword = 135;

        /// <summary><c>VAR_GLOBAL</c>.</summary>
        public const int GlobalKeyword = 136;
        public const int EndVarKeyword = 137;
        public const int ConstantKeyword = 138;
        public const int RetainKeyword = 139;
        public const int NonRetainKeyword = 140;
        public const int AtKeyword = 141;

        /// <summary><c>EXTERN</c> of <c>FUNCTION EXTERN</c>.</summary>
        public const int ExternModifierKeyword = 142;
        public const int ExtendsKeyword = 143;
        public const int ImplementsKeyword = 144;
        public const int FinalKeyword = 145;
        public const int AbstractKeyword = 146;
        public const int OverrideKeyword = 147;
        public const int IfKeyword = 150;
        public const int ThenKeyword = 151;
        public const int ElsifKeyword = 152;
        public const int ElseKeyword = 153;
        public const int EndIfKeyword = 154;
        public const int CaseKeyword = 155;
        public const int EndCaseKeyword = 156;
        public const int ForKeyword = 157;
        public const int ToKeyword = 158;
        public const int ByKeyword = 159;
        public const int DoKeyword = 160;
        public const int EndForKeyword = 161;
        public const int WhileKeyword = 162;
        public const int EndWhileKeyword = 163;
        public const int RepeatKeyword = 164;
        public const int UntilKeyword = 165;
        public const int EndRepeatKeyword = 166;
        public const int ExitKeyword = 167;
        public const int ContinueKeyword = 168;
        public const int ReturnKeyword = 169;
        public const int AsmKeyword = 170;
        public const int EndAsmKeyword = 171;
        public const int NotKeyword = 172;
        public const int AndKeyword = 173;
        public const int OrKeyword = 174;
        public const int XorKeyword = 175;

        /// <summary><c>MOD</c>.</summary>
        public const int Mod = 176;
        public const int ThisKeyword = 177;
        public const int SuperKeyword = 178;

        #endregion

        #region Elementary type keywords

        /// <summary><c>DT</c>, <c>DATE_AND_TIME</c> (and <c>TO_DT</c>).</summary>
        public const int DtKeyword = 179;
        public const int LdtKeyword = 180;
        public const int TodKeyword = 181;
        public const int LtodKeyword = 182;
        public const int DateKeyword = 183;
        public const int LdateKeyword = 184;
        public const int TimeKeyword = 185;
        public const int LtimeKeyword = 186;
        public const int BoolKeyword = 187;
        public const int ByteKeyword = 188;
        public const int WordKeyword = 189;
        public const int DwordKeyword = 190;
        public const int LwordKeyword = 191;
        public const int SintKeyword = 192;
        public const int IntKeyword = 193;
        public const int DintKeyword = 194;
        public const int LintKeyword = 195;
        public const int UsintKeyword = 196;
        public const int UintKeyword = 197;
        public const int UdintKeyword = 198;
        public const int UlintKeyword = 199;
        public const int RealKeyword = 200;
        public const int LrealKeyword = 201;
        public const int CharKeyword = 202;
        public const int WcharKeyword = 203;
        public const int StringKeyword = 204;
        public const int WStringKeyword = 205;

        #endregion

        #region Call-like operators (contextual: keywords only in front of '(', otherwise identifiers)

        public const int RefKeyword = 210;
        public const int NameOfKeyword = 211;
        public const int ShlKeyword = 212;
        public const int ShrKeyword = 213;
        public const int RolKeyword = 214;
        public const int RorKeyword = 215;
        public const int LboundKeyword = 216;
        public const int UboundKeyword = 217;

        #endregion

        private static readonly Dictionary<int, string> KindTexts = BuildKindTexts();

        /// <summary>
        /// The name of a kind, e.g. <c>IntKeyword</c> for 193; the number itself for an unknown kind.
        /// </summary>
        public static string GetKindText(int kind)
        {
            return KindTexts.TryGetValue(kind, out var text) ? text : kind.ToString();
        }

        private static Dictionary<int, string> BuildKindTexts()
        {
            var texts = new Dictionary<int, string>();
            foreach (var type in new[] { typeof(SyntaxKind), typeof(IecSyntaxKind) })
            {
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.IsLiteral && field.FieldType == typeof(int))
                    {
                        int value = (int)field.GetRawConstantValue();
                        if (!texts.ContainsKey(value)) texts.Add(value, field.Name);
                    }
                }
            }

            return texts;
        }
    }
}
