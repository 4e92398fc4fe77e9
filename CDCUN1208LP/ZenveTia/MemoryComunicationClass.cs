/*
 * Keeps a model of the registers and I/O ports of two device variants and moves values between it
 * and hardware through the ZeusIris calls. The static constructor fills per-device lookup tables
 * (bit names, reserved-bit masks, register visibility, bit tooltips), so UI code can label bits
 * and show current values without touching hardware. Register reads and writes go over SPI or I2C,
 * chosen by DalrivikController.GUI_Shell.gbSPI, and each read or write updates ShadowRegister.
 * Port writes always send all four 8-bit ports together, built from gPortWriteOnlyShadow, so
 * writing one port or one pin leaves the other pins as last written.
 */
using System;


namespace ZenveTia
{
    class MemoryComunicationClass
    {
		
		public const int PRILETOR = 80;
		public const int numberOfDevices = 2;
		public const int numberOfPorts = 4;
        /// <summary>
        /// Registers hold 16 bits each; the tables below are indexed [device, register] or [device,
        /// register, bit], with device 0 or 1 in the order of namesOfDevices.
        /// </summary>
        public const int numberOfRegisters = 18;


		public const int DELAY = 10;
        public const int PD_ = 2;
        /// <summary>
        /// These masks are bits 29, 30 and 31 of the 32-bit port image, which is port 3 bits 5, 6
        /// and 7, the pins portNames labels PLL_NSEL, PLL_RESET_ and PLL_MODE.
        /// </summary>
        public const uint PLL_NSEL = 0x20000000;
        public const uint PLL_TERM = 0x40000000;
        public const uint PLL_MODE = 0x80000000;

  
        public static string version;
        public static string[] namesOfDevices;
        /// <summary>
        /// Holds the last value read from or written to each register, per device; bit-level reads
        /// and writes work on this copy.
        /// </summary>
        public static int[,] ShadowRegister;
        /// <summary>
        /// Holds the full port image last sent by WriteAllPorts; single-port and single-bit writes
        /// change one byte or bit of it and resend the whole image.
        /// </summary>
        public static long gPortWriteOnlyShadow;
        public static string[,] portNames;

        public static string[,] strBitToolTip;

        public static bool[,] registerVisibility;

        public static string[,,] bitNames;

        /// <summary>
        /// Each set bit marks a reserved bit; for example 0xF860 marks bits 5, 6 and 11 to 15, the
        /// bits left unnamed in bitNames for device 1 registers 0 to 7.
        /// </summary>
        public static int[,] bitReserved;

    //-------------------------------------------------------------------------------

