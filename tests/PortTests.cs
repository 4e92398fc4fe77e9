/*
 * Tests the port helpers on a four-byte port image, with port 0 as the low byte of the value from
 * ReadAllPorts. The constructor opens the adapter and sets all ports to 0x12345678, and xUnit runs
 * it again before every test.
 */
using ZenveTia;
using Xunit;

namespace CDCUN1208LP.Tests
{
    public class PortTests
    {
        public PortTests()
        {
            ZeusIris.Hera_OpenUsbDevice();
            MemoryComunicationClass.WriteAllPorts(0x12345678);
        }

        [Fact]
        public void WritePortBitSetsAndClearsOneBitOfOnePort()
        {
            // The expected values show that the first argument is the bit and the second the port:
            // setting bit 0 of port 1 turns 0x56 into 0x57.
            MemoryComunicationClass.WritePortBit(0, 1, 1);
            Assert.Equal(0x12345778, MemoryComunicationClass.ReadAllPorts());
            Assert.Equal(1, MemoryComunicationClass.ReadSinglePortBit(0, 1));

            // Clearing bit 4 of port 0 turns 0x78 into 0x68.
            MemoryComunicationClass.WritePortBit(4, 0, 0);
            Assert.Equal(0x12345768, MemoryComunicationClass.ReadAllPorts());
            Assert.Equal(0, MemoryComunicationClass.ReadSinglePortBit(4, 0));
        }

        [Fact]
        public void WriteSinglePortReplacesOneByte()
        {
            // Port 2 is the third byte from the low end, so 0x34 is replaced by 0xAB.
            MemoryComunicationClass.WriteSinglePort(2, 0xAB);
            Assert.Equal(0xAB, MemoryComunicationClass.ReadSinglePort(2));
            Assert.Equal(0x12AB5678, MemoryComunicationClass.ReadAllPorts());
        }

        [Fact]
        public void ReadsFailWhileTheAdapterIsClosed()
        {
            // Reads return -1 while the adapter is closed; the test reopens it at the end so later
            // code finds it open.
            ZeusIris.Hera_CloseUsbDevice();
            Assert.Equal(-1, MemoryComunicationClass.ReadSinglePort(0));
            Assert.Equal(-1, MemoryComunicationClass.ReadSinglePortBit(0, 0));
            ZeusIris.Hera_OpenUsbDevice();
        }
    }
}
