/* Stand-in for TI's TIHera.dll, the USB adapter library of the CDCUN1204LP/CDCUN1208LP EVM: a register file and four port bytes in memory, no device. */

#define NUMBER_OF_REGISTERS 256

static int isOpen = 0;
static int registers[NUMBER_OF_REGISTERS];
static unsigned char ports[4];
static int i2cDeviceAddress = 0;

unsigned int Hera_OpenUsbDevice(void)
{
    isOpen = 1;
    return 0;
}

unsigned int Hera_CloseUsbDevice(void)
{
    isOpen = 0;
    return 0;
}

unsigned int Hera_WritePort(int port0, int port1, int port2, int port3)
{
    if (!isOpen)
        return 1;
    ports[0] = (unsigned char)port0;
    ports[1] = (unsigned char)port1;
    ports[2] = (unsigned char)port2;
    ports[3] = (unsigned char)port3;
    return 0;
}

unsigned int Hera_ReadPort(long long *data)
{
    if (!isOpen)
        return 1;
    *data = (long long)ports[0] | ((long long)ports[1] << 8) | ((long long)ports[2] << 16) | ((long long)ports[3] << 24);
    return 0;
}

unsigned int Hera_Write_SPI_DWORD(int device, int address, int word)
{
    if (!isOpen || address < 0 || address >= NUMBER_OF_REGISTERS)
        return 1;
    registers[address] = word;
    return 0;
}

unsigned int Hera_Read_SPI_DWORD(int device, int address, int *word)
{
    if (!isOpen || address < 0 || address >= NUMBER_OF_REGISTERS)
        return 1;
    *word = registers[address];
    return 0;
}

unsigned int Hera_SetI2CDeviceAddress(int deviceAddress, int deviceType)
{
    i2cDeviceAddress = deviceAddress;
    return 0;
}

unsigned int Hera_WriteI2C(int dataAddress, int length, int *writeDataBuffer)
{
    if (!isOpen || dataAddress < 0 || length < 0 || dataAddress + length > NUMBER_OF_REGISTERS)
        return 1;
    for (int i = 0; i < length; i++)
        registers[dataAddress + i] = writeDataBuffer[i];
    return 0;
}

unsigned int Hera_ReadI2C(int dataAddress, int length, int *readDataBuffer)
{
    if (!isOpen || dataAddress < 0 || length < 0 || dataAddress + length > NUMBER_OF_REGISTERS)
        return 1;
    for (int i = 0; i < length; i++)
        readDataBuffer[i] = registers[dataAddress + i];
    return 0;
}
