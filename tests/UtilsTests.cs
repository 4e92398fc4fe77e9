/*
 * Pins the conversion behavior: binary output has no leading zeros, and empty binary text reads as
 * 0. The radix parser accepts either letter case but returns 0 for empty or invalid text.
 */
using RenmeRel;
using Xunit;

namespace CDCUN1208LP.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void BinaryConversionsRoundTripRegisterValues()
        {
            Assert.Equal("11000", Utils.DecimalToBin(0x18));
            Assert.Equal("0", Utils.DecimalToBin(0));
            Assert.Equal(0xC018, Utils.BinToDecimal("1100000000011000"));
            Assert.Equal(0, Utils.BinToDecimal(""));
        }

        [Fact]
        public void BaseConversionsReadTypedTextAndWriteUpperCaseDigits()
        {
            Assert.Equal(0xE000001Fu, Utils.BaseToDecimal("e000001F", 16));
            Assert.Equal(0u, Utils.BaseToDecimal("", 16));
            // G is not a hex digit, so the parse fails and 0 comes back.
            Assert.Equal(0u, Utils.BaseToDecimal("G1", 16));
            Assert.Equal("E000001F", Utils.DecimalToBase(0xE000001F, 16));
        }
    }
}
