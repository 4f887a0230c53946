/*
 * Holds a UTC calendar date and time of day as separate fields, with the part below one second
 * kept as a nanosecond count, so precision finer than a DateTime tick is kept. Conversions go
 * through nanoseconds since the epoch. The getters rebuild a DateTime from the fields at
 * whole-second level and add Nanosecond. The setters split a nanosecond count into date fields,
 * time fields and a sub-second remainder. The fields are public and unchecked, so anything that
 * builds a DateTime from them throws when they are out of range, and IsValid checks them first.
 */
using System;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

/// <summary>
/// HighPrecisionDateTime which has nanosecond precision.
/// </summary>
/// <remarks>
/// Later if a newer .NET is used switch to https://docs.microsoft.com/en-us/dotnet/api/system.datetimeoffset
/// but for now the native .net datetime struct is not sufficient.
/// see https://docs.microsoft.com/de-de/dotnet/api/system.datetime?view=netframework-4.7.2#PrecisionInDateTime
/// </remarks>
[PublicAPI]
public class HighPrecisionDateTime : IComparable<HighPrecisionDateTime>, IConvertible
{
    /// <summary>
    /// DateTime tick count at 1970-01-01 UTC; subtracting it turns DateTime ticks into ticks since
    /// the epoch.
    /// </summary>
    const long TicksToEpoch = 621_355_968_000_000_000;
    /// <summary>
    /// One DateTime tick is 100 ns, so ticks times this gives nanoseconds.
    /// </summary>
    const long TicksToNanos = 100;
    public const ushort MaxYear = 9999;

    /// <summary>
    /// Starts at day 0, the epoch date, with Weekday 5 (Thursday) and all time fields zero.
    /// </summary>
    public HighPrecisionDateTime() => SetDaysSinceEpoch(0);

    public ushort Year { get; set; }
    public byte Month { get; set; }
    public byte Day { get; set; }
    /// <summary>
    /// Runs 1 to 7 with Sunday as 1, because AssignDate adds one to DayOfWeek, which counts Sunday
    /// as 0; the conversions never read it.
    /// </summary>
    public byte Weekday { get; set; }

    public byte Hour { get; set; }
    public byte Minute { get; set; }
    public byte Second { get; set; }
    public int Millisecond
    {
        // Derived from Nanosecond, which holds the whole part below one second; the getter
        // truncates, and setting it replaces any finer nanoseconds.
        get => (int)(Nanosecond / DateTimeConstants.MillisInNanos);
        set => Nanosecond = value * DateTimeConstants.MillisInNanos;
    }

    public long Nanosecond { get; set; }

    public decimal Timestamp
    {
        // Decimal division is not rounded, so a Nanosecond below a full millisecond shows up as a
        // fraction of a millisecond.
        get => GetNanosSinceEpoch() / DateTimeConstants.MillisInNanos;
        set => SetNanosSinceEpoch(value * DateTimeConstants.MillisInNanos);
    }
    public decimal HighPrecisionTimestamp
    {
        get => GetNanosSinceEpoch();
        set => SetNanosSinceEpoch(value);
    }

    public int DaysSinceEpoch
    {
        get => GetDaysSinceEpoch();
        set => SetDaysSinceEpoch(value);
    }

    public void SetTimeInMillis(int millis)
    {
        // Converts millis in a scratch value and copies only its time of day, so this date stays
        // and whole days are dropped: 25 hours becomes 01:00:00.
        AssignTime(new HighPrecisionDateTime { Timestamp = millis });
    }

    public void SetTimeInNanos(long nanos)
    {
        AssignTime(new HighPrecisionDateTime { HighPrecisionTimestamp = nanos });
    }

    /// <summary>
    /// The two date checks must pass first, because DaysInMonth and the DateTime built for
    /// HighPrecisionTimestamp throw on out-of-range fields; both bounds are inclusive.
    /// </summary>
    public bool IsValid(decimal minNanos, decimal maxNanos)
    {
        if (!IsReliableDate())   return false;
        if (!IsExistingDate())   return false;

        decimal nanos = HighPrecisionTimestamp;
        if (nanos < minNanos || nanos > maxNanos) return false;
        return true;
    }

    public bool IsReliableDate()
    {
        // Checks field ranges only, not the calendar: day 31 passes in every month and is rejected
        // later by IsExistingDate.
        return Year > 0 && Year <= MaxYear
            && Month > 0 && Month < 13
            && Day > 0 && Day < 32
            && Hour < 24
            && Minute < 60
            && Second < 60;
    }

    public override string ToString()
    {
        return $"{Year}-{Month}-{Day}-{Hour}:{Minute}:{Second}.{Nanosecond}";
    }

    private bool IsExistingDate()
    {
        return Day <= DateTime.DaysInMonth(Year, Month);
    }

    private decimal GetNanosSinceEpoch()
    {
        // Scales whole-second ticks to nanoseconds in decimal and then adds the sub-second
        // Nanosecond; throws if the fields do not form a valid DateTime.
        return ((decimal)new DateTime(Year, Month, Day, Hour, Minute, Second, DateTimeKind.Utc).Ticks - TicksToEpoch) * TicksToNanos + Nanosecond;
    }