    static MemoryComunicationClass()
    {
        version = "0.0.1";
        namesOfDevices = new string[] { "CDCUN1204LP", "CDCUN1208LP" };
        ShadowRegister = new int[numberOfDevices, numberOfRegisters];
        // The initial port image drives port 3 bits 5, 6 and 7 high.
        gPortWriteOnlyShadow = PLL_NSEL | PLL_TERM | PLL_MODE;

        portNames = new string[numberOfPorts, 8]
        {
            { "PS_RESET_i", "PWR_EN_o", "P0B2", "VDD_ON_i", "VDD_OUT_ON_i", "LED Dev Com_o", "P0B6", "LED GUI_READ_o" },
            { "Y1_50_Term_o?", "Y2_50_Termo?", "Y3_50_Termo?", "Y4_50_Termo?", "Y5_50_Termo?", "Y6_50_Termo?", "Y7_50_Termo?", "Y8_50_Termo?" },
            { "P2B0", "P2B1", "P2B2", "P2B3", "P2B4", "P2B5", "P2B6", "P2B7" },
            { "MISO_o", "MOSI_i", "CLK", "LE", "R3B4", "PLL_NSEL", "PLL_RESET_", "PLL_MODE" }
        };

        // bit tool tips
        strBitToolTip = new string[numberOfRegisters, 16];
        // Gives every bit from firstBit to lastBit inclusive the same tooltip, so a multi-bit
        // field shows one text on each of its bits.
        Action<int, int, int, string> setToolTip = (registerNo, firstBit, lastBit, text) =>
        {
            for (int bitNo = firstBit; bitNo <= lastBit; bitNo++)
                strBitToolTip[registerNo, bitNo] = text;
        };

        // Every bit first gets the default text; the assignments after this loop overwrite it, so
        // this loop has to come first.
        for (int registerNo = 0; registerNo < numberOfRegisters; registerNo++)
            setToolTip(registerNo, 0, 15, "Always write 0");

        for (int registerNo = 0; registerNo < 8; registerNo++)
        {
            setToolTip(registerNo, 0, 0, "Power Down");
            setToolTip(registerNo, 1, 2, "Output Type[1:0] 00->LVDS, 01->CMOS, 10->CMOS, 11->HCSL");
            setToolTip(registerNo, 3, 4, "Output Enable[1:0] 00->Off, 01->On/CMOS-N On, 10->On/CMOS-P On, 11->On");
            setToolTip(registerNo, 5, 6, "Amplitude[1:0] LVDS/HCSL Only 00->0%, 01->-20%, 10->+20%, 11->0%");
            setToolTip(registerNo, 7, 9, "Edge Rate Control[2:0] 000->fast, 001->medium, 010->slow, 011->slow-slow, 1XX->fast supply independent");
            setToolTip(registerNo, 10, 10, "CMOS Differential 0->N driver inverted (in phase), 1->pseudo differential");
            setToolTip(registerNo, 11, 11, "Supply Mode 0->automatic, 1->manual");
            setToolTip(registerNo, 12, 13, "Supply Set[1:0] 00->Buffer Vdd = 2.5V, 01->Buffer Vdd = 1.8V, 10->Buffer Vdd = 3.3V, 11->Reserved");
        }
        // Overwrites the text the loop above gave register 0 bit 0, so it must follow that loop.
        setToolTip(0, 0, 0, "Output Buffer Power Down");

        setToolTip(11, 0, 1, "Input Mux Setting[1:0] 00->REF1, 01->REF2, 10->Smart with REF1 prefered, 11->Smart with REF2 prefered");
        setToolTip(11, 2, 3, "Input Type[1:0] 00->LVDS, 01->LVCMOS, 10->LVCMOS, 11->HCSL");
        setToolTip(11, 4, 5, "Input 2 Divider[1:0] 00-> /1, 01-> /2, 10-> /4, 11-> /8");
        setToolTip(11, 6, 6, "Termination Enable 0->Disable, 1->Enable");
        setToolTip(11, 7, 7, "Termination Bias Enable 0->Disable, 1->Enable");
        setToolTip(11, 8, 8, "Termination Voltage 0->1.2 Volts, 1-> 0 Volts");
        setToolTip(11, 9, 9, "Smart Mux Enable 0->Enable, 1->Disable");
        setToolTip(11, 13, 14, "VCXO Voltage Control[1:0] 00-> 0 Volts, 01-> 0.6 Volts, 10-> 1.2 Volts, 11-> 1.8 Volts");

        setToolTip(15, 0, 0, "Device Power Down 0->Device Active, 1->Device Powered Down");
        setToolTip(15, 1, 1, "Device Reset 0->Device not reset, 1->Device reset");

        setToolTip(16, 0, 1, "Edge Rate Control Status[1:0] 00->fast, 01->medium, 10->slow, 11->slow-slow");
        setToolTip(16, 2, 3, "Input 2 Divider[1:0] 00-> /1, 01-> /2, 10-> /4, 11-> /8");
        setToolTip(16, 4, 5, "Device Type Status[1:0] 00-> DCDLVD1208LP, 01->CDCHCS120XLP, 10->CDCUNI120XLP");
        setToolTip(16, 6, 7, "Channel Status[1:0] 00/11-> 8 Channel (all on), 01-> 4 Channel (2,4,6,7 on)");
        setToolTip(16, 8, 9, "Output Buffer Type[1:0] 00->LVDS, X1->LVCMOS, 11->HCSL");
        setToolTip(16, 10, 11, "Smart Mux Status[1:0] 00->REF1, 01-> Auto, 11-> REF2");
        setToolTip(16, 12, 13, "Term Status[1:0] 00->curly, 01->larry, 10->moe, 11->joe");
        setToolTip(16, 14, 15, "Mode Status[1:0] 00->I2C, 01->Pin Mode, 11-> SPI");

        setToolTip(17, 0, 2, "Device Version[2:0] 000->First silicon");
        setToolTip(17, 3, 3, "Input 1 Status 0->Not Selected, 1->Selected");
        setToolTip(17, 4, 4, "Input 2 Status 0->Not Selected, 1->Selected");
        setToolTip(17, 5, 15, "Always read 0");

        // Device 1 hides registers 8, 9, 10, 16 and 17; device 0 shows all 18.
        registerVisibility = new bool[numberOfDevices, numberOfRegisters]
        {
            { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true },
            { true, true, true, true, true, true, true, true, false, false, false, true, true, true, true, true, false, false }
        };

        // bit names, unnamed bits are reserved
        bitNames = new string[numberOfDevices, numberOfRegisters, 16];
        // Every bit starts as "Reserved n"; only bits named below are replaced.
        for (int device = 0; device < numberOfDevices; device++)
            for (int registerNo = 0; registerNo < numberOfRegisters; registerNo++)
                for (int bitNo = 0; bitNo < 16; bitNo++)
                    bitNames[device, registerNo, bitNo] = "Reserved " + bitNo;

        // Null entries are skipped and a short array leaves higher bits alone, so both keep their
        // "Reserved n" name.
        Action<int, int, string[]> setBitNames = (device, registerNo, names) =>
        {
            for (int bitNo = 0; bitNo < names.Length; bitNo++)
                if (names[bitNo] != null)
                    bitNames[device, registerNo, bitNo] = names[bitNo];
        };

        for (int registerNo = 0; registerNo < 8; registerNo++)
        {
            string o = "O" + (registerNo + 1) + "_";
            string outName = "OUT" + (registerNo + 1) + "_";

            // Device 0 uses the prefix O1_ to O8_ for registers 0 to 7; the array covers bits 0 to
            // 13, leaving bits 14 and 15 reserved.
            setBitNames(0, registerNo, new string[] { o + "PD", o + "OTTP0", o + "OTTP1", o + "OE0", o + "OE1", o + "AMPL0", o + "AMPL1",
                                                      o + "ERC0", o + "ERC1", o + "ERC2", o + "CMOS_DIFF", o + "VSUP_SEL", o + "VSUP_CFG0", o + "VSUP_CFG1" });
            // Nulls at bits 5 and 6 and the array ending at bit 10 keep bits 5, 6 and 11 to 15
            // reserved for device 1.
            setBitNames(1, registerNo, new string[] { outName + "PD", outName + "OTTP0", outName + "OTTP1", outName + "OE0", outName + "OE1", null, null,
                                                      outName + "ERC0", outName + "ERC1", outName + "ERC2", outName + "CMOS_MODE" });
        }

        for (int device = 0; device < numberOfDevices; device++)
        {
            for (int registerNo = 8; registerNo <= 10; registerNo++)
            {
                for (int bitNo = 0; bitNo < 15; bitNo++)
                {
                    // Each register gives 5 bits to each of three outputs; register 10 bit 7 gives
                    // (2 * 3) + (7 / 5) + 1 = 8 and the name O8_DCC2, while bits 10 to 14 of
                    // register 10 give output 9 and stay reserved.
                    int outputNo = (registerNo - 8) * 3 + bitNo / 5 + 1;
                    if (outputNo <= 8)
                        bitNames[device, registerNo, bitNo] = "O" + outputNo + "_DCC" + (bitNo % 5);
                }
            }

            setBitNames(device, 15, new string[] { "PD", "RESET" });
            setBitNames(device, 16, new string[] { "HOSTADDRi0", "HOSTADDRi1", "HOSTDATAi0", "HOSTDATAi1", "FACTORYi0", "FACTORYi1", "4CHi0", "4CHi1",
                                                   "OTTPi0", "OTTPi1", "INSELi0", "INSELi1", "TERMi0", "TERMi1", "MODEi0", "MODEi1" });
            setBitNames(device, 17, new string[] { "VERSION0", "VERSION1", "VERSION2", "CKIN_SEL1", "CKIN_SEL2", "BGIN1", "BG1to4", "BG5to8",
                                                   "VDD_DETECT0", "VDD_DETECT1", "VDD_DETECT2", "VDD_DETECT3", "VDD_DETECT4", "VDD_DETECT5", "VDD_DETECT6", "VDD_DETECT7" });
        }

        setBitNames(0, 11, new string[] { "IN_INSEL0", "IN_INSEL1", "IN_ITTP0", "IN_ITTP1", "IN_DIV0", "IN_DIV1", "IN_EN_TERM", "IN_VTERM",
                                          "IN_SEL_TERM", "IN_AUTOSEL", "IN_RSH0", "IN_RSH1", "IN_SMUX", "IN_VCXO_VCTRL0", "IN_VCXO_VCTRL1" });
        // Register 12 bits 0 to 13 form one control field, bit 14 is a separate select and bit 15
        // stays reserved.
        for (int bitNo = 0; bitNo < 14; bitNo++)
            bitNames[0, 12, bitNo] = "IN_VCXO_CTRL" + bitNo;
        bitNames[0, 12, 14] = "IN_SEL_QVCXO";
        setBitNames(0, 13, new string[] { "VREG1_LPWR0", "VREG1_LPWR1", "VREG2_LPWR0", "VREG2_LPWR1", "VREG3_LPWR0", "VREG3_LPWR1",
                                          "VREG1_SET_BIAS0", "VREG1_SET_BIAS1", null, null, "VREG2_DIS_BGON", "VREG3_DIS_BGON" });

        setBitNames(1, 11, new string[] { "INSEL0", "INSEL1", "IN_TYPE0", "IN_TYPE1", "IN_DIV0", "IN_DIV1" });

        bitReserved = new int[numberOfDevices, numberOfRegisters]
        {
            { 0xC000, 0xC000, 0xC000, 0xC000, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF, 0x8000, 0x8000, 0xFC00, 0x8000, 0x8000, 0xF3FF, 0xFFFF, 0xFFFC, 0, 0 },
            { 0xF860, 0xF860, 0xF860, 0xF860, 0xF860, 0xF860, 0xF860, 0xF860, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFC0, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFC, 0xFFFF, 0xFFFF }
        };
    }

