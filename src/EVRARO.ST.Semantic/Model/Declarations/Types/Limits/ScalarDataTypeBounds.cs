using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types.Limits;

/// <summary>
/// The value range of a scalar data type: its lower bound, its default value and its upper bound (all inclusive).
/// </summary>
/// <typeparam name="T">The type of the values (e.g. <see cref="decimal"/>, <see cref="double"/>,
/// <see cref="HighPrecisionTimeSpan"/> or <see cref="HighPrecisionDateTime"/>).</typeparam>
[PublicAPI]
public readonly struct ScalarDataTypeBounds<T>
{
    /// <summary>
    /// Creates bounds whose default value is <c>default(T)</c> (e.g. zero) if that lies within the bounds,
    /// otherwise the lower bound.
    /// </summary>
    /// <param name="lowerBound">The smallest valid value.</param>
    /// <param name="upperBound">The largest valid value.</param>
    public ScalarDataTypeBounds(T lowerBound, T upperBound)
        : this(lowerBound, GetDefaultWithin(lowerBound, upperBound), upperBound)
    {
    }

    /// <summary>
    /// Creates bounds with an explicit default value.
    /// </summary>
    /// <param name="lowerBound">The smallest valid value.</param>
    /// <param name="defaultValue">The value of an uninitialized variable of the type.</param>
    /// <param name="upperBound">The largest valid value.</param>
    public ScalarDataTypeBounds(T lowerBound, T defaultValue, T upperBound)
    {
        this.LowerBound = lowerBound;
        this.Default = defaultValue;
        this.UpperBound = upperBound;
    }

    /// <summary>
    /// Gets the smallest valid value.
    /// </summary>
    public T LowerBound { get; }

    /// <summary>
    /// Gets the default value.
    /// </summary>
    public T Default { get; }

    /// <summary>
    /// Gets the largest valid value.
    /// </summary>
    public T UpperBound { get; }

    /// <summary>
    /// Deconstructs the bounds into <c>(lowerBound, default, upperBound)</c>.
    /// </summary>
    public void Deconstruct(out T lowerBound, out T defaultValue, out T upperBound)
    {
        lowerBound = this.LowerBound;
        defaultValue = this.Default;
        upperBound = this.UpperBound;
    }

    private static T GetDefaultWithin(T lowerBound, T upperBound)
    {
        T zero = default(T);
        Comparer<T> comparer = Comparer<T>.Default;
        return comparer.Compare(lowerBound, zero) <= 0 && comparer.Compare(zero, upperBound) <= 0 ? zero : lowerBound;
    }
}
