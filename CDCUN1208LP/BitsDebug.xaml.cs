/*
 * Shows one 16-bit register as a window of LedComponent bits that can be viewed, toggled and sent
 * to the device. RegisterDebug opens it and calls RefreshBitsDebug and ReservedBit to label and
 * lock the LEDs. It then sets RegisterValue, whose setter repaints every LED from a string of
 * sixteen '0'/'1' characters. Reads and clicks go through Update, which rebuilds that string from
 * the LEDs, stores it in the shadow register and mirrors it as four-digit hex in the matching
 * RegisterDebug text box. LEDs are taken in the child order of gBitsDebug, and the first one
 * stands for bit 0.
 */
namespace DalrivikController
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    
    /// <summary>
    /// Interaction logic for BitsDebug.xaml
    /// </summary>
    public partial class BitsDebug : Window
    {
        /// <summary>
        /// Supplied by LoadWindow and invoked when the window closes, so the opener can drop its
        /// reference to this window.
        /// </summary>
        private Action ParentCallbackOnClose;
    
    	public int registerNum=0;
    	public int deviceNum = 0;
    	public string registerValue = "1111111111111111";
    
    	public string RegisterValue
    	{
    		get
    		{
    		   return registerValue;
    		}
    		set
    		{
    		    registerValue = value;
    		    SetStateByRegisterValue();
    		}
    	}
    
    
    	public BitsDebug()
    	{
    		this.InitializeComponent();
    	}
    
    	/// <summary>
    	/// Stores the register and device used by every later read and write, and relabels the
    	/// LEDs. The i-th LED child gets the name for bit i from bitNames, whose first index is the
    	/// selected tab minus one. Reserved flags must already be set for the "Reserved" label to
    	/// appear.
    	/// </summary>
    	public void RefreshBitsDebug(int registerAddress, int deviceNum)
    	{
    		int i=0;

		registerNum = registerAddress;
		this.deviceNum = deviceNum;

            btnWrite.IsEnabled = (registerNum < 16);

		if (GUI_Shell.gtcMainSelectionIndex == 1)
	    		Title = "CDCUN1204LP Register " + registerAddress;
		else
    		if (GUI_Shell.gtcMainSelectionIndex == 2)
	    		Title = "CDCUN1208LP Register " + registerAddress;

		foreach (Object obj in gBitsDebug.Children)
		{
		    if (obj is LedComponent)
		    {
		        LedComponent led = obj as LedComponent;
		        if (led.ReservedBit)
		            led.tbName.Text = "Reserved";
		        else
		            if (registerNum < ZenveTia.MemoryComunicationClass.numberOfRegisters)
		                led.tbName.Text = ZenveTia.MemoryComunicationClass.bitNames[GUI_Shell.gtcMainSelectionIndex - 1, registerNum, i];
		        i++;
		    }
		}
	}
    
        /// <summary>
        /// Bit n of the mask marks the n-th LED as reserved; e.g. a mask of 5 reserves the first
        /// and third LEDs. It also locks every LED when the register number is 16 or more, so
        /// registerNum must be set first.
        /// </summary>
        public void ReservedBit(int reserved)
    	    {
    		int count=0;	
    
		foreach (Object obj in gBitsDebug.Children)
		{
		    if (obj is LedComponent)
		    {
		        LedComponent led = obj as LedComponent;
		        led.ReadOnlyBit = (registerNum >= 16);
		        if ((reserved & ((int) Math.Pow(2,count))) != 0)
		        {
		            led.ReservedBit = true;
		        }
		        else
		        {
		            led.ReservedBit = false;
		        }
		        count++;
		    }
		}
    	}

    	private void SetStateByRegisterValue()
    	{
    		int count=0;
    
		foreach (Object obj in gBitsDebug.Children)
		{
		    if (obj is LedComponent)
		    {
		        LedComponent led = obj as LedComponent;
		        // Characters are read from the right, so the first LED takes the last character,
		        // the least significant bit. Any character that is not a digit makes
		        // Convert.ToInt32 throw.
		        led.ChangeStatus(System.Convert.ToInt32(RegisterValue[15-count].ToString()));
		        count++;
		    }
		}
    	}
    
    	private void Update()
    	{
		if (registerNum >= ZenveTia.MemoryComunicationClass.numberOfRegisters)
			return;
    
    		string xdata="";
    
		foreach (Object obj in gBitsDebug.Children)
		{
		    if (obj is LedComponent)
		    {
		        LedComponent led = obj as LedComponent;
		        // Prepending puts the first LED at the right end of the string, the inverse of
		        // SetStateByRegisterValue.
		        xdata = System.Convert.ToString(led.status) + xdata;
		    }
		}
    
		RegisterValue = xdata;
		ZenveTia.MemoryComunicationClass.WriteShadowRegister(registerNum, deviceNum,(int) RenmeRel.Utils.BinToDecimal( RegisterValue));

		string tmpstr = ZenveTia.MemoryComunicationClass.ReadShadowRegister(registerNum, deviceNum).ToString("X");
		if (tmpstr==null) tmpstr="";

		int tmpstrlength = tmpstr.Length;
		// Left-pads the hex text to four digits; e.g. "1A" becomes "001A".
		for (int count = 0; count < (4 - tmpstrlength); count++)
			tmpstr = "0" + tmpstr;

		GUI_Shell.registerDebug[deviceNum,registerNum].txtRegValue.Text = tmpstr;
    	}

	/// <summary>
	/// Left-pads the binary text with zeros to noofbits characters. A longer string comes back
	/// unchanged because the loop count is then negative.
	/// </summary>
	private string IntToN_BitBinString (int value, int noofbits)
    	{
		string binarytempstr = "";
		int strlen = 0;
    
		binarytempstr=RenmeRel.Utils.DecimalToBin (value);
		strlen = binarytempstr.Length;
		for (int count =0; count<(noofbits-strlen); count++)
		{
			binarytempstr = "0" + binarytempstr;
		}
		return binarytempstr;
    	}

	private void btnWrite_Click(object sender, RoutedEventArgs e)
	{
		try
		{
		    // Update first stores the LED state in the shadow register and RegisterValue, so the
		    // value sent next matches the LEDs.
		    Update();

			ZenveTia.MemoryComunicationClass.WriteRegisterDWord(registerNum, deviceNum, (int) RenmeRel.Utils.BinToDecimal( RegisterValue) );

			int error=0;

			// Reads the register back, so the main text box shows what the device holds after the
			// write.
			string tmpstr = ZenveTia.MemoryComunicationClass.ReadRegisterDWord(registerNum, deviceNum, ref error).ToString("X");
			if (tmpstr==null) tmpstr="";

			int tmpstrlength = tmpstr.Length;
			for (int count = 0; count < (4 - tmpstrlength); count++)
				tmpstr = "0" + tmpstr;
			GUI_Shell.registerDebug[deviceNum,registerNum].txtRegValue.Text = tmpstr;

		}

		catch
		{
		    MessageBox.Show("The register could not be written.");
		}
	}

	private void btnRead_Click(object sender, RoutedEventArgs e)
	{
		int errorHandler = 0;
		int registervalue = ZenveTia.MemoryComunicationClass.ReadRegisterDWord(registerNum, deviceNum, ref errorHandler);
		// The setter repaints the LEDs; Update then copies the read value into the shadow register
		// and the main text box.
		RegisterValue = IntToN_BitBinString(registervalue, 16);
		Update();
	}
	
	/// <summary>
	/// An LED's own click handler toggles it before the event reaches this grid, so Update sees the
	/// new state.
	/// </summary>
	private void gBitsDebug_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
	{
		Update();
	}
	
	public void LoadWindow(Action parentCallbackOnClose)
	{
		this.ParentCallbackOnClose = parentCallbackOnClose;
		this.Show();
		this.Activate();
	}
	
	/// <summary>
	/// Lets RegisterDebug clear its reference, so its next click builds a new window instead of
	/// reusing a closed one.
	/// </summary>
	private void Window_Closed(object sender, EventArgs e)
	{
		ParentCallbackOnClose();
	}
	
	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
	}
    }
}