	//-------------------------------------------------------------------------------

	public static int  ReadRegisterDWord(int registerNo, int device, ref int intResult)
	{
		// Only upper bounds are tested, so negative arguments are not caught here.
		if ((registerNo >= numberOfRegisters) || (device >= numberOfDevices))
		{
			intResult = -1;
			return -1;
		}

        // The read call fills ShadowRegister through the ref argument, and intResult receives the
        // negated status of that call.
        if(DalrivikController.GUI_Shell.gbSPI)
            intResult = (int)-ZeusIris.Hera_Read_SPI_DWORD((int)DalrivikController.GUI_Shell.guntSPI_Device, registerNo, ref ShadowRegister[device, registerNo]);
        else
        {
            uint ret =  ZeusIris.Hera_ReadI2C(registerNo, 1, ref ShadowRegister[device, registerNo]);
			intResult = -(int)ret;
        }
        
        // Returns the register value, not the status; callers needing the status must use
        // intResult.
        return ShadowRegister[device, registerNo];
	}

    //-------------------------------------------------------------------------------

    public static int ReadShadowRegister(int registerNo, int device)
    {
        // Only registerNo is range-checked; device must be 0 or 1.
        if (registerNo < numberOfRegisters)
            return ShadowRegister[device, registerNo];
        else
            return -1;
    }

