/*
 * Shows a clock output buffer as a five-state symbol and keeps it in step with a six-character
 * binary string held in RegisterValue. Clicking the inner triangle advances the state in a fixed
 * cycle and rebuilds the string. SetStateByRegisterValue goes the other way: it decodes a string
 * into a state and the two disable radio buttons. Both paths finish by calling Update, which
 * redraws shapes, colours and the label from the current state. Across this class, character 0
 * selects S3 or S4, characters 1 and 2 are the top and bottom disable bits (0 means checked),
 * characters 3–4 pick the mode, and character 5 is carried through unchanged.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace RenmeRel
{
    /// <summary>
    /// Universal Output Buffer Control
    /// </summary>
    public partial class UniversalOB : ComponentControlBase
    {
        /// <summary>
        /// Register states
        /// </summary>
        public enum UOBStates
        {
            /// <summary>
            /// The order matters: Update indexes LabelName by each state's ordinal, and
            /// InnerTriangle_MouseDown cycles S1 to S5 and back to S1.
            /// </summary>
            S1, S2, S3, S4, S5
        };

        /// <summary>
        /// Captured in the constructor from the XAML Width and Height; MeasureOverride divides by
        /// it to get the scale.
        /// </summary>
        Size _oriSize = new Size();
        private bool SizeDetermined = false;

        /// <summary>
        /// Shared by MaxFreq, Update and the click handler; SetStateByRegisterValue and
        /// InnerTriangle_MouseDown are the only code here that changes it.
        /// </summary>
        public UOBStates state = UOBStates.S1;
        /// <summary>
        /// One label per state in enum order, so S1 shows "HCSL" and S5 shows "Disabled"; a new
        /// state needs a matching entry here.
        /// </summary>
        string[] LabelName = { "HCSL", "LVDS", "PDIFF-LVCMOS", "LVCMOS", "Disabled" };
        
        /// <summary>
        /// Construct using the size defined in the Xaml file.
        /// </summary>
        public UniversalOB()
        {
            InitializeComponent();
            _oriSize = new Size(this.Width, this.Height);
            // Decodes to S1, matching the initial state: mode bits "11" with disable bits "11"
            // give S1 in SetStateByRegisterValue.
            RegisterValue = "011110";
        }

        /// <summary>
        /// Whenever the Size is changed via design just accept that value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ctrl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            SizeDetermined = true;
        }


        /// <summary>
        /// Whenever the contol is resized respect that and transform the drawing
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // When the width/height of the control changes, a new layout transform is applied
            // before rendering, so the drawing is scaled up or down with the control.
            // The 'scale' of the transform is the fraction between the new and the original size.

            ScaleTransform xform = new ScaleTransform(
                constraint.Width / _oriSize.Width,
                constraint.Height / _oriSize.Height);

            // The scale is the new size over the XAML size, so a 100x50 control measured at 200x50
            // gets ScaleX 2 and ScaleY 1.
            foreach (object s in gUniversalOB.Children)
            {
                // Only Path children are scaled; other children keep their size.
                if (s is System.Windows.Shapes.Path)
                    ((System.Windows.Shapes.Path)s).LayoutTransform = xform;
            }

            return base.MeasureOverride(constraint);
        }


        /// <summary>
        /// Maximum frequency for the current state: 450 for S1 and S2, 250 for S3 and S4, and 0 for
        /// S5.
        /// </summary>
        public int MaxFreq
        {
            get
            {
                switch (state)
                {
                    case UOBStates.S1: return 450;
                    case UOBStates.S2: return 450;

                    case UOBStates.S3:
                    case UOBStates.S4:
                        // In S3 and S4 the result is 0 only when both outputs are disabled; one
                        // enabled output is enough for 250.
                        if ((rbDisable.IsChecked == true) && (rbDisableTop.IsChecked == true)) return 0;
                        else return 250;
                    case UOBStates.S5: return 0;
                    default: return 0;
                }
            }       
        }


        /// <summary>
        /// Advances to the next state and builds characters 1–4 for it. Each state writes the bits
        /// that SetStateByRegisterValue decodes back to the same state.
        /// </summary>
        private void InnerTriangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            String ctrl = "";
            // Characters 0 and 5 are kept unless the new state overrides character 0, so
            // RegisterValue must hold at least six characters.
            String RegVal_1 = RegisterValue.Substring(0, 1);
            String RegVal_5 = RegisterValue.Substring(5, 1);

            // Seeds ctrl with the current top and bottom disable bits; only the S3 and S4 targets
            // keep them, and the other cases overwrite ctrl.
            if (rbDisableTop.IsChecked == true) ctrl = "0";
            else ctrl = "1";
            if (rbDisable.IsChecked == true) ctrl = ctrl + "0";
            else ctrl = ctrl + "1";

            switch (state)
            {
                case UOBStates.S1:
                    state = UOBStates.S2;
                    // Mode "00" with non-zero disable bits decodes as S2; for example "011110"
                    // becomes "011000".
                    ctrl = ("1100");
                    break;
                case UOBStates.S2:
                    state = UOBStates.S3;
                    // Mode "01" with character 0 set to "1" decodes as S3; from "011000" with
                    // neither button checked this gives "111010".
                    ctrl = ctrl + "01";
                    RegVal_1 = "1";
                    break;
                case UOBStates.S3:
                    state = UOBStates.S4;
                    ctrl = ctrl + "01";
                    RegVal_1 = "0";
                    break;
                case UOBStates.S4:
                    state = UOBStates.S5;
                    // All-zero disable and mode bits decode as S5.
                    ctrl = ("0000");
                    break;
                case UOBStates.S5:
                    state = UOBStates.S1;
                    ctrl = ("1111");
                    break;
            }
            // Reassembles the six characters: one kept or set bit, four control bits, and the kept
            // last bit.
            RegisterValue = RegVal_1 + ctrl + RegVal_5;
            Update();
        }


        /// <summary>
        /// Display LVPECL triangles
        /// </summary>
        /// <param name="isVisible"></param>
        private void LVPECLVisibility(bool isVisible)
        {
            // Uses opacity rather than visibility, so the triangle keeps its layout space when
            // hidden.
            if (isVisible)
            {
                InnerTriangle.Opacity = 1;
                TriangleBoundary.Opacity = 1;
            }
            else
            {
                InnerTriangle.Opacity = 0;
                TriangleBoundary.Opacity = 0;
            }
        }


        /// <summary>
        /// Switches between the single-triangle drawing and the two-triangle drawing with
        /// per-output disable buttons. It also sets the inner triangle's opacity, and
        /// LVPECLVisibility sets that same opacity again afterwards.
        /// </summary>
        private void LVCMOSVisibility(bool isVisible)
        {
            if (isVisible)
            {
                recBridgeVdd.Visibility = System.Windows.Visibility.Visible;

                InnerTriangle.Opacity = 0;
                TriangleBoundary.Opacity = 0;

                TopTriangle.Visibility = System.Windows.Visibility.Visible;
                TopTriangleBoundary.Visibility = System.Windows.Visibility.Visible;
                BottomTriangle.Visibility = System.Windows.Visibility.Visible;
                BottomTriangleBoundary.Visibility = System.Windows.Visibility.Visible;

                tbDisable.Visibility = System.Windows.Visibility.Visible;
                rbDisable.Visibility = System.Windows.Visibility.Visible;
                tbDisableTop.Visibility = System.Windows.Visibility.Visible;
                rbDisableTop.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                recBridgeVdd.Visibility = System.Windows.Visibility.Collapsed;

                InnerTriangle.Opacity = 1;
                TriangleBoundary.Opacity = 1;
    
                TopTriangle.Visibility = System.Windows.Visibility.Collapsed;
                TopTriangleBoundary.Visibility = System.Windows.Visibility.Collapsed;
                BottomTriangle.Visibility = System.Windows.Visibility.Collapsed;
                BottomTriangleBoundary.Visibility = System.Windows.Visibility.Collapsed;

                tbDisable.Visibility = System.Windows.Visibility.Collapsed;
                rbDisable.Visibility = System.Windows.Visibility.Collapsed;
                tbDisableTop.Visibility = System.Windows.Visibility.Collapsed;
                rbDisableTop.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Redraws everything from state and the two radio buttons. It creates fresh brushes on
        /// each call and does not read RegisterValue.
        /// </summary>
        private void Update()
        {
            System.Windows.Media.SolidColorBrush MyBrush = new System.Windows.Media.SolidColorBrush();
            System.Windows.Media.SolidColorBrush MyBrushTop = new System.Windows.Media.SolidColorBrush();
            System.Windows.Media.SolidColorBrush MyBrushBottom = new System.Windows.Media.SolidColorBrush();

            // Resets the circle and rectangle to their default before the switch, so only S4 ends
            // with the rectangle shown.
            CircleFill.Visibility = System.Windows.Visibility.Visible;
            rectangle_Not_Invert.Visibility = System.Windows.Visibility.Collapsed;

            switch (state)
            {
                case UOBStates.S1:
                    MyBrush.Color = System.Windows.Media.Color.FromArgb(255, 127, 255, 127);
                    InnerTriangle.Fill = MyBrush;
                    
                    LVCMOSVisibility(false);
                    LVPECLVisibility(true);
                    
                    break;
                case UOBStates.S2:
                    MyBrush.Color = System.Windows.Media.Color.FromArgb(255, 159, 159, 255);
                    InnerTriangle.Fill = MyBrush;

                    LVCMOSVisibility(false);
                    LVPECLVisibility(true);
                    
                    break;
                case UOBStates.S3:
                    LVCMOSVisibility(true);
                    LVPECLVisibility(false);
                    CircleFill.Visibility = System.Windows.Visibility.Visible;
                    rectangle_Not_Invert.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case UOBStates.S4:
                    LVCMOSVisibility(true);
                    LVPECLVisibility(false);
                    CircleFill.Visibility = System.Windows.Visibility.Collapsed;
                    rectangle_Not_Invert.Visibility = System.Windows.Visibility.Visible;
                    break;
                case UOBStates.S5:
                    MyBrush = System.Windows.Media.Brushes.LightGray;
                    InnerTriangle.Fill = MyBrush;

                    LVCMOSVisibility(false);
                    LVPECLVisibility(true);

                    break;
            }

            // Converting the enum to int gives its ordinal, which is the index into LabelName.
            tbLabelName.Text = LabelName[Convert.ToInt32(state)];

            // The top and bottom triangles are coloured from the radio buttons in every state,
            // even when the two-triangle drawing is collapsed.
            if (rbDisableTop.IsChecked.Value == true)
                MyBrushTop = System.Windows.Media.Brushes.LightGray;
            else
                MyBrushTop.Color = System.Windows.Media.Color.FromArgb(255, 255, 127, 127);
            TopTriangle.Fill = MyBrushTop;

            if (rbDisable.IsChecked.Value == true)
            {
                MyBrushBottom = System.Windows.Media.Brushes.LightGray;
            }
            else
                MyBrushBottom.Color = System.Windows.Media.Color.FromArgb(255, 255, 127, 127);
            BottomTriangle.Fill = MyBrushBottom;

        }


        /// <summary>
        /// Use OB Register value to set the state and update the UI accordingly
        /// </summary>
        /// <param name="RegVal">OB register value</param>
        public void SetStateByRegisterValue(string RegVal, string RegVal1)
        {
            // Reads the mode from characters 3–4, so RegVal needs at least five characters. A mode
            // that is not one of the four two-bit strings leaves state unchanged but still stores
            // RegVal.
            string Setting = RegVal.Substring(3, 2);

            switch (Setting)
            {
                // Mode "00" means S5 when both disable bits are zero, and S2 otherwise.
                case "00":
                    if (RegVal.Substring(1, 2) == "00")
                        state = UOBStates.S5;
                    else
                        state = UOBStates.S2;
                    break;

                case "01":
                case "10":
                    // In modes "01" and "10" the disable bits set the radio buttons: a "0" in
                    // character 1 checks the top button, and a "0" in character 2 checks the
                    // bottom button.
                    Setting = RegVal.Substring(1, 2);
                    switch (Setting)
                    {
                        case "00":
                            rbDisable.IsChecked = true;
                            rbDisableTop.IsChecked = true;
                            break;
                        case "01":
                            rbDisable.IsChecked = false;
                            rbDisableTop.IsChecked = true;
                            break;
                        case "10":
                            rbDisable.IsChecked = true;
                            rbDisableTop.IsChecked = false;
                            break;
                        case "11":
                            rbDisable.IsChecked = false;
                            rbDisableTop.IsChecked = false;
                            break;
                    }
                    // Character 0 separates S3 ("1") from S4 (anything else).
                    if (RegVal[0] == '1')
                            state = UOBStates.S3;
                    else
                        state = UOBStates.S4;
                    break;

                // Mode "11" means S5 when both disable bits are zero, and S1 otherwise; for
                // example "011110" gives S1.
                case "11":
                    if (RegVal.Substring(1, 2) == "00")
                        state = UOBStates.S5;
                    else
                        state = UOBStates.S1;
                    break;
            }
            // Stores the string as given, so characters 0 and 5 and any unread characters are kept
            // for later edits.
            RegisterValue = RegVal;
            Update();
        }

        private void rbDisable_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.SolidColorBrush MyBrush = new System.Windows.Media.SolidColorBrush();
            if (rbDisable.IsChecked == false)
            {
                MyBrush.Color = System.Windows.Media.Color.FromArgb(255, 255, 127, 127);
                BottomTriangle.Fill = MyBrush;
                // Rewrites only character 2, the bottom disable bit, and keeps the other five;
                // this needs a six-character RegisterValue. State is not changed and Update is not
                // called.
                RegisterValue = RegisterValue.Substring(0, 2) + "1" + RegisterValue.Substring(3, 3);
            }
            else
            {
                MyBrush = System.Windows.Media.Brushes.LightGray;
                BottomTriangle.Fill = MyBrush;
                RegisterValue = RegisterValue.Substring(0, 2) + "0" + RegisterValue.Substring(3, 3);
            }
        }

        private void rbDisableTop_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.SolidColorBrush MyBrush = new System.Windows.Media.SolidColorBrush();
            if (rbDisableTop.IsChecked == false)
            {
                MyBrush.Color = System.Windows.Media.Color.FromArgb(255, 255, 127, 127);
                TopTriangle.Fill = MyBrush;
                // Rewrites only character 1, the top disable bit, and keeps characters 0 and 2–5;
                // as with the bottom button, state and the rest of the drawing stay as they are.
                RegisterValue = RegisterValue.Substring(0, 1) + "1" + RegisterValue.Substring(2, 4);
            }
            else
            {
                MyBrush = System.Windows.Media.Brushes.LightGray;
                TopTriangle.Fill = MyBrush;
                RegisterValue = RegisterValue.Substring(0, 1) + "0" + RegisterValue.Substring(2, 4);
            }
        }

        private void rbDisableTop_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ComponentControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void cobStandardFreqs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }
    }
}
