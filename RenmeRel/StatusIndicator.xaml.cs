/*
 * Shows 32 status lamps from two inherited 16-character strings, lit light green for a '1' and
 * dark green otherwise. RegisterValue drives eStatus0 to eStatus15 and RegisterValue1 drives
 * eStatus16 to eStatus31. The constructor fixes tooltip texts on the lbStatus labels, and
 * MeasureOverride scales the content to the offered size. SetStateByRegisterValue repaints every
 * lamp and must be called after both strings are set, since this control neither calls it itself
 * nor watches the strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenmeRel
{
    /// <summary>
    /// Interaction logic for StatusIndicator.xaml
    /// </summary>
    public partial class StatusIndicator : ComponentControlBase
    {
        /// <summary>
        /// Holds the design-time Width and Height, read after InitializeComponent; MeasureOverride
        /// takes its scale ratio against this size.
        /// </summary>
        private Size _oriSize;
        private bool SizeDetermined = false;

        /// <summary>
        /// Both brushes are opaque and shared by every lamp: dark green for a '0' or any other
        /// character, light green for a '1'.
        /// </summary>
        private SolidColorBrush scbDarkGreen = new SolidColorBrush(Color.FromArgb(255, 63, 127, 63));
        private SolidColorBrush scbLightGreen = new SolidColorBrush(Color.FromArgb(255, 127, 255, 127));

        public StatusIndicator()
        {
            InitializeComponent();
            _oriSize = new Size(this.Width, this.Height);

            // Adjacent labels share one tooltip because together they describe one two-bit field,
            // with a [1:0] field spread over two labels.
            lbStatus0.ToolTip = "Edge Rate Control Status[1:0] 00->fast, 01->medium, 10->slow, 11->slow-slow";
            lbStatus1.ToolTip = "Edge Rate Control Status[1:0] 00->fast, 01->medium, 10->slow, 11->slow-slow";
            lbStatus2.ToolTip = "Input 2 Divider[1:0] 00-> /1, 01-> /2, 10-> /4, 11-> /8";
            lbStatus3.ToolTip = "Input 2 Divider[1:0] 00-> /1, 01-> /2, 10-> /4, 11-> /8";
            lbStatus4.ToolTip = "Device Type Status[1:0] 00-> DCDLVD1208LP, 01->CDCHCS120XLP, 10->CDCUNI120XLP";
            lbStatus5.ToolTip = "Device Type Status[1:0] 00-> DCDLVD1208LP, 01->CDCHCS120XLP, 10->CDCUNI120XLP";
            lbStatus6.ToolTip = "Channel Status[1:0] 00/11-> 8 Channel (all on), 01-> 4 Channel (2,4,6,7 on)";
            lbStatus7.ToolTip = "Channel Status[1:0] 00/11-> 8 Channel (all on), 01-> 4 Channel (2,4,6,7 on)";
            lbStatus8.ToolTip = "Output Buffer Type[1:0] 00->LVDS, X1->LVCMOS, 11->HCSL";
            lbStatus9.ToolTip = "Output Buffer Type[1:0] 00->LVDS, X1->LVCMOS, 11->HCSL";
            lbStatus10.ToolTip = "Smart Mux Status[1:0] 00->REF1, 01-> Auto, 11-> REF2";
            lbStatus11.ToolTip = "Smart Mux Status[1:0] 00->REF1, 01-> Auto, 11-> REF2";
            lbStatus12.ToolTip = "Term Status[1:0] 00->curly, 01->larry, 10->moe, 11->joe";
            lbStatus13.ToolTip = "Term Status[1:0] 00->curly, 01->larry, 10->moe, 11->joe";
            lbStatus14.ToolTip = "Mode Status[1:0] 00->I2C, 01->Pin Mode, 11-> SPI";
            lbStatus15.ToolTip = "Mode Status[1:0] 00->I2C, 01->Pin Mode, 11-> SPI";
            // Labels 16 to 18 together describe one three-bit field, so all three carry the same
            // text.
            lbStatus16.ToolTip = "Device Version[2:0] 000->First silicon";
            lbStatus17.ToolTip = "Device Version[2:0] 000->First silicon";
            lbStatus18.ToolTip = "Device Version[2:0] 000->First silicon";
            // Labels 19 and 20 each describe a single bit, so each has its own text.
            lbStatus19.ToolTip = "Input 1 Status 0->Not Selected, 1->Selected";
            lbStatus20.ToolTip = "Input 2 Status 0->Not Selected, 1->Selected";
            // Labels 21 to 31 describe bits that read 0, but their lamps are still painted from
            // RegisterValue1 like the others.
            lbStatus21.ToolTip = "Always read 0";
            lbStatus22.ToolTip = "Always read 0";
            lbStatus23.ToolTip = "Always read 0";
            lbStatus24.ToolTip = "Always read 0";
            lbStatus25.ToolTip = "Always read 0";
            lbStatus26.ToolTip = "Always read 0";
            lbStatus27.ToolTip = "Always read 0";
            lbStatus28.ToolTip = "Always read 0";
            lbStatus29.ToolTip = "Always read 0";
            lbStatus30.ToolTip = "Always read 0";
            lbStatus31.ToolTip = "Always read 0";
        }
        private void Ctrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeDetermined = true;
        }
        protected override Size MeasureOverride(Size constraint)
        {
            // Only GroupBox and Canvas children of gStatusIndicator get the transform. For
            // example, an original of 400 by 200 and a constraint of 200 by 200 give half width
            // and full height.
            ScaleTransform ST = new ScaleTransform(constraint.Width / _oriSize.Width,
                                                   constraint.Height / _oriSize.Height);
            {
                foreach (UIElement iterator in gStatusIndicator.Children)
                {
                    if (iterator is GroupBox)
                        ((GroupBox)iterator).LayoutTransform = ST;
                    else if (iterator is Canvas)
                        ((Canvas)iterator).LayoutTransform = ST;
                }
            }
            return (base.MeasureOverride(constraint));
        }

        public void SetStateByRegisterValue()
        {
            {
                // Lamp N reads character 15 minus N, so eStatus0 shows the last character and
                // eStatus15 the first, and "0000000000000001" lights only eStatus0. A lamp is lit
                // only for the exact character '1'. Both strings need at least 16 characters, or
                // the indexer throws IndexOutOfRangeException.
                eStatus0.Fill = (RegisterValue[15] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus1.Fill = (RegisterValue[14] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus2.Fill = (RegisterValue[13] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus3.Fill = (RegisterValue[12] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus4.Fill = (RegisterValue[11] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus5.Fill = (RegisterValue[10] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus6.Fill = (RegisterValue[9] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus7.Fill = (RegisterValue[8] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus8.Fill = (RegisterValue[7] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus9.Fill = (RegisterValue[6] == '1') ? scbLightGreen : scbDarkGreen;

                eStatus10.Fill = (RegisterValue[5] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus11.Fill = (RegisterValue[4] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus12.Fill = (RegisterValue[3] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus13.Fill = (RegisterValue[2] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus14.Fill = (RegisterValue[1] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus15.Fill = (RegisterValue[0] == '1') ? scbLightGreen : scbDarkGreen;
            }
            {
                // The second string maps the same way onto lamps 16 to 31: eStatus16 reads
                // character 15 and eStatus31 reads character 0. For example, "1000000000000000"
                // lights only eStatus31.
                eStatus16.Fill = (RegisterValue1[15] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus17.Fill = (RegisterValue1[14] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus18.Fill = (RegisterValue1[13] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus19.Fill = (RegisterValue1[12] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus20.Fill = (RegisterValue1[11] == '1') ? scbLightGreen : scbDarkGreen;

                eStatus21.Fill = (RegisterValue1[10] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus22.Fill = (RegisterValue1[9] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus23.Fill = (RegisterValue1[8] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus24.Fill = (RegisterValue1[7] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus25.Fill = (RegisterValue1[6] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus26.Fill = (RegisterValue1[5] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus27.Fill = (RegisterValue1[4] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus28.Fill = (RegisterValue1[3] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus29.Fill = (RegisterValue1[2] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus30.Fill = (RegisterValue1[1] == '1') ? scbLightGreen : scbDarkGreen;
                eStatus31.Fill = (RegisterValue1[0] == '1') ? scbLightGreen : scbDarkGreen;
            }

        }

        private void ComponentControlBase_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
