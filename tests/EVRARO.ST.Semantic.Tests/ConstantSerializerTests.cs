using EVRARO.ST.Semantic.Model.Declarations;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    public class ConstantSerializerTests
    {
        [Fact]
        public void IntegersAndRealsGetTheirTargetBytes()
        {
            Assert.Equal(new byte[] { 0xFE, 0xFF }, ConstantSerializer.Serialize(-2m, PredefinedTypeDeclarations.Int));
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, ConstantSerializer.Serialize(305419896m, PredefinedTypeDeclarations.DInt));
            Assert.Equal(new byte[] { 0x00, 0x00, 0xC0, 0x3F }, ConstantSerializer.Serialize(1.5, PredefinedTypeDeclarations.Real));
        }
    }
}
