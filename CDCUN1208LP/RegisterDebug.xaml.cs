/*
 * One row of the register grid: a button showing DisplayText, a hex text box, and read and write
 * buttons for one register of one device. Text-box edits are parsed as hex on Enter or loss of
 * focus. They are kept as a 16-character binary string in RegisterValue and written to the shadow
 * register, while the read and write buttons talk to the device itself. The register button opens
 * a BitsDebug window for the same register, labelled, locked and filled from the text box value.
 * The control also scales its inner buttons and text boxes to the size it is offered.
 */
namespace DalrivikController
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using RenmeRel;
    using ZenveTia;
    
    
    public partial class RegisterDebug : UserControl
    {
        /// <summary>
        /// A change to DisplayText runs ChangeText, which copies the new text onto the register
        /// button.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty =
        DependencyProperty.Register("DisplayText", typeof(string), typeof(RegisterDebug),
        new FrameworkPropertyMetadata(new PropertyChangedCallback(RegisterDebug.ChangeText)));

        private bool SizeDetermined = false;
        /// <summary>
        /// Holds the XAML width and height, read right after InitializeComponent; MeasureOverride
        /// uses them as the base for its scale factors.
        /// </summary>
        private Size _oriSize; //set in the constructor
        /// <summary>
        /// The open bit window, or null after it has closed.
        /// </summary>
        private BitsDebug bd;
        
        private int registerNum =0;
        private int deviceNum = 0;
        public string registerValue = "1111111111111111";

        public RegisterDebug()
        {
            this.InitializeComponent();
            _oriSize = new Size(this.Width, this.Height);
        }

		private void Ctrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SizeDetermined = true;
        }

		protected override Size MeasureOverride(Size constraint)
        {
            // Scales children by the ratio of the offered size to the original size; e.g. a 200x30
            // control offered 400x30 scales by 2 horizontally and 1 vertically.
            ScaleTransform scale = new ScaleTransform(constraint.Width / _oriSize.Width, constraint.Height / _oriSize.Height);

            foreach (object child in spRegInput.Children)
            {
                // Every child that is not a Button is cast to TextBox, so any other kind of child
                // would throw here.
                if (child is Button)
                {
                    ((Button)child).LayoutTransform = scale;
                }
                else
                {
                    ((TextBox)child).LayoutTransform = scale;
                }
            }
            return base.MeasureOverride(constraint);
        }

        public string DisplayText
        {
            get { return (string)this.GetValue(DisplayTextProperty); }
            set { this.SetValue(DisplayTextProperty, value); }
        }

        private static void ChangeText(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            RegisterDebug ctrl = source as RegisterDebug;
            ctrl.UpdateText(e.NewValue.ToString());
        }

        private void UpdateText(string NewText)
        {
            btnRegister.Content = DisplayText;
        }

        public int RegisterNum
        {
            get
            {
                return registerNum;
            }

            set
            {
                registerNum = value;
                // Registers numbered 16 or more get a disabled write button.
                btnRegWrite.IsEnabled = (value < 16);
            }
        }

        public int DeviceNum
        {
            get
            {
                return deviceNum;
            }

            set
            {
                deviceNum = value;
            }
        }


        
        public string RegisterValue
        {
            get
            {
               return registerValue;
            }
            set
            {
                registerValue = value;
            }
        }



        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Marking the event handled drops typed text that holds any non-hex character, so only
            // 0-9, a-f and A-F reach the text box.
            e.Handled = !AreAllValidHexChars(e.Text);
            base.OnPreviewTextInput(e);
        }

        private bool AreAllValidHexChars(string str)
        {
            foreach (char c in str)
                if (!Uri.IsHexDigit(c)) return false;
            return true;
        }

        private string IntToN_BitBinString(int value, int noofbits)
        {
            string binarytempstr = "";
            int strlen = 0;
            binarytempstr = Utils.DecimalToBin(value);
            strlen = binarytempstr.Length;
            for (int count = 0; count < noofbits - strlen; count++)
            {
                binarytempstr = "0" + binarytempstr;
            }
            return binarytempstr;
        }

        /// <summary>
        /// Parses the box as hex, stores it as a binary string, writes it to the shadow register,
        /// and writes four-digit hex back into the grid cell for this device and register. E.g.
        /// "1a" gives 26, "0000000000011010" and "001A". A bad string makes Convert.ToInt32 throw
        /// to the caller, which shows a message.
        /// </summary>
        private void RefreshRegisterDebugTextBox()
        {
            if (registerNum < MemoryComunicationClass.numberOfRegisters)
            {
                int i;
                i = System.Convert.ToInt32(txtRegValue.Text,16);
                RegisterValue = IntToN_BitBinString(i,16);

                MemoryComunicationClass.WriteShadowRegister(registerNum, deviceNum, i);

                string tmpstr = i.ToString("X");
                if (tmpstr==null) tmpstr="";

                int tmpstrlength = tmpstr.Length;
                for (int count = 0; count < (4 - tmpstrlength); count++)
                    tmpstr = "0" + tmpstr;

                GUI_Shell.registerDebug[deviceNum, registerNum].txtRegValue.Text = tmpstr;
            }
        }


		private void btnRegRead_Click(object sender, RoutedEventArgs e)
		{
		    int errorHandler = 0;

			// Reads the device and shows the value as at least four hex digits; the shadow
			// register and RegisterValue are left unchanged.
			string tmpstr = MemoryComunicationClass.ReadRegisterDWord(registerNum, deviceNum, ref errorHandler).ToString("X");
			if (tmpstr==null) tmpstr="";

			int tmpstrlength = tmpstr.Length;
			for (int count = 0; count < (4 - tmpstrlength); count++)
				tmpstr = "0" + tmpstr;
	                txtRegValue.Text = tmpstr;
		}

		private void btnRegWrite_Click(object sender, RoutedEventArgs e)
		{
		    try
		    {
		        // Any exception, from parsing or from the write, shows the same message.
		        MemoryComunicationClass.WriteRegisterDWord(registerNum, deviceNum, System.Convert.ToInt32(txtRegValue.Text, 16));
		    }
		    catch
		    {
		        MessageBox.Show("The register value is not a valid hex number.");
		    }
		}


		private void btnRegister_Click(object sender, RoutedEventArgs e)
		{
			int valueStr=0;

			// The window is reused while it stays open; CloseBitsDebugWindow clears bd when it
			// closes.
			if (bd == null)
			{
				bd=new BitsDebug();
			}

			bd.LoadWindow(new Action(CloseBitsDebugWindow));

			bd.Owner = Window.GetWindow(this);

			// The first call sets the register number that ReservedBit needs for read-only
			// locking. The second call relabels reserved LEDs with the flags ReservedBit has just
			// set.
			bd.RefreshBitsDebug(RegisterNum, DeviceNum);
                    if (RegisterNum < MemoryComunicationClass.numberOfRegisters)
                    {
                        bd.ReservedBit(MemoryComunicationClass.bitReserved[GUI_Shell.gtcMainSelectionIndex - 1, RegisterNum]);
                    }
			bd.RefreshBitsDebug(RegisterNum, DeviceNum);

			if (txtRegValue.Text != "")
			{
				try
				{
					valueStr = System.Convert.ToInt32(txtRegValue.Text,16);
					// If parsing fails, the previous RegisterValue is kept and sent to the window
					// below.
					RegisterValue = IntToN_BitBinString(valueStr,16);
				}
				catch
				{
					MessageBox.Show("The register value is not a valid hex number.");
				}
			}
			// This setter repaints all sixteen LEDs.
			bd.RegisterValue = RegisterValue;

			if (registerNum < MemoryComunicationClass.numberOfRegisters)
			{
				// Tooltips come from strBitToolTip by register and bit; unlike bitNames, that
				// table is not indexed by the selected tab.
				bd.led0.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,0];
				bd.led1.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,1];
				bd.led2.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,2];
				bd.led3.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,3];
				bd.led4.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,4];
				bd.led5.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,5];
				bd.led6.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,6];
				bd.led7.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,7];
				bd.led8.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,8];
				bd.led9.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,9];
				bd.led10.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,10];
				bd.led11.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,11];
				bd.led12.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,12];
				bd.led13.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,13];
				bd.led14.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,14];
				bd.led15.ToolTip = MemoryComunicationClass.strBitToolTip[registerNum,15];
			}

			bd.BringIntoView();
		}
		
		private void CloseBitsDebugWindow()
		{
			bd = null;
		}

		private void txtRegValue_LostFocus(object sender, RoutedEventArgs e)
		{
			if (txtRegValue.Text != "")
			{
			    try
			    {
			        RefreshRegisterDebugTextBox();
			    }
			    catch
			    {
			        MessageBox.Show("The register value is not a valid hex number.");
			    }
			}
		}

		private void txtRegValue_KeyUp(object sender, KeyEventArgs e)
		{
            if (e.Key == Key.Return)
            {
                try
                {
                    RefreshRegisterDebugTextBox();
                }
                catch
                {
                    MessageBox.Show("The register value is not a valid hex number.");
                }
            }
		}
    }
}
