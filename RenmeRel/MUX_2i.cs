/*
 * Shows one button that cycles the 2-bit mux setting through four named sources and keeps the
 * current value in setting. Each of S1State to S4State reports one value of setting.
 * SetStateByRegisterValue is the one method that changes setting, the button text and
 * RegisterValue together, both for register loads and for clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// REF1/REF2 source mux: Input Mux Setting[1:0]
    /// </summary>
    public class MUX_2i : ComponentControlBase
    {
        string[] SettingName = { "REF1", "REF2", "Smart REF1", "Smart REF2" };
        private int setting = 0;
        private Button btnSetting = new Button();

        public MUX_2i()
        {
            Grid gMux = new Grid();
            gMux.Children.Add(this.btnSetting);
            this.Content = gMux;
            this.btnSetting.Content = SettingName[setting];
            this.btnSetting.Click += new RoutedEventHandler(btnSetting_Click);
        }

        public bool S1State
        {
            get { return setting == 0; }
        }

        public bool S2State
        {
            get { return setting == 1; }
        }

        public bool S3State
        {
            get { return setting == 2; }
        }

        public bool S4State
        {
            get { return setting == 3; }
        }

        public void SetStateByRegisterValue(string RegVal)
        {
            // RegVal must be a binary value from 0 to 3, since setting then indexes SettingName.
            setting = (int)Utils.BinToDecimal(RegVal);
            this.btnSetting.Content = SettingName[setting];
            RegisterValue = RegVal;
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // The next value comes from setting, not from RegisterValue as in InputBuffer; for
            // example, setting 3 gives 4%4=0, written "00".
            SetStateByRegisterValue(Utils.DecimalToBin((setting + 1) % 4).PadLeft(2, '0'));
        }
    }
}
