/*
 * Shows a caption and a button that steps through the four input buffer types of a 2-bit register
 * field. A click advances the field value by one, wrapping from 3 to 0. SetStateByRegisterValue
 * updates the button text and RegisterValue together, which raises the base change event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// REF input buffer: Input Type[1:0] 00->LVDS, 01->LVCMOS, 10->LVCMOS, 11->HCSL
    /// </summary>
    public class InputBuffer : ComponentControlBase
    {
        string[] TypeName = { "LVDS", "LVCMOS", "LVCMOS", "HCSL" };
        private TextBlock tbDisplayName = new TextBlock();
        private Button btnType = new Button();

        public InputBuffer()
        {
            StackPanel spInputBuffer = new StackPanel();
            spInputBuffer.Children.Add(this.tbDisplayName);
            spInputBuffer.Children.Add(this.btnType);
            this.Content = spInputBuffer;
            this.btnType.Content = TypeName[0];
            this.btnType.Click += new RoutedEventHandler(btnType_Click);
        }

        public string DisplayName
        {
            get { return this.tbDisplayName.Text; }
            set { this.tbDisplayName.Text = value; }
        }

        public void SetStateByRegisterValue(string RegVal)
        {
            // RegVal is read as binary and indexes the four names, so it must be 0 to 3; values 1
            // and 2 both show LVCMOS.
            this.btnType.Content = TypeName[Utils.BinToDecimal(RegVal)];
            RegisterValue = RegVal;
        }

        private void btnType_Click(object sender, RoutedEventArgs e)
        {
            // Example: RegisterValue "11" gives 3+1=4, and 4%4=0 is written "0" and padded to
            // "00". The initial empty value counts as 0 and becomes "01".
            SetStateByRegisterValue(Utils.DecimalToBin((int)(Utils.BinToDecimal(RegisterValue) + 1) % 4).PadLeft(2, '0'));
        }
    }
}
