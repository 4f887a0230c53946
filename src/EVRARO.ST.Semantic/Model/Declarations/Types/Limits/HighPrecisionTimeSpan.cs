using System;
using System.Globalization;
using System.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

/// <summary>
/// A duration (TIME, LTIME) with nanosecond precision.
/// </summary>
/// <remarks>
/// The nanoseconds are kept as <see cref="decimal"/> (like <see cref="HighPrecisionDateTime.HighPrecisionTimestamp"/>), so the
/// full signed 64 bit nanosecond range of LTIME and values beyond it (for range checks) can be represented;
/// <see cref="TimeSpan"/> only has a precision of 100 ns.
/// </remarks>
[PublicAPI]
public readonly struct HighPrecisionTimeSpan : IComparable<HighPrecisionTimeSpan>
{
    /// <summary>
    /// Creates a duration from its components; all components are added (e.g. 25 hours are allowed).
    /// </summary>
    public HighPrecisionTimeSpan(int days, int hours, int minutes, int seconds, long nanoseconds)
        : this(days * (decimal)DateTimeConstants.DayInNanos
             + hours * (decimal)DateTimeConstants.HourInNanos
             + minutes * (decimal)DateTimeConstants.MinuteInNanos
             + seconds * (decimal)DateTimeConstants.SecondInNanos
             + nanoseconds)
    {
    }

    /// <summary>
    /// Creates a duration of the given (whole) number of nanoseconds.
    /// </summary>
    /// <param name="nanoseconds">The total number of nanoseconds; fractions of a nanosecond are truncated.</param>
    public HighPrecisionTimeSpan(decimal nanoseconds)
    {
        this.HighPrecisionTimestamp = decimal.Truncate(nanoseconds);
    }

    /// <summary>
    /// Gets the total number of nanoseconds of the duration.
    /// </summary>
    public decimal HighPrecisionTimestamp { get; }

    /// <summary>
    /// Returns the duration with the opposite sign.
    /// </summary>
    public HighPrecisionTimeSpan Negate() => new HighPrecisionTimeSpan(-this.HighPrecisionTimestamp);

    public int CompareTo(HighPrecisionTimeSpan other) => this.HighPrecisionTimestamp.CompareTo(other.HighPrecisionTimestamp);

    /// <summary>
    /// Returns the duration in IEC 61131-3 literal notation, e.g. <c>T#-1d2h3m4s5ms6us7ns</c>.
    /// </summary>
    public override string ToString()
    {
        decimal rest = Math.Abs(this.HighPrecisionTimestamp);
        if (rest == decimal.Zero)
        {
            return "T#0s";
        }

        var builder = new StringBuilder("T#");
        if (this.HighPrecisionTimestamp < decimal.Zero)
        {
            builder.Append('-');
        }

        void Append(decimal unitInNanos, string unit)
        {
            decimal count = decimal.Truncate(rest / unitInNanos);
            if (count != decimal.Zero)
            {
                builder.Append(count.ToString(CultureInfo.InvariantCulture)).Append(unit);
                rest -= count * unitInNanos;
            }
        }

        Append(DateTimeConstants.DayInNanos, "d");
        Append(DateTimeConstants.HourInNanos, "h");
        Append(DateTimeConstants.MinuteInNanos, "m");
        Append(DateTimeConstants.SecondInNanos, "s");
        Append(DateTimeConstants.MillisInNanos, "ms");
        Append(DateTimeConstants.MicrosInNanos, "us");
        Append(decimal.One, "ns");
        return builder.ToString();
    }
}