    //-------------------------------------------------------------------------------

    public static int	ReadRegisterBit(int bitNo, int registerNo, int device, bool bReadPLL)
	{

		int	intResult=0;
        
		ReadRegisterDWord(registerNo, device, ref intResult);
		// Extracts one bit of the freshly read register; with a value of 0x0018 and bitNo 3, (0x18
		// >> 3) & 1 = 1.
		return (ShadowRegister[device, registerNo] >> bitNo) & 0x00000001;

	}

	//-------------------------------------------------------------------------------

	public static long ReadAllPorts()
	{
        long ports = 0;

        // A nonzero status maps to -1, so -1 is the error value for all port reads.
        if(ZeusIris.Hera_ReadPort(ref ports) == 0)
            return ports;
        return -1;
	}

	//-------------------------------------------------------------------------------

	public static int ReadSinglePort(int portNo)
	{
        long readPortResult = ReadAllPorts();

        // Each port is one byte of the image; portNo 2 returns bits 16 to 23.
        if(readPortResult != -1)
            return (byte)(readPortResult >> (portNo * 8));
        else
            return -1; //error condition
	}

	//-------------------------------------------------------------------------------

	public static int ReadSinglePortBit(int bitNo, int portNo)
	{
        long readPortResult = ReadAllPorts();

        // The bit is at position portNo * 8 + bitNo; port 1 bit 3 is bit 11.
        if(readPortResult != -1)
            return (int)( readPortResult >> ((portNo * 8) + bitNo)) & 0x01;
        else
            return -1; //error condition
	}

	//-------------------------------------------------------------------------------