    private void SetNanosSinceEpoch(decimal nanos)
    {
        // Floor rather than truncation, so a negative count lands on the earlier tick: -1 ns gives
        // tick -1, one tick before the epoch.
        long totalTicks = (long)Math.Floor(nanos / TicksToNanos);
        long dateTimeTicks = TicksToEpoch + totalTicks;

        var converted = new DateTime(dateTimeTicks, DateTimeKind.Utc);
        AssignDate(converted);
        // Decimal % keeps the sign, so the remainder is shifted into 0 to SecondInNanos minus 1:
        // -1 ns gives SecondInNanos minus 1, matching second 59 taken from converted.
        AssignTime(converted, (long)((nanos % DateTimeConstants.SecondInNanos + DateTimeConstants.SecondInNanos) % DateTimeConstants.SecondInNanos));
    }

    private void AssignDate(DateTime dateTime)
    {
        Year = (ushort)dateTime.Year;
        Month = (byte)dateTime.Month;
        Day = (byte)dateTime.Day;

        Weekday = (byte)((int)dateTime.DayOfWeek + 1);
    }

    private void AssignTime(DateTime dateTime, long nanos)
    {
        Hour = (byte)dateTime.Hour;
        Minute = (byte)dateTime.Minute;
        Second = (byte)dateTime.Second;
        Nanosecond = nanos;
    }
    private void AssignTime(HighPrecisionDateTime other)
    {
        Hour = other.Hour;
        Minute = other.Minute;
        Second = other.Second;
        Nanosecond = other.Nanosecond;
    }

    private int GetDaysSinceEpoch()
    {
        var epochDate = NewEpochDate();
        var actual = NewDate();
        // NewDate includes the time, so Floor counts partial days down: noon on the day before the
        // epoch is -0.5 days, which gives -1.
        return (int)Math.Floor((actual - epochDate).TotalDays);
    }

    private void SetDaysSinceEpoch(int days)
    {
        var epochDate = NewEpochDate();
        // Only the date fields and Weekday change; the time of day is kept.
        var span = new TimeSpan(days, 0, 0, 0);
        var converted = epochDate + span;

        AssignDate(converted);
    }
    /// <summary>
    /// Anything below one millisecond is dropped, since this DateTime constructor takes whole
    /// milliseconds.
    /// </summary>
    private DateTime NewDate() => new DateTime(Year, Month, Day, Hour, Minute, Second, Millisecond, DateTimeKind.Utc);

    private static DateTime NewEpochDate() => new DateTime(TicksToEpoch, DateTimeKind.Utc);

    public int CompareTo(HighPrecisionDateTime other) => GetNanosSinceEpoch().CompareTo(other.GetNanosSinceEpoch());

    public static bool operator < (HighPrecisionDateTime left, HighPrecisionDateTime right) => left.CompareTo(right) < 0;
    public static bool operator > (HighPrecisionDateTime left, HighPrecisionDateTime right) => left.CompareTo(right) > 0;
    public static bool operator <= (HighPrecisionDateTime left, HighPrecisionDateTime right) => left.CompareTo(right) <= 0;
    public static bool operator >= (HighPrecisionDateTime left, HighPrecisionDateTime right) => left.CompareTo(right) >= 0;

    #region Implementation of IConvertible

    TypeCode IConvertible.GetTypeCode() => TypeCode.Object;

    bool IConvertible.ToBoolean(IFormatProvider provider) => throw new NotSupportedException();

    char IConvertible.ToChar(IFormatProvider provider) => throw new NotSupportedException();

    sbyte IConvertible.ToSByte(IFormatProvider provider) => throw new NotSupportedException();

    byte IConvertible.ToByte(IFormatProvider provider) => throw new NotSupportedException();

    short IConvertible.ToInt16(IFormatProvider provider) => throw new NotSupportedException();

    ushort IConvertible.ToUInt16(IFormatProvider provider) => throw new NotSupportedException();

    int IConvertible.ToInt32(IFormatProvider provider) => throw new NotSupportedException();

    uint IConvertible.ToUInt32(IFormatProvider provider) => throw new NotSupportedException();

    public long ToInt64(IFormatProvider provider) => Convert.ToInt64(this.HighPrecisionTimestamp, provider);

    /// <summary>
    /// Dates before the epoch give a negative count, which Convert.ToUInt64 rejects with
    /// OverflowException.
    /// </summary>
    public ulong ToUInt64(IFormatProvider provider) => Convert.ToUInt64(this.HighPrecisionTimestamp, provider);

    float IConvertible.ToSingle(IFormatProvider provider) => throw new NotSupportedException();

    double IConvertible.ToDouble(IFormatProvider provider) => throw new NotSupportedException();

    public decimal ToDecimal(IFormatProvider provider) => this.HighPrecisionTimestamp;

    public DateTime ToDateTime(IFormatProvider provider) => this.NewDate();

    public string ToString(IFormatProvider provider) => this.ToString();

    /// <summary>
    /// Handles its own type, long, ulong, decimal, DateTime and string through the methods above;
    /// every other target throws NotSupportedException.
    /// </summary>
    public object ToType(Type conversionType, IFormatProvider provider)
    {
        if (conversionType == typeof(HighPrecisionDateTime))
        {
            return this;
        }

        if (conversionType == typeof(long))
        {
            return ToInt64(provider);
        }

        if (conversionType == typeof(ulong))
        {
            return ToUInt64(provider);
        }

        if (conversionType == typeof(decimal))
        {
            return ToDecimal(provider);
        }

        if (conversionType == typeof(DateTime))
        {
            return ToDateTime(provider);
        }

        if (conversionType == typeof(string))
        {
            return this.ToString(provider);
        }

        throw new NotSupportedException();
    }

    #endregion
}
