/*
 * Checks the listed registers of both devices: a bit must be set in the bitReserved mask exactly
 * when its name in bitNames is "Reserved " followed by its bit number.
 */
using ZenveTia;
using Xunit;

namespace CDCUN1208LP.Tests
{
    public class RegisterMapTests
    {
        [Fact]
        public void ReservedBitsOfTheDeviceTabRegistersAreTheUnnamedBits()
        {
            int[][] registers = { new int[] { 0, 1, 2, 3, 11, 15 }, new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 11, 15 } };
            for (int device = 0; device < 2; device++)
                foreach (int registerNo in registers[device])
                    for (int bitNo = 0; bitNo < 16; bitNo++)
                    {
                        // Takes bit bitNo of the register's mask; a mask of 0x8000, for example,
                        // marks only bit 15.
                        bool reserved = ((MemoryComunicationClass.bitReserved[device, registerNo] >> bitNo) & 1) == 1;
                        bool unnamed = MemoryComunicationClass.bitNames[device, registerNo, bitNo] == "Reserved " + bitNo;
                        // The message names the device, register and bit so that a failing case
                        // can be found.
                        Assert.True(reserved == unnamed, "device " + device + " register " + registerNo + " bit " + bitNo);
                    }
        }
    }
}