	public static void WriteRegisterDWord(int registerNo, int device, int registerValue)
	{
		// Registers 16 and 17 are never written; a register or device out of range is ignored with
		// no error and no shadow change.
		if ((registerNo < 16)&&(device < numberOfDevices))
		{
            if(DalrivikController.GUI_Shell.gbSPI)
            {
                ZeusIris.Hera_Write_SPI_DWORD((int)DalrivikController.GUI_Shell.guntSPI_Device, registerNo, registerValue);
            }
            else
            {
                int[] data = new int[1];
                data[0] = registerValue;
                ZeusIris.Hera_WriteI2C(registerNo,1,data);
            }
			// The shadow takes the new value after the write call, whatever that call returns.
			ShadowRegister[device, registerNo] = registerValue;
		}
	}

	//-------------------------------------------------------------------------------

    public static void  WriteShadowRegister(int registerNo, int device, int registerValue)
    {
        // Changes only the local copy; the hardware sees it after WriteRegisterDWord or
        // WriteRegisterBit with bAutoWrite sends it.
        if (registerNo < numberOfRegisters)
            ShadowRegister[device, registerNo] = registerValue;
    }

    //-------------------------------------------------------------------------------


	public static void WriteRegisterBit(int bitNo, int registerNo, int device, int bitValue, bool bEVM, bool bAutoWrite)
	{
		
		// Any bitValue other than 1 clears the bit.
		if (bitValue == 1)
        {
			ShadowRegister[device, registerNo] |= (1<<bitNo);
        }
		else
        {
			ShadowRegister[device, registerNo] &= ~(1<<bitNo);
        }

		// Without bAutoWrite only the shadow changes, which lets several bits be set before one
		// register write.
		if (bAutoWrite)
        {
			WriteRegisterDWord(registerNo, device, ShadowRegister[device, registerNo]);
        }
	}

	//-------------------------------------------------------------------------------

	public static void WriteAllPorts(long portsValue)
	{


        // The shadow is updated before the hardware call, so it holds the requested image even if
        // that call fails.
        gPortWriteOnlyShadow = portsValue;


        // Only the low 32 bits are sent, one byte per port, port 0 lowest.
        ZeusIris.Hera_WritePort((byte)(portsValue & 0xFF), (byte)((portsValue & 0xFF00) >> 8), (byte)((portsValue & 0xFF0000) >> 16), (byte)((portsValue & 0xFF000000) >> 24));



	}

	//-------------------------------------------------------------------------------

	public static void WriteSinglePort (int portNo, uint portValue)
	{
        long portdata;

		switch (portNo)
		{
            case 0:
                // Writing 0x5A to port 1 with an image of 0xE0000000 gives (0xE0000000 &
                // 0xFFFF00FF) | 0x5A00 = 0xE0005A00; portValue is not masked, so bits above its
                // low byte land in higher ports.
                portdata = (gPortWriteOnlyShadow & 0xFFFFFF00) | portValue;
                MemoryComunicationClass.WriteAllPorts(portdata);
                break;
            case 1:
                portdata = (gPortWriteOnlyShadow & 0xFFFF00FF) | (portValue << 8);
                MemoryComunicationClass.WriteAllPorts(portdata);
				break;
            case 2:
                portdata = (gPortWriteOnlyShadow & 0xFF00FFFF) | (portValue << 16);
                MemoryComunicationClass.WriteAllPorts(portdata);
				break;
            case 3:
                portdata = (gPortWriteOnlyShadow & 0x00FFFFFF) | (portValue << 24);
                MemoryComunicationClass.WriteAllPorts(portdata);
				break;
		}
	}

	//-------------------------------------------------------------------------------

	public static void WritePortBit(int bitNo, int portNo, int bitValue)
    {
        // Starts from the last written image so the other 31 pins are resent unchanged.
        long lPortAndPinMask = gPortWriteOnlyShadow;

		if (bitValue == 1)
        {
			// Port 3 bit 6 shifts 1 by 30, giving 0x40000000, the PLL_TERM bit.
			lPortAndPinMask = lPortAndPinMask | (1<<((portNo *8) + bitNo));
        }
        else
        {
            lPortAndPinMask &= ~(1 << ((portNo * 8) + bitNo));
        }
		MemoryComunicationClass.WriteAllPorts(lPortAndPinMask);
	}
	//-------------------------------------------------------------------------------
}

}
