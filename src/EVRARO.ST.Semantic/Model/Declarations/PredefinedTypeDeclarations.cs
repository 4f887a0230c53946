using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    public static class PredefinedTypeDeclarations
    {
        /// <summary>
        ///     Type <c>SINT</c> is the signed 8-bit integer type. It may only store signed numbers (or zero).
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration SInt { get; }

        /// <summary>
        ///     Type <c>INT</c> is the signed 16-bit integer type. It may only store signed numbers (or zero).
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration Int { get; }

        /// <summary>
        ///     Type <c>DINT</c> is the signed 32-bit integer type. It may only store signed numbers (or zero).
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration DInt { get; }

        /// <summary>
        ///     Type <c>LINT</c> is the signed 64-bit integer type. It may only store signed numbers (or zero).
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration LInt { get; }

        /// <summary>
        ///     Type <c>USINT</c> is the unsigned 8-bit integer type. It may only store unsigned numbers.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration USInt { get; }

        /// <summary>
        ///     Type <c>UINT</c> is the unsigned 16-bit integer type. It may only store unsigned numbers.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration UInt { get; }

        /// <summary>
        ///     Type <c>UDINT</c> is the unsigned 32-bit integer type. It may only store unsigned numbers.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration UDInt { get; }

        /// <summary>
        ///     Type <c>ULINT</c> is the unsigned 64-bit integer type. It may only store unsigned numbers.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration ULInt { get; }

        /// <summary>
        ///     Bit-type <c>BYTE</c> has a fixed size of 8 bits.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration Byte { get; }

        /// <summary>
        ///     Bit-type <c>WORD</c> has a fixed size of 16 bits.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration Word { get; }

        /// <summary>
        ///     Bit-type <c>DWORD</c> has a fixed size of 32 bits.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration DWord { get; }

        /// <summary>
        ///     Bit-type <c>LWORD</c> has a fixed size of 64 bits.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration LWord { get; }

        /// <summary>
        ///     Type <c>REAL</c> has a fixed size of 32 bits.
        /// </summary>
        /// See <see href="http://www.software-plc.net/programming-reference/data-types/#real">IEC 61131-3 Data types</see>
        [NotNull]
        public static IScalarTypeDeclaration Real { get; }

        /// <summary>
        ///     Type <c>LREAL</c> has a fixed size of 64 bits.
        /// </summary>
        /// See <see href="http://www.software-plc.net/programming-reference/data-types/#real">IEC 61131-3 Data types</see>
        [NotNull]
        public static IScalarTypeDeclaration LReal { get; }

        /// <summary>
        ///     Type <c>TIME</c> has a fixed size of 64 bits and
        ///     can have a maximum millisecond precision (milliseconds are always displayed in double digits!).
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration Time { get; }

        /// <summary>
        ///     Type <c>LTIME</c> has a fixed size of 64 bits and
        ///     can have a nanosecond precision (milliseconds will always be displayed in double digits!).
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration LTime { get; }

        /// <summary>
        ///     Type <c>DATE</c> has a fixed size of 64 bits and can have a maximum millisecond precision.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration Date { get; }

        /// <summary>
        ///     Type <c>LDATE</c> has a fixed size of 64 bits and can have a nanosecond precision.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration LDate { get; }

        /// <summary>
        ///     Type <c>TOD</c> has a fixed size of 64 bits and can have a maximum millisecond precision.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration TOD { get; }

        /// <summary>
        ///     Type <c>LTOD</c> has a fixed size of 64 bits and can have a nanosecond precision.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration LTOD { get; }

        /// <summary>
        ///     Type <c>DT</c> has a fixed size of 64 bits and can have a maximum millisecond precision.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration DT { get; }

        /// <summary>
        ///     Type <c>LDT</c> has a fixed size of 64 bits and can have a nanosecond precision.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration LDT { get; }

        /// <summary>
        ///     Type <c>STRING</c>  has an implementation-dependent fixed size and is a string of <c>CHAR</c>.
        /// </summary>
        [NotNull]
        public static IStringTypeDeclaration String { get; }

        /// <summary>
        ///     Type <c>WSTRING</c> has an implementation-dependent fixed size and is a string of <c>WCHAR</c>.
        /// </summary>
        [NotNull]
        public static IStringTypeDeclaration WString { get; }

        /// <summary>
        ///     Type <c>BOOL</c> has a fixed size of 1 bit and can only store the values TRUE (1) or FALSE (0).
        /// </summary>
        /// See <see href="http://www.software-plc.net/programming-reference/data-types/#bool">IEC 61131-3 Data types</see>
        [NotNull]
        public static IScalarTypeDeclaration Bool { get; }

        /// <summary>
        ///     Type <c>CHAR</c> has a fixed size of 8 bits and represents a character with an 8-bit code.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration Char { get; }

        /// <summary>
        ///     Type <c>WCHAR</c> has a fixed size of 16 bits and represents a character with a 16-bit code.
        /// </summary>
        [NotNull]
        public static IScalarTypeDeclaration WChar { get; }

        static PredefinedTypeDeclarations()
        {
            SInt   = CreatePredefinedTypeDecl("SINT",           GenericDataType.AnySigned,     8, PredefinedDataTypeBounds.SInt, new DecimalValueProvider(58));
            Int    = CreatePredefinedTypeDecl("INT",            GenericDataType.AnySigned,    16, PredefinedDataTypeBounds.Int, new DecimalValueProvider(59));
            DInt   = CreatePredefinedTypeDecl("DINT",           GenericDataType.AnySigned,    32, PredefinedDataTypeBounds.DInt, new DecimalValueProvider(60));
            LInt   = CreatePredefinedTypeDecl("LINT",           GenericDataType.AnySigned,    64, PredefinedDataTypeBounds.LInt, new DecimalValueProvider(61));
            USInt  = CreatePredefinedTypeDecl("USINT",          GenericDataType.AnyUnsigned,   8, PredefinedDataTypeBounds.USInt, new DecimalValueProvider(62));
            UInt   = CreatePredefinedTypeDecl("UINT",           GenericDataType.AnyUnsigned,  16, PredefinedDataTypeBounds.UInt, new DecimalValueProvider(63));
            UDInt  = CreatePredefinedTypeDecl("UDINT",          GenericDataType.AnyUnsigned,  32, PredefinedDataTypeBounds.UDInt, new DecimalValueProvider(64));
            ULInt  = CreatePredefinedTypeDecl("ULINT",          GenericDataType.AnyUnsigned,  64, PredefinedDataTypeBounds.ULInt, new DecimalValueProvider(65));
            Byte   = CreatePredefinedTypeDecl("BYTE",           GenericDataType.AnyBit,        8, PredefinedDataTypeBounds.Byte, new DecimalValueProvider(68));
            Word   = CreatePredefinedTypeDecl("WORD",           GenericDataType.AnyBit,       16, PredefinedDataTypeBounds.Word, new DecimalValueProvider(69));
            DWord  = CreatePredefinedTypeDecl("DWORD",          GenericDataType.AnyBit,       32, PredefinedDataTypeBounds.DWord, new DecimalValueProvider(70));
            LWord  = CreatePredefinedTypeDecl("LWORD",          GenericDataType.AnyBit,       64, PredefinedDataTypeBounds.LWord, new DecimalValueProvider(71));
            Real   = CreatePredefinedTypeDecl("REAL",           GenericDataType.AnyReal,      32, PredefinedDataTypeBounds.Real, new RealValueProvider());
            LReal  = CreatePredefinedTypeDecl("LREAL",          GenericDataType.AnyReal,      64, PredefinedDataTypeBounds.LReal, new RealValueProvider());
            Time   = CreatePredefinedTypeDecl("TIME",           GenericDataType.AnyDuration,  64, PredefinedDataTypeBounds.Time, new DurationValueProvider(), DateTimeLimits.ZeroTimeSpan);
            LTime  = CreatePredefinedTypeDecl("LTIME",          GenericDataType.AnyDuration,  64, PredefinedDataTypeBounds.LTime, new DurationValueProvider(), DateTimeLimits.ZeroTimeSpan);
            Date   = CreatePredefinedTypeDecl("DATE",           GenericDataType.AnyDate,      64, PredefinedDataTypeBounds.Date, new DateValueProvider(), DateTimeLimits.DateMin);
            LDate  = CreatePredefinedTypeDecl("LDATE",          GenericDataType.AnyDate,      64, PredefinedDataTypeBounds.LDate, new DateValueProvider(), DateTimeLimits.LDateMin);
            TOD    = CreatePredefinedTypeDecl("TIME_OF_DAY",    GenericDataType.AnyDate,      64, PredefinedDataTypeBounds.TimeOfDay, new TimeValueProvider(), DateTimeLimits.TimeOfDayMin);
            LTOD   = CreatePredefinedTypeDecl("LTIME_OF_DAY",   GenericDataType.AnyDate,      64, PredefinedDataTypeBounds.LTOD, new TimeValueProvider(), DateTimeLimits.LTODMin);
            DT     = CreatePredefinedTypeDecl("DATE_AND_TIME",  GenericDataType.AnyDate,      64, PredefinedDataTypeBounds.DateAndTime, new DateAndTimeValueProvider(), DateTimeLimits.DateAndTimeMin);
            LDT    = CreatePredefinedTypeDecl("LDATE_AND_TIME", GenericDataType.AnyDate,      64, PredefinedDataTypeBounds.LDT, new DateAndTimeValueProvider(), DateTimeLimits.LDTMin);
            Bool   = CreatePredefinedTypeDecl("BOOL",           GenericDataType.AnyBit,        1, PredefinedDataTypeBounds.Bool, new BoolValueProvider());
            var stringValueProvider = new StringOrCharValueProvider(new DecimalValueProvider(74));
            Char   = CreatePredefinedTypeDecl("CHAR",           GenericDataType.AnyChar,       8, PredefinedDataTypeBounds.Char, stringValueProvider);
            var wStringValueProvider = new StringOrCharValueProvider(new DecimalValueProvider(75));
            WChar  = CreatePredefinedTypeDecl("WCHAR",          GenericDataType.AnyChar,      16, PredefinedDataTypeBounds.WChar, wStringValueProvider);
            String = CreatePredefinedStringTypeDecl(Char, stringValueProvider, false);
            WString = CreatePredefinedStringTypeDecl(WChar, wStringValueProvider, true);
            InitializeImplicitConversions();
        }
        
        private static void InitializeImplicitConversions()
        {
            // Explicitly cast to ScalarTypeDeclarations to get rid of the Non-Generic type issue
            var realTypeDecl = (ScalarTypeDeclaration<double>) Real;
            realTypeDecl.ImplicitConvertibleTypes.Add(LReal);

            var dIntTypeDecl = (ScalarTypeDeclaration<decimal>) DInt;
            dIntTypeDecl.ImplicitConvertibleTypes.Add(LReal);
            dIntTypeDecl.ImplicitConvertibleTypes.Add(LInt);

            var intTypeDecl = (ScalarTypeDeclaration<decimal>) Int;
            intTypeDecl.ImplicitConvertibleTypes.Add(LReal);
            intTypeDecl.ImplicitConvertibleTypes.Add(realTypeDecl);
            intTypeDecl.ImplicitConvertibleTypes.Add(LInt);
            intTypeDecl.ImplicitConvertibleTypes.Add(dIntTypeDecl);

            var sIntTypeDecl = (ScalarTypeDeclaration<decimal>) SInt;
            sIntTypeDecl.ImplicitConvertibleTypes.Add(LReal);
            sIntTypeDecl.ImplicitConvertibleTypes.Add(realTypeDecl);
            sIntTypeDecl.ImplicitConvertibleTypes.Add(LInt);
            sIntTypeDecl.ImplicitConvertibleTypes.Add(dIntTypeDecl);
            sIntTypeDecl.ImplicitConvertibleTypes.Add(intTypeDecl);

            var uDIntTypeDecl = (ScalarTypeDeclaration<decimal>) UDInt;
            uDIntTypeDecl.ImplicitConvertibleTypes.Add(LReal);
            uDIntTypeDecl.ImplicitConvertibleTypes.Add(LInt);
            uDIntTypeDecl.ImplicitConvertibleTypes.Add(ULInt);

            var uIntTypeDecl = (ScalarTypeDeclaration<decimal>) UInt;
            uIntTypeDecl.ImplicitConvertibleTypes.Add(LReal);
            uIntTypeDecl.ImplicitConvertibleTypes.Add(realTypeDecl);
            uIntTypeDecl.ImplicitConvertibleTypes.Add(LInt);
            uIntTypeDecl.ImplicitConvertibleTypes.Add(dIntTypeDecl);
            uIntTypeDecl.ImplicitConvertibleTypes.Add(ULInt);
            uIntTypeDecl.ImplicitConvertibleTypes.Add(uDIntTypeDecl);

            var uSIntTypeDecl = (ScalarTypeDeclaration<decimal>) USInt;
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(LReal);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(realTypeDecl);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(LInt);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(dIntTypeDecl);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(intTypeDecl);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(ULInt);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(uDIntTypeDecl);
            uSIntTypeDecl.ImplicitConvertibleTypes.Add(uIntTypeDecl);

            var dWordTypeDecl = (ScalarTypeDeclaration<decimal>) DWord;
            dWordTypeDecl.ImplicitConvertibleTypes.Add(LWord);

            var wordTypeDecl = (ScalarTypeDeclaration<decimal>) Word;
            wordTypeDecl.ImplicitConvertibleTypes.Add(LWord);
            wordTypeDecl.ImplicitConvertibleTypes.Add(dWordTypeDecl);

            var byteTypeDecl = (ScalarTypeDeclaration<decimal>) Byte;
            byteTypeDecl.ImplicitConvertibleTypes.Add(LWord);
            byteTypeDecl.ImplicitConvertibleTypes.Add(dWordTypeDecl);
            byteTypeDecl.ImplicitConvertibleTypes.Add(wordTypeDecl);

            var boolTypeDecl = (ScalarTypeDeclaration<decimal>) Bool;
            boolTypeDecl.ImplicitConvertibleTypes.Add(LWord);
            boolTypeDecl.ImplicitConvertibleTypes.Add(dWordTypeDecl);
            boolTypeDecl.ImplicitConvertibleTypes.Add(wordTypeDecl);
            boolTypeDecl.ImplicitConvertibleTypes.Add(byteTypeDecl);

            var timeTypeDecl = (ScalarTypeDeclaration<HighPrecisionTimeSpan>) Time;
            timeTypeDecl.ImplicitConvertibleTypes.Add(LTime);

            var dateTypeDecl = (ScalarTypeDeclaration<HighPrecisionDateTime>) Date;
            dateTypeDecl.ImplicitConvertibleTypes.Add(LDate);

            var todTypeDecl = (ScalarTypeDeclaration<HighPrecisionDateTime>) TOD;
            todTypeDecl.ImplicitConvertibleTypes.Add(LTOD);

            var dtTypeDecl = (ScalarTypeDeclaration<HighPrecisionDateTime>) DT;
            dtTypeDecl.ImplicitConvertibleTypes.Add(LDT);
        }

        [NotNull]
        [ItemNotNull]
        public static IEnumerable<ITypeDeclaration> All
        {
            get
            {
                yield return SInt;
                yield return Int;
                yield return DInt;
                yield return LInt;
                yield return USInt;
                yield return UInt;
                yield return UDInt;
                yield return ULInt;
                yield return Byte;
                yield return Word;
                yield return DWord;
                yield return LWord;
                yield return Real;
                yield return LReal;
                yield return Time;
                yield return LTime;
                yield return Date;
                yield return LDate;
                yield return TOD;
                yield return LTOD;
                yield return DT;
                yield return LDT;
                yield return String;
                yield return WString;
                yield return Bool;
                yield return Char;
                yield return WChar;
            }
        }

        internal static void DeclareInScope(IEditableScope predefinedScope)
        {
            foreach (ITypeDeclaration type in All)
            {
                predefinedScope.Add(type);
            }
        }

        [NotNull]
        private static IScalarTypeDeclaration CreatePredefinedTypeDecl<T>([NotNull] string name, GenericDataType genericDataType, int bitWidth, ScalarDataTypeBounds<T> bounds, [NotNull] IValueProvider<T> valueProvider, T defaultValue = default(T))
        where T : IComparable<T>
        {
            var symbol = new Symbol(name, Text.Location.None);
            var type = new ScalarTypeDeclaration<T>(symbol, genericDataType, bitWidth, bounds, valueProvider);
            // Initialize each type with a default value
            var initializer = new SemanticInitializerExpression(new SemanticConstantValue<T>(defaultValue, type, Text.Location.None), Text.Location.None);
            type.Initializer = initializer;
            symbol.Declaration = type;
            return type;
        }

        [NotNull]
        private static IStringTypeDeclaration CreatePredefinedStringTypeDecl([NotNull] IScalarTypeDeclaration charType, [NotNull] IValueProvider<string> valueProvider, bool isWString)
        {
            var name = isWString ? "WSTRING" : "STRING";
            var symbol = new Symbol(name, Text.Location.None);
            var type = new StringTypeDeclaration(EmptyScope.Instance, symbol, Text.Location.None, charType, valueProvider);

            symbol.Declaration = type;
            return type;
        }
    }
}
