/*
 * Checks the register file writers. SaveFile is expected to write one "number: hex value" line for
 * each of registers 0 to 15 of device 1, even though 18 shadow registers are filled. SaveBitsFile
 * is expected to replace any earlier file contents with 16 bit names for each of 18 registers.
 */
using System.IO;
using ZenveTia;
using Xunit;

namespace CDCUN1208LP.Tests
{
    public class FilesHandlingTests
    {
        [Fact]
        public void SaveFileWritesRegistersZeroToFifteenInHex()
        {
            string fileName = Path.GetTempFileName();
            for (int registerNo = 0; registerNo < 18; registerNo++)
                MemoryComunicationClass.WriteShadowRegister(registerNo, 1, registerNo * 0x101);

            FilesHandlingClass.SaveFile(fileName, 1);

            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            Assert.Equal(16, lines.Length);
            Assert.Equal("0: 0", lines[0]);
            Assert.Equal("11: B0B", lines[11]);
            Assert.Equal("15: F0F", lines[15]);
        }

        [Fact]
        public void SaveBitsFileOverwritesAnExistingFile()
        {
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, "old");

            FilesHandlingClass.SaveBitsFile(fileName, 1);

            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            Assert.Equal(18 * 16, lines.Length);
            Assert.Equal("OUT1_PD", lines[0]);
        }
    }
}
