/*
 * Declares cdecl P/Invoke bindings into the native TIHera.dll for opening and closing a USB device
 * and for port, SPI and I2C reads and writes. Each method hands back the native uint result
 * unchanged, and the class keeps no state of its own, so callers handle any sequencing between
 * calls.
 */
using System;
using System.Runtime.InteropServices; //For readiing the TIHera USB windll communication static libs

namespace ZenveTia
{
    class ZeusIris
    {
        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_OpenUsbDevice")]
        public static extern uint Hera_OpenUsbDevice();

        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_CloseUsbDevice")]
        public static extern uint Hera_CloseUsbDevice();

        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_WritePort")]
        public static extern uint Hera_WritePort(int port0, int port1, int port2, int port3);

        /// <summary>
        /// The ref Int64 is marshaled as a pointer to a 64-bit integer, so the native code writes
        /// the read value straight into the caller's variable.
        /// </summary>
        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_ReadPort")]
        public static extern uint Hera_ReadPort(ref Int64 data);

        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_Write_SPI_DWORD")]
        public static extern uint Hera_Write_SPI_DWORD(int device, int address, int word);

        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_Read_SPI_DWORD")]
        public static extern uint Hera_Read_SPI_DWORD(int device, int address, ref Int32 word);

        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_SetI2CDeviceAddress")]
        public static extern uint Hera_SetI2CDeviceAddress(int deviceAddress, int deviceType);

        /// <summary>
        /// The int array is marshaled as a pointer to 32-bit elements without its size, which is
        /// why length travels as a separate argument.
        /// </summary>
        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_WriteI2C")]
        public static extern uint Hera_WriteI2C(int dataAddress, int length, int[] writeDataBuffer);

        [DllImport("TIHera.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Hera_ReadI2C")]
        public static extern uint Hera_ReadI2C(int dataAddress, int length, ref Int32 readDataBuffer);
    }
}
