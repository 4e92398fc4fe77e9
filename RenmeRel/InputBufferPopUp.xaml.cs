/*
 * A WPF dialog edits a three-character register string for an input buffer and draws a schematic
 * of its termination switches. Assigning RegValue fills the checkbox and the mode combo box from
 * the string. When the combo's selection handler or the checkbox click handler is raised, it calls
 * HandleSwitches, which chooses between the CMOS and differential drawings and sets which open or
 * closed switch symbols are shown. The OK button rebuilds the string from the two controls and
 * closes the window, so the edited value is read back through RegValue. Apart from the controls
 * themselves, regValue is the only state.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// Interaction logic for InputBufferPopUp.xaml
    /// </summary>
    public partial class InputBufferPopUp : Window
    {
        /// <summary>
        /// Holds the register as text: index 0 is the termination flag and indexes 1 and 2 are the
        /// mode bits, for example "010". An empty string means no value has been given, and
        /// SetControlStatesByRegisterValue then leaves the controls as the XAML defines them.
        /// </summary>
        private string regValue = "";

        public InputBufferPopUp()
        {
            // InitializeComponent creates the named elements that the other methods read and
            // write, so none of them can be used before this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Reading returns the raw string. Writing also pushes the string into the controls at
        /// once. btnOK_Click writes the field directly instead, so the controls are not synced
        /// again at that point.
        /// </summary>
        public string RegValue
        {
            get { return regValue; }
            set 
            {
                regValue = value;
                SetControlStatesByRegisterValue();
            }
        }

        /// <summary>
        /// Switches the top and bottom line pairs together, so exactly one symbol of each
        /// close/open pair ends up visible. True draws both closed lines, false draws both open
        /// lines.
        /// </summary>
        private void Use50_Ohm(bool b)
        {
            if (b)
            {
                TopCloseLine.Visibility = System.Windows.Visibility.Visible;
                TopOpenLine.Visibility = System.Windows.Visibility.Hidden;
                BottomCloseLine.Visibility = System.Windows.Visibility.Visible;
                BottomOpenLine.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                TopCloseLine.Visibility = System.Windows.Visibility.Hidden;
                TopOpenLine.Visibility = System.Windows.Visibility.Visible;
                BottomCloseLine.Visibility = System.Windows.Visibility.Hidden;
                BottomOpenLine.Visibility = System.Windows.Visibility.Visible;

            }
        }

        /// <summary>
        /// Copies regValue into the checkbox and the combo box. The mode bits are mapped to a combo
        /// index one-to-one: "00" gives 0, "01" gives 1, "10" gives 2 and "11" gives 3. The
        /// checkbox is enabled for every mode except CMOS.
        /// </summary>
        private void SetControlStatesByRegisterValue()
        {
            // This check guards only the empty case. Any non-empty string shorter than three
            // characters makes Substring(1, 2) throw ArgumentOutOfRangeException.
            if (regValue != String.Empty)
            {
                // Only '1' checks the box; any other first character, including '0', clears it.
                // The checkbox is set before the mode index so that a selection-changed handler
                // fired by the index assignment reads the new checkbox state in HandleSwitches.
                chkExtTerm.IsChecked = regValue[0] == '1';
                // Example: "110" checks the box, and the bits "10" select index 2 with the
                // checkbox enabled. Unrecognised bits such as "2x" fall to the default case and
                // leave both the combo and the checkbox's enabled state unchanged.
                switch (RegValue.Substring(1, 2))
                {
                    case "00":
                        cbInputMode.SelectedIndex = 0;
                        chkExtTerm.IsEnabled = true;
                        break;

                    // CMOS mode disables the checkbox but keeps its checked state, just as
                    // cbInputMode_SelectionChanged does.
                    case "01":
                        cbInputMode.SelectedIndex = 1;
                        chkExtTerm.IsEnabled = false;
                        break;

                    case "10":
                        cbInputMode.SelectedIndex = 2;
                        chkExtTerm.IsEnabled = true;
                        break;

                    case "11":
                        cbInputMode.SelectedIndex = 3;
                        chkExtTerm.IsEnabled = true;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Shows either the closed or the open symbol of the top termination switch, never both.
        /// </summary>
        private void S2Close(bool b)
        {
            if (b)
            {
                TopTermClose.Visibility = System.Windows.Visibility.Visible;
                TopTermOpen.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                TopTermClose.Visibility = System.Windows.Visibility.Hidden;
                TopTermOpen.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows either the closed or the open symbol of the bottom termination switch, never both.
        /// </summary>
        private void S3Close(bool b)
        {
            if (b)
            {
                BottomTermClose.Visibility = System.Windows.Visibility.Visible;
                BottomTermOpen.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                BottomTermClose.Visibility = System.Windows.Visibility.Hidden;
                BottomTermOpen.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Redraws the schematic from the current combo index and checkbox. Each differential case
        /// calls ShowOnlyCMOS(false) first, which makes both symbols of the switch pairs visible.
        /// Only after that do S2Close, S3Close and Use50_Ohm hide one symbol of each pair;
        /// reversing the order would leave both symbols drawn. With the checkbox checked, all three
        /// differential modes draw the same result: both switches and both lines open. An index of
        /// -1 matches no case and changes nothing.
        /// </summary>
        private void HandleSwitches()
        {
            switch (cbInputMode.SelectedIndex)
            {
                case 0: // diff
                    ShowOnlyCMOS(false);
                    // IsChecked.Value needs the checkbox to hold true or false; a null state
                    // throws InvalidOperationException.
                    if (chkExtTerm.IsChecked.Value)
                    {
                        S2Close(false);
                        S3Close(false);
                        Use50_Ohm(false);
                    }
                    else
                    {
                        // Mode 0 without external termination closes the top switch, leaves the
                        // bottom switch open and closes the 50 ohm lines.
                        S2Close(true);
                        S3Close(false);
                        Use50_Ohm(true);
                    }
                    break;

                case 1: // cmos
                    // CMOS mode only swaps the drawing. The switch and line symbols stay as
                    // ShowOnlyCMOS(true) set them, and the checkbox is not read.
                    ShowOnlyCMOS(true);
                    break;

                case 2: // diff w/ hysterisis
                    ShowOnlyCMOS(false);
                    if (chkExtTerm.IsChecked.Value)
                    {
                        S2Close(false);
                        S3Close(false);
                        Use50_Ohm(false);
                    }
                    else
                    {
                        // Mode 2 differs from mode 0 only here: both switches stay open while the
                        // 50 ohm lines are still closed.
                        S2Close(false);
                        S3Close(false);
                        Use50_Ohm(true);
                    }
                    break;

                case 3: // diff
                    ShowOnlyCMOS(false);
                    if (chkExtTerm.IsChecked.Value)
                    {
                        S2Close(false);
                        S3Close(false);
                        Use50_Ohm(false);
                    }
                    else
                    {
                        S2Close(false);
                        // Mode 3 closes the bottom switch instead of the top one and keeps the 50
                        // ohm lines closed.
                        S3Close(true);
                        Use50_Ohm(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs when the mode selection changes. It updates the checkbox's enabled state to match
        /// the new mode and then redraws the switches.
        /// </summary>
        private void cbInputMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared; returning here avoids a redraw
            // with no mode chosen.
            if (cbInputMode.SelectedIndex == -1)
                return;

            // Disabling the checkbox in CMOS mode does not clear it, so btnOK_Click still writes
            // its state as the first character. For example, CMOS with the box checked gives
            // "101".
            if (cbInputMode.SelectedIndex == 1) // cmos
                chkExtTerm.IsEnabled = false;
            else
                chkExtTerm.IsEnabled = true;

            HandleSwitches();
        }



        /// <summary>
        /// True shows textBlock5, ellipse18 and rectangle17 and hides the differential schematic;
        /// false reverses each of those settings. The false branch makes both symbols of the
        /// TopTerm and BottomTerm pairs visible, together with the open lines, so callers must
        /// follow it with the switch methods to leave one symbol of each pair.
        /// </summary>
        private void ShowOnlyCMOS(bool b)
        {
            if (b)
            {
                textBlock5.Visibility = System.Windows.Visibility.Visible;
                ellipse18.Visibility = System.Windows.Visibility.Visible;
                rectangle17.Visibility = System.Windows.Visibility.Visible;
                

                label1.Visibility = System.Windows.Visibility.Hidden;
                label3.Visibility = System.Windows.Visibility.Hidden;
                ellipse1.Visibility = System.Windows.Visibility.Hidden;
                ellipse2.Visibility = System.Windows.Visibility.Hidden;

                path2.Visibility = System.Windows.Visibility.Hidden;
                path3.Visibility = System.Windows.Visibility.Hidden;
                path4.Visibility = System.Windows.Visibility.Hidden;
                path5.Visibility = System.Windows.Visibility.Hidden;
                path6.Visibility = System.Windows.Visibility.Hidden;
                path7.Visibility = System.Windows.Visibility.Hidden;
                path8.Visibility = System.Windows.Visibility.Hidden;

                rectangle6.Visibility = System.Windows.Visibility.Hidden;
                rectangle18.Visibility = System.Windows.Visibility.Hidden;
                rectangle19.Visibility = System.Windows.Visibility.Hidden;
                ellipse6.Visibility = System.Windows.Visibility.Hidden;

                gResistorBottonm.Visibility = System.Windows.Visibility.Hidden;
                gResistorTop.Visibility = System.Windows.Visibility.Hidden;
                BottomCloseLine.Visibility = System.Windows.Visibility.Hidden;

                gResistorTop.Visibility = System.Windows.Visibility.Hidden;
                gResistorBottonm.Visibility = System.Windows.Visibility.Hidden;

                VTermCircle.Visibility = Visibility.Hidden;
                label8.Visibility = System.Windows.Visibility.Hidden;
                label4.Visibility = System.Windows.Visibility.Hidden;
                label5.Visibility = System.Windows.Visibility.Hidden;

                textBlock2.Visibility = System.Windows.Visibility.Hidden;
                ellipse13.Visibility = System.Windows.Visibility.Hidden;
                ellipse9.Visibility = System.Windows.Visibility.Hidden;
                ellipse8.Visibility = System.Windows.Visibility.Hidden;
                ellipse12.Visibility = System.Windows.Visibility.Hidden;

                ellipse10.Visibility = System.Windows.Visibility.Hidden;
                ellipse11.Visibility = System.Windows.Visibility.Hidden;
                rectangle6.Visibility = System.Windows.Visibility.Hidden;
                rectangle7.Visibility = System.Windows.Visibility.Hidden;
                rectangle12.Visibility = System.Windows.Visibility.Hidden;

                TopTermOpen.Visibility = System.Windows.Visibility.Hidden;
                TopTermClose.Visibility = System.Windows.Visibility.Hidden;
                ConnectorCircleBorder.Visibility = System.Windows.Visibility.Hidden;

                BottomTermOpen.Visibility = System.Windows.Visibility.Hidden;
                BottomTermClose.Visibility = System.Windows.Visibility.Hidden;
                BottomOpenLine.Visibility = System.Windows.Visibility.Hidden;
                TopOpenLine.Visibility = System.Windows.Visibility.Hidden;

                ellipse17.Visibility = System.Windows.Visibility.Hidden;
                ellipse5.Visibility = System.Windows.Visibility.Hidden;
                rectangle3.Visibility = System.Windows.Visibility.Hidden;
                rectangle8.Visibility = System.Windows.Visibility.Hidden;
                rectangle9.Visibility = System.Windows.Visibility.Hidden;
                rectangle10.Visibility = System.Windows.Visibility.Hidden;
                rectangle11.Visibility = System.Windows.Visibility.Hidden;
                rectangle999.Visibility = System.Windows.Visibility.Hidden;

                rectangle14.Visibility = System.Windows.Visibility.Hidden;
                rectangle16.Visibility = System.Windows.Visibility.Hidden;
                rectangle20.Visibility = System.Windows.Visibility.Hidden;
                rectangle21.Visibility = System.Windows.Visibility.Hidden;
                rectangle22.Visibility = System.Windows.Visibility.Hidden;
                rectangle15.Visibility = System.Windows.Visibility.Hidden;
                rectangle23.Visibility = System.Windows.Visibility.Hidden;
                rectangle24.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                textBlock5.Visibility = System.Windows.Visibility.Hidden;
                ellipse18.Visibility = System.Windows.Visibility.Hidden;
                rectangle17.Visibility = System.Windows.Visibility.Hidden;

                label1.Visibility = System.Windows.Visibility.Visible;
                label3.Visibility = System.Windows.Visibility.Visible;
                ellipse1.Visibility = System.Windows.Visibility.Visible;
                ellipse2.Visibility = System.Windows.Visibility.Visible;

                path2.Visibility = System.Windows.Visibility.Visible;
                path3.Visibility = System.Windows.Visibility.Visible;
                path4.Visibility = System.Windows.Visibility.Visible;
                path5.Visibility = System.Windows.Visibility.Visible;
                path6.Visibility = System.Windows.Visibility.Visible;
                path7.Visibility = System.Windows.Visibility.Visible;
                path8.Visibility = System.Windows.Visibility.Visible;

                rectangle6.Visibility = System.Windows.Visibility.Visible;
                rectangle18.Visibility = System.Windows.Visibility.Visible;
                rectangle19.Visibility = System.Windows.Visibility.Visible;
                ellipse6.Visibility = System.Windows.Visibility.Visible;

                gResistorBottonm.Visibility = System.Windows.Visibility.Visible;
                gResistorTop.Visibility = System.Windows.Visibility.Visible;
                BottomCloseLine.Visibility = System.Windows.Visibility.Visible;

                gResistorTop.Visibility = System.Windows.Visibility.Visible;
                gResistorBottonm.Visibility = System.Windows.Visibility.Visible;

                VTermCircle.Visibility = Visibility.Visible;
                label8.Visibility = System.Windows.Visibility.Visible;
                label4.Visibility = System.Windows.Visibility.Visible;
                label5.Visibility = System.Windows.Visibility.Visible;

                textBlock2.Visibility = System.Windows.Visibility.Visible;
                ellipse13.Visibility = System.Windows.Visibility.Visible;
                ellipse9.Visibility = System.Windows.Visibility.Visible;
                ellipse8.Visibility = System.Windows.Visibility.Visible;
                ellipse12.Visibility = System.Windows.Visibility.Visible;

                ellipse10.Visibility = System.Windows.Visibility.Visible;
                ellipse11.Visibility = System.Windows.Visibility.Visible;
                rectangle6.Visibility = System.Windows.Visibility.Visible;
                rectangle7.Visibility = System.Windows.Visibility.Visible;
                rectangle12.Visibility = System.Windows.Visibility.Visible;
                rectangle999.Visibility = System.Windows.Visibility.Visible;

                TopTermOpen.Visibility = System.Windows.Visibility.Visible;
                TopTermClose.Visibility = System.Windows.Visibility.Visible;
                ConnectorCircleBorder.Visibility = System.Windows.Visibility.Visible;

                BottomTermOpen.Visibility = System.Windows.Visibility.Visible;
                BottomTermClose.Visibility = System.Windows.Visibility.Visible;
                BottomOpenLine.Visibility = System.Windows.Visibility.Visible;
                TopOpenLine.Visibility = System.Windows.Visibility.Visible;

                ellipse17.Visibility = System.Windows.Visibility.Visible;
                ellipse5.Visibility = System.Windows.Visibility.Visible;
                rectangle3.Visibility = System.Windows.Visibility.Visible;
                rectangle8.Visibility = System.Windows.Visibility.Visible;
                rectangle9.Visibility = System.Windows.Visibility.Visible;
                rectangle10.Visibility = System.Windows.Visibility.Visible;
                rectangle11.Visibility = System.Windows.Visibility.Visible;

                rectangle14.Visibility = System.Windows.Visibility.Visible;
                rectangle16.Visibility = System.Windows.Visibility.Visible;
                rectangle20.Visibility = System.Windows.Visibility.Visible;
                rectangle21.Visibility = System.Windows.Visibility.Visible;
                rectangle22.Visibility = System.Windows.Visibility.Visible;
                rectangle15.Visibility = System.Windows.Visibility.Visible;
                rectangle23.Visibility = System.Windows.Visibility.Visible;
                rectangle24.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Encodes the two controls as the register string and closes the window. The result stays
        /// in the field after Close, so the caller can read it through RegValue. Nothing here
        /// validates the string or updates the drawing.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //    First Bit:
            //0 – Combination of On-chip/ off-chip termination (default)
            //1 – Use off-chip termination (on-chip termination switches remain off)

            //Second and third bits:
            //00 = default; differential Termination as described above
            //01 = single ended CMOS with default inverted logic
            //10 = differential w/ Hysteresis; default termination as described above
            //11 = differential ; pin4 is used to switch serie termination to ground

            regValue = chkExtTerm.IsChecked.Value ? "1" : "0";
            // With no selection (index -1), no case matches and regValue ends up one character
            // long. Assigning that string back through RegValue would then throw in Substring.
            switch (cbInputMode.SelectedIndex)
            {
                case 0: // diff
                    regValue += "00";
                    break;

                case 1: // cmos
                    regValue += "01";
                    break;

                case 2: // diff w/ hysterisis
                    regValue += "10";
                    break;
                
                case 3: // diff
                    regValue += "11";
                    break;
            }

            // Close ends the dialog directly; no dialog result is set here, so the string in
            // regValue is the only output.
            Close();
        }

        private void rbTopClose_Checked(object sender, RoutedEventArgs e)
        {
           
        }

        private void rbVTerm16V_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rbEnable_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A click redraws the switches for the current mode. Because CMOS mode disables the box,
        /// clicks normally come from the differential modes, where the checkbox chooses between
        /// external termination and the on-chip switch layout.
        /// </summary>
        private void chkExtTerm_Click(object sender, RoutedEventArgs e)
        {
            HandleSwitches();
        }

        
       
    }

}
