namespace EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

/// <summary>
/// The value ranges of the elementary (predefined) data types.
/// </summary>
internal static class PredefinedDataTypeBounds
{
    /// <summary>SINT: signed 8 bit.</summary>
    public static ScalarDataTypeBounds<decimal> SInt { get; } = new ScalarDataTypeBounds<decimal>(sbyte.MinValue, sbyte.MaxValue);

    /// <summary>INT: signed 16 bit.</summary>
    public static ScalarDataTypeBounds<decimal> Int { get; } = new ScalarDataTypeBounds<decimal>(short.MinValue, short.MaxValue);

    /// <summary>DINT: signed 32 bit.</summary>
    public static ScalarDataTypeBounds<decimal> DInt { get; } = new ScalarDataTypeBounds<decimal>(int.MinValue, int.MaxValue);

    /// <summary>LINT: signed 64 bit.</summary>
    public static ScalarDataTypeBounds<decimal> LInt { get; } = new ScalarDataTypeBounds<decimal>(long.MinValue, long.MaxValue);

    /// <summary>USINT: unsigned 8 bit.</summary>
    public static ScalarDataTypeBounds<decimal> USInt { get; } = new ScalarDataTypeBounds<decimal>(byte.MinValue, byte.MaxValue);

    /// <summary>UINT: unsigned 16 bit.</summary>
    public static ScalarDataTypeBounds<decimal> UInt { get; } = new ScalarDataTypeBounds<decimal>(ushort.MinValue, ushort.MaxValue);

    /// <summary>UDINT: unsigned 32 bit.</summary>
    public static ScalarDataTypeBounds<decimal> UDInt { get; } = new ScalarDataTypeBounds<decimal>(uint.MinValue, uint.MaxValue);

    /// <summary>ULINT: unsigned 64 bit.</summary>
    public static ScalarDataTypeBounds<decimal> ULInt { get; } = new ScalarDataTypeBounds<decimal>(ulong.MinValue, ulong.MaxValue);

    /// <summary>BYTE: bit string of 8 bits.</summary>
    public static ScalarDataTypeBounds<decimal> Byte => USInt;

    /// <summary>WORD: bit string of 16 bits.</summary>
    public static ScalarDataTypeBounds<decimal> Word => UInt;

    /// <summary>DWORD: bit string of 32 bits.</summary>
    public static ScalarDataTypeBounds<decimal> DWord => UDInt;

    /// <summary>LWORD: bit string of 64 bits.</summary>
    public static ScalarDataTypeBounds<decimal> LWord => ULInt;

    /// <summary>BOOL: FALSE (0) or TRUE (1).</summary>
    public static ScalarDataTypeBounds<decimal> Bool { get; } = new ScalarDataTypeBounds<decimal>(decimal.Zero, decimal.One);

    /// <summary>CHAR: 8 bit character code.</summary>
    public static ScalarDataTypeBounds<decimal> Char => USInt;

    /// <summary>WCHAR: 16 bit character code.</summary>
    public static ScalarDataTypeBounds<decimal> WChar => UInt;

    /// <summary>REAL: IEEE 754 single precision (the largest finite magnitude is 3.402823466E+38).</summary>
    public static ScalarDataTypeBounds<double> Real { get; } = new ScalarDataTypeBounds<double>(float.MinValue, float.MaxValue);

    /// <summary>LREAL: IEEE 754 double precision.</summary>
    public static ScalarDataTypeBounds<double> LReal { get; } = new ScalarDataTypeBounds<double>(double.MinValue, double.MaxValue);

    /// <summary>TIME: signed 64 bit duration.</summary>
    public static ScalarDataTypeBounds<HighPrecisionTimeSpan> Time { get; } = new ScalarDataTypeBounds<HighPrecisionTimeSpan>(DateTimeLimits.TimeMin, DateTimeLimits.ZeroTimeSpan, DateTimeLimits.TimeMax);

    /// <summary>LTIME: signed 64 bit duration in nanoseconds.</summary>
    public static ScalarDataTypeBounds<HighPrecisionTimeSpan> LTime { get; } = new ScalarDataTypeBounds<HighPrecisionTimeSpan>(DateTimeLimits.LTimeMin, DateTimeLimits.ZeroTimeSpan, DateTimeLimits.LTimeMax);

    /// <summary>DATE.</summary>
    public static ScalarDataTypeBounds<HighPrecisionDateTime> Date { get; } = new ScalarDataTypeBounds<HighPrecisionDateTime>(DateTimeLimits.DateMin, DateTimeLimits.DateMin, DateTimeLimits.DateMax);

    /// <summary>LDATE.</summary>
    public static ScalarDataTypeBounds<HighPrecisionDateTime> LDate { get; } = new ScalarDataTypeBounds<HighPrecisionDateTime>(DateTimeLimits.LDateMin, DateTimeLimits.LDateMin, DateTimeLimits.LDateMax);

    /// <summary>TIME_OF_DAY.</summary>
    public static ScalarDataTypeBounds<HighPrecisionDateTime> TimeOfDay { get; } = new ScalarDataTypeBounds<HighPrecisionDateTime>(DateTimeLimits.TimeOfDayMin, DateTimeLimits.TimeOfDayMin, DateTimeLimits.TimeOfDayMax);

    /// <summary>LTIME_OF_DAY.</summary>
    public static ScalarDataTypeBounds<HighPrecisionDateTime> LTOD { get; } = new ScalarDataTypeBounds<HighPrecisionDateTime>(DateTimeLimits.LTODMin, DateTimeLimits.LTODMin, DateTimeLimits.LTODMax);

    /// <summary>DATE_AND_TIME.</summary>
    public static ScalarDataTypeBounds<HighPrecisionDateTime> DateAndTime { get; } = new ScalarDataTypeBounds<HighPrecisionDateTime>(DateTimeLimits.DateAndTimeMin, DateTimeLimits.DateAndTimeMin, DateTimeLimits.DateAndTimeMax);

    /// <summary>LDATE_AND_TIME.</summary>
    public static ScalarDataTypeBounds<HighPrecisionDateTime> LDT { get; } = new ScalarDataTypeBounds<HighPrecisionDateTime>(DateTimeLimits.LDTMin, DateTimeLimits.LDTMin, DateTimeLimits.LDTMax);
}
