/*
 * Checks how literals are validated and evaluated. Literals in initializers that are out of range
 * or malformed must be rejected. Based, real, time, date and string literals must yield exact
 * values, read back with GetValue from compiled constants. Elementary types must report the
 * expected bounds. Times and dates are counted in nanoseconds.
 */
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Init;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    public class LiteralsTests
    {
        [Fact]
        public void LiteralsOutOfRangeAndConstantExpressions()
        {
            const string wrong = @"FUNCTION F : INT
VAR
  s : SINT := SINT#-129;
  d : INT := 10 / 0;
  t : TIME := T#1h70m;
  w : INT := INT#40000;
  c : STRING := '$Q';
  u : ULINT := ULINT#18446744073709551616;
  r : REAL := REAL#16#FF;
END_VAR
F := 1;
END_FUNCTION";
            // SINT#-129 is below -128 (3). 10 / 0 gives InvalidAccess (4). 70 minutes after an
            // hour part is out of range, while a leading 25h is accepted (5). 40000 exceeds INT
            // (6). $Q is not a valid escape (7). 2^64 is one past ULINT's maximum (8). A base-16
            // literal is refused for REAL (9).
            Assert.Equal(
                new[]
                {
                    "InvalidAccess@4", "UnsupportedConstant@3", "UnsupportedConstant@5", "UnsupportedConstant@6", "UnsupportedConstant@7",
                    "UnsupportedConstant@8", "UnsupportedConstant@9",
                },
                St.Diagnostics(wrong));

            const string right = @"FUNCTION F : INT
VAR
  s : SINT := SINT#-128;
  d : INT := 10 / 5 + 3 * 2;
  t : TIME := T#25h30m;
  w : INT := INT#32767;
  c : STRING := '$'$N';
  u : ULINT := ULINT#18446744073709551615;
  tod1 : TOD := TOD#23:59:59;
  dt1 : DT := DT#2000-01-02-03:04:05;
END_VAR
F := 1;
END_FUNCTION";
            Assert.Empty(St.Diagnostics(right));
        }

        [Fact]
        public void LiteralValues()
        {
            const string source = @"FUNCTION F : INT
VAR CONSTANT
  hex : DINT := 16#7FFF_FFFF;
  bin : USINT := 2#1010_1010;
  oct : INT := 8#777;
  neg : INT := -300;
  r : LREAL := 1.5E3;
  b : BOOL := TRUE;
  t : TIME := T#1d2h3m4s5ms6us7ns;
  lt : LTIME := LTIME#-1.5s;
  d : DATE := D#2024-02-29;
  dt1 : DATE_AND_TIME := DT#2000-01-02-03:04:05.5;
  tod1 : TIME_OF_DAY := TOD#23:59:59.999;
  s : STRING := 'a$'b$24';
  ws : WSTRING := ""x$0041"";
END_VAR
F := 1;
END_FUNCTION";
            var variables = St.Compile(source).GetSemanticTree().Functions.Single().Variables.Where(v => v.Initializer != null)
                .ToDictionary(v => v.Name, v => ((ISemanticInitializerExpression)v.Initializer).Expression);

            Assert.Equal(2147483647m, variables["hex"].GetValue<decimal>());
            Assert.Equal(170m, variables["bin"].GetValue<decimal>());
            Assert.Equal(511m, variables["oct"].GetValue<decimal>());
            Assert.Equal(-300m, variables["neg"].GetValue<decimal>());
            Assert.Equal(1500.0, variables["r"].GetValue<double>());
            Assert.Equal(1m, variables["b"].GetValue<decimal>());
            // Days, hours, minutes and seconds stay separate, while 5 ms 6 us 7 ns fold into 5 006
            // 007 ns. LTIME#-1.5s becomes -1.5 × 10^9 ns.
            Assert.Equal(new HighPrecisionTimeSpan(1, 2, 3, 4, 5_006_007), variables["t"].GetValue<HighPrecisionTimeSpan>());
            Assert.Equal(-1_500_000_000m, variables["lt"].GetValue<HighPrecisionTimeSpan>().HighPrecisionTimestamp);
            var date = variables["d"].GetValue<HighPrecisionDateTime>();
            Assert.Equal((2024, 2, 29), (date.Year, date.Month, date.Day));
            var dateAndTime = variables["dt1"].GetValue<HighPrecisionDateTime>();
            Assert.Equal((2000, 1, 2, 3, 4, 5, 500), (dateAndTime.Year, dateAndTime.Month, dateAndTime.Day, dateAndTime.Hour, dateAndTime.Minute, dateAndTime.Second, dateAndTime.Millisecond));
            // 23:59:59.999 is 86 399.999 s after midnight, which is 86 399 999 000 000 ns.
            Assert.Equal(86_399_999_000_000m, variables["tod1"].GetValue<HighPrecisionDateTime>().HighPrecisionTimestamp);
            // $' yields a quote and $24 the character 16#24, a dollar sign. In the WSTRING, $0041
            // takes four hex digits and gives A.
            Assert.Equal("a'b$", variables["s"].GetValue<string>());
            Assert.Equal("xA", variables["ws"].GetValue<string>());
        }

        [Fact]
        public void ElementaryTypeBounds()
        {
            var (min, initial, max) = Model.Declarations.PredefinedTypeDeclarations.SInt.GetBounds<decimal>();
            // GetBounds returns the lower bound, the initial value and the upper bound; SINT
            // starts at 0.
            Assert.Equal((-128m, 0m, 127m), (min, initial, max));
            Assert.Equal(18446744073709551615m, Model.Declarations.PredefinedTypeDeclarations.ULInt.GetBounds<decimal>().UpperBound);
            Assert.Equal(long.MinValue, Model.Declarations.PredefinedTypeDeclarations.LTime.GetBounds<HighPrecisionTimeSpan>().LowerBound.HighPrecisionTimestamp);

            // one nanosecond before the epoch is 1969-12-31 23:59:59.999999999
            var beforeEpoch = new HighPrecisionDateTime { HighPrecisionTimestamp = -1m };
            Assert.Equal((-1m, 59, 999_999_999L), (beforeEpoch.HighPrecisionTimestamp, (int)beforeEpoch.Second, beforeEpoch.Nanosecond));
        }
    }
}
