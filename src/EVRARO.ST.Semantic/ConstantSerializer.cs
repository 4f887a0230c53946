/*
 * Converts a constant value into a byte array laid out for its target type. Both public entry
 * points build a set of deferred getters, one for each value kind. They then call
 * SerializeConstantValue, which chooses the encoding from the target type and invokes only the
 * getter that encoding needs. Integer-like, date and duration values are written as fixed-width
 * integers through BitConverter, so byte order follows the machine. Reals are written as float or
 * double, and strings as UTF-16 or Latin-1.
 */
using System;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model.Declarations;

namespace EVRARO.ST.Semantic
{
    /// <summary>
    /// Serializes constant points.
    /// </summary>
    [PublicAPI]
    public static class ConstantSerializer
    {
        /// <summary>
        /// Serializes constant initializer value of type <typeparamref name="T"/> to <paramref name="type"/>.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="value">Value of type <typeparamref name="T"/>.</param>
        /// <param name="type">Target value type declaration.</param>
        /// <returns>Serialized value.</returns>
        public static byte[] Serialize<T>(T value, [NotNull] ITypeDeclaration type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            // Each lambda unboxes through object, which fails unless the value's runtime type
            // matches exactly. Because only the getter matching the target type runs, mismatched
            // casts are never evaluated. The target type serves as both source and destination
            // type, so the decimal-to-double branch is never taken here.
            return SerializeConstantValue(() => (decimal)(object)value,
                () => (double)(object)value,
                () => (HighPrecisionDateTime)(object)value,
                () => (HighPrecisionTimeSpan)(object)value,
                () => (string)(object)value, type, type);
        }

        /// <summary>
        /// Serializes an expression's constant value, optionally to the type it is implicitly
        /// converted to.
        /// </summary>
        public static byte[] SerializeValueOfExpression(
            [NotNull] ISemanticExpression expression,
            [CanBeNull] ITypeDeclaration implicitConvertedType = null)
        {
            if (expression == null) throw new ArgumentNullException(nameof(expression));
            // The target is the converted type when given, otherwise the expression's own type.
            // The source stays the expression's type, so a decimal constant stored as a real is
            // read as decimal first.
            return SerializeConstantValue(
                expression.GetValue<decimal>,
                expression.GetValue<double>,
                expression.GetValue<HighPrecisionDateTime>,
                expression.GetValue<HighPrecisionTimeSpan>,
                expression.GetValue<string>,
                implicitConvertedType ?? expression.Type,
                expression.Type);
        }

        private static byte[] SerializeConstantValue(
            [NotNull] Func<decimal> getDecimal,
            [NotNull] Func<double> getDouble,
            [NotNull] Func<HighPrecisionDateTime> getDateTime,
            [NotNull] Func<HighPrecisionTimeSpan> getTimespan,
            [NotNull] Func<string> getString,
            [NotNull] ITypeDeclaration toType,
            [NotNull] ITypeDeclaration fromType)
        {
            // Case order matters. Enums and decimal scalars use their own width and sign. Named
            // value types use their underlying value type.
            switch (toType)
            {
                case IEnumTypeDeclaration _:
                case ScalarTypeDeclaration<decimal> _:
                    return SerializeDecimal(getDecimal(), toType);
                case INamedValueTypeDeclaration namedValueType:
                    return SerializeDecimal(getDecimal(), namedValueType.ValueTypeAccess.Type);
                // When the source is decimal, for example a literal 3 assigned to a real, the
                // value is read as decimal and converted to double.
                case ScalarTypeDeclaration<double> _:
                    return ConstantSerializer.SerializeReal(
                        fromType is ScalarTypeDeclaration<decimal> ? (double)getDecimal() : getDouble(),
                        toType);
                // Dates and durations are stored as their high-precision timestamp, encoded with
                // the width and sign of LInt.
                case ScalarTypeDeclaration<HighPrecisionDateTime> _:
                    return SerializeDecimal(getDateTime().HighPrecisionTimestamp, PredefinedTypeDeclarations.LInt);
                case ScalarTypeDeclaration<HighPrecisionTimeSpan> _:
                    return SerializeDecimal(getTimespan().HighPrecisionTimestamp, PredefinedTypeDeclarations.LInt);
                case IStringTypeDeclaration stringTypeDeclaration:
                    return ConstantSerializer.SerializeString(getString(), stringTypeDeclaration);
                default:
                    throw new ArgumentException(
                        $"Unknown value type in serialization: {toType}.",
                        nameof(toType));
            }
        }

        /// <summary>
        /// The width comes from the scalar declaration, so a non-scalar type throws
        /// InvalidCastException. Decimal-to-integer casts truncate fractions and throw
        /// OverflowException for out-of-range values.
        /// </summary>
        private static byte[] SerializeDecimal(decimal value, ITypeDeclaration type)
        {
            bool signed = type.IsOfGenericType(GenericDataType.AnySigned);
            int bitWidth = ((IScalarTypeDeclaration) type).BitWidth;
            switch (bitWidth)
            {
                // Any non-zero value yields the single byte 1, and zero yields 0.
                case 1:
                    return BitConverter.GetBytes(value != decimal.Zero);
                // A signed value is cast to sbyte, then reinterpreted as byte, so -1 becomes 0xFF
                // in the default unchecked context.
                case 8:
                    if (signed)
                    {
                        return new[]{(byte)(sbyte)value};
                    }
                    return new[]{(byte)value};
                // BitConverter uses machine byte order, so -2 as a signed 16-bit value gives FE FF
                // on a little-endian host.
                case 16:
                    if (signed)
                    {
                        return BitConverter.GetBytes((short)value);
                    }
                    return BitConverter.GetBytes((ushort)value);
                case 32:
                    if (signed)
                    {
                        return BitConverter.GetBytes((int)value);
                    }
                    return BitConverter.GetBytes((uint)value);
                case 64:
                    if (signed)
                    {
                        return BitConverter.GetBytes((long)value);
                    }
                    return BitConverter.GetBytes((ulong)value);
                default:
                    throw new InvalidOperationException($"Invalid bit size in scalar value serialization: {bitWidth}.");
            }
        }

        /// <summary>
        /// REAL gets the 4-byte float form, and every other real type gets 8 bytes.
        /// </summary>
        private static byte[] SerializeReal(double value, [NotNull] ITypeDeclaration type)
        {
            if (type.IsEqualType(PredefinedTypeDeclarations.Real))
            {
                return BitConverter.GetBytes((float)value);
            }
            return BitConverter.GetBytes(value);
        }

        private static byte[] SerializeString([NotNull] string value, [NotNull] IStringTypeDeclaration type)
        {
            // WSTRING uses UTF-16 little-endian, two bytes per character.
            if (type.IsWString)
            {
                return System.Text.Encoding.Unicode.GetBytes(value);
            }

            // Other strings use Latin-1, one byte per character.
            return System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(value);
        }
    }
}
