/*
 * Holds fixed lower and upper bounds for duration, time-of-day, date and date-time values. Each
 * bound is built once as a static property. The unprefixed names return the same instances as
 * their L-prefixed counterparts, so both spellings share one bound.
 */
namespace EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

internal static class DateTimeLimits
{
    public static HighPrecisionTimeSpan ZeroTimeSpan { get; } = new HighPrecisionTimeSpan(0, 0, 0, 0, 0);

    /// <summary>
    /// Before negation, the magnitude is one nanosecond larger than LTimeMax. This gives the
    /// asymmetric range of a signed 64-bit nanosecond count, whose maximum equals 106751 days
    /// 23:47:16.854775807.
    /// </summary>
    public static HighPrecisionTimeSpan LTimeMin { get; } = new HighPrecisionTimeSpan(106751, 23, 47, 16, 854775808).Negate();
    public static HighPrecisionTimeSpan LTimeMax { get; } = new HighPrecisionTimeSpan(106751, 23, 47, 16, 854775807);

    public static HighPrecisionDateTime LTODMin { get; } = new HighPrecisionDateTime();
    public static HighPrecisionDateTime LTODMax { get; } = new HighPrecisionDateTime { Hour = 23, Minute = 59, Second = 59, Nanosecond = 999_999_999 };

    public static HighPrecisionDateTime LDateMin { get; } = new HighPrecisionDateTime { Year = 1970, Month = 1, Day = 1 };
    public static HighPrecisionDateTime LDateMax { get; } = new HighPrecisionDateTime { Year = 2262, Month = 4, Day = 11 };

    public static HighPrecisionDateTime LDTMin { get; } = new HighPrecisionDateTime { Year = 1970, Month = 1, Day = 1 };
    /// <summary>
    /// This equals 1970-01-01 plus that same 64-bit nanosecond maximum. LDateMax keeps only its
    /// date part, 2262-04-11.
    /// </summary>
    public static HighPrecisionDateTime LDTMax { get; } = new HighPrecisionDateTime { Year = 2262, Month = 4, Day = 11, Hour = 23, Minute = 47, Second = 16, Nanosecond = 854_775_807 };

    public static HighPrecisionTimeSpan TimeMin => LTimeMin;
    public static HighPrecisionTimeSpan TimeMax => LTimeMax;

    public static HighPrecisionDateTime TimeOfDayMin => LTODMin;
    public static HighPrecisionDateTime TimeOfDayMax => LTODMax;

    public static HighPrecisionDateTime DateMin => LDateMin;
    public static HighPrecisionDateTime DateMax => LDateMax;

    public static HighPrecisionDateTime DateAndTimeMin => LDTMin;
    public static HighPrecisionDateTime DateAndTimeMax => LDTMax;
}
