/*
 * Checks the bytes ConstantSerializer produces, both from raw values and from the initializers of
 * a compiled VAR CONSTANT block, where the declared type picks the width and encoding.
 */
using System;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Init;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    public class ConstantSerializerTests
    {
        [Fact]
        public void IntegersAndRealsGetTheirTargetBytes()
        {
            // Bytes are written low byte first: -2 as INT is 16#FFFE, 305419896 is 16#12345678,
            // and 1.5 as REAL is 16#3FC00000.
            Assert.Equal(new byte[] { 0xFE, 0xFF }, ConstantSerializer.Serialize(-2m, PredefinedTypeDeclarations.Int));
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, ConstantSerializer.Serialize(305419896m, PredefinedTypeDeclarations.DInt));
            Assert.Equal(new byte[] { 0x00, 0x00, 0xC0, 0x3F }, ConstantSerializer.Serialize(1.5, PredefinedTypeDeclarations.Real));
        }

        [Fact]
        public void CompiledConstantsGetTheBytesOfTheirDeclaredType()
        {
            const string source = @"FUNCTION F : INT
VAR CONSTANT
    i8 : SINT := -2;
    i32 : DINT := 16#12345678;
    b : BOOL := TRUE;
    r : REAL := 3;
    lr : LREAL := 2.5;
    t : TIME := T#1s;
    d : DATE := D#1970-01-02;
    s : STRING := 'Aé';
    ws : WSTRING := ""Aé"";
    tooBig : SINT := 200;
END_VAR
F := 0;
END_FUNCTION";
            var variables = St.Compile(source).GetSemanticTree().Functions.Single().Variables;
            // Looks the variable up by name (Single throws if it is absent) and serializes its
            // initializer expression with its declared type.
            byte[] Bytes(string name)
            {
                IVariableDeclaration v = variables.Single(x => x.Name == name);
                return ConstantSerializer.SerializeValueOfExpression(((ISemanticInitializerExpression)v.Initializer).Expression, v.Type);
            }

            Assert.Equal(new byte[] { 0xFE }, Bytes("i8"));
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, Bytes("i32"));
            Assert.Equal(new byte[] { 0x01 }, Bytes("b"));
            // The integer literal 3 is written as a 32-bit float, because the declared type
            // decides the encoding.
            Assert.Equal(BitConverter.GetBytes(3f), Bytes("r"));
            Assert.Equal(BitConverter.GetBytes(2.5d), Bytes("lr"));
            // T#1s is 10^9 nanoseconds, and D#1970-01-02, one day after the epoch, is 86 400 ×
            // 10^9.
            Assert.Equal(BitConverter.GetBytes(1_000_000_000L), Bytes("t"));
            Assert.Equal(BitConverter.GetBytes(86_400_000_000_000L), Bytes("d"));
            Assert.Equal(new byte[] { 0x41, 0xE9 }, Bytes("s"));
            Assert.Equal(new byte[] { 0x41, 0x00, 0xE9, 0x00 }, Bytes("ws"));
            // 200 exceeds SINT's maximum of 127, so serializing throws instead of truncating.
            Assert.Throws<OverflowException>(() => Bytes("tooBig"));
        }
    }
}
