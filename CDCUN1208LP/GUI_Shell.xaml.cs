/*
 * Runs the main WPF window for two clock-device variants and a register-diagnostics tab, talking
 * to hardware through MemoryComunicationClass and ZeusIris. The shared static ShadowRegister array
 * holds a 16-bit image of each register for device deviceNum. RefreshAllGUI_Components reads bit
 * fields out of that image into the component controls on the active canvas, and WriteToRegister
 * merges a control's edited field back into it, sending the register to hardware only when
 * bAutoWrite is on. Tab selection decides the active canvas (cSelected) and gtcMainSelectionIndex,
 * timers poll the link and optionally re-read all registers, and WritePortBit edits single bits of
 * the port output word. tcMain_Loaded must finish, which sets gb_tcMainLoaded, before the
 * frequency display and the REF mirroring handlers do anything.
 */
namespace DalrivikController
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using RenmeRel;
    using ZenveTia;

    public partial class GUI_Shell : Window
    {
        /// <summary>
        /// Values match tab positions in tcMain: they are compared with tcMain.SelectedIndex,
        /// MeasureOverride uses 1 and 2 for the two device canvases, and gtcMainSelectionIndex - 1
        /// turns the two device values into indexes 0 and 1 of
        /// SetRegisterValuesFromInitFile_JustOnce.
        /// </summary>
        private enum DeviceTypes
        {
            CDCUN1208LP = 2,
            CDCUN1204LP = 1,
            DIAG_CDCUN120XLP = 3
        }

        public static int gTermPort1 = 0;
        /// <summary>
        /// True after the SPI footer option is checked and false after the I2C one; the Click
        /// handlers further down recompute it from the radio buttons' state.
        /// </summary>
        public static bool gbSPI = true;

        /// <summary>
        /// Index of the device tab shown last. Handle_tcMain_SelectionChanged sets it only for the
        /// two device tabs, so it stays 1 or 2 even while the diagnostics tab is open, and
        /// btnInitialization_Click uses it to pick the init file.
        /// </summary>
        public static int gtcMainSelectionIndex = (int)DeviceTypes.CDCUN1204LP;

        /// <summary>
        /// Filled by InitializeRegisterDebug with the RegisterDebug rows of the diagnostics grid,
        /// indexed [device, register]; refreshDiagRegister and the Write/Zero/Set All buttons read
        /// and write their txtRegValue boxes.
        /// </summary>
        public static RegisterDebug[,] registerDebug = new RegisterDebug[MemoryComunicationClass.numberOfDevices, MemoryComunicationClass.numberOfRegisters];

        /// <summary>
        /// These three are parsed from hex text boxes in the constructor and again on every
        /// TextChanged; EstbConnection passes the address and type to Hera_SetI2CDeviceAddress, so
        /// an edit takes effect on the next connection attempt.
        /// </summary>
        public static uint guntI2C_Address;
        public static uint guntSPI_Device;
        public static uint guntI2C_Type;
        bool SizeDetermined = false;
        /// <summary>
        /// Set while CDCUN1208LP_REF_RegisterValueChange changes a combo box selection.
        /// SelectionChanged is a bubbling routed event, so a combo box inside a tab would otherwise
        /// also run the tab-change logic in Handle_tcMain_SelectionChanged.
        /// </summary>
        private bool avoidSelectionChanged = false;
        /// <summary>
        /// While true, ForwardFrequencyCalculation returns at once without touching any output
        /// label.
        /// </summary>
        private bool gbBlockForwardFreqReCalculate = false;
        private decimal gdecVCO_Freq;
        /// <summary>
        /// Set at the end of tcMain_Loaded; until then ForwardFrequencyCalculation and the REF
        /// change handlers return without acting, so events raised while XAML builds the controls
        /// are ignored.
        /// </summary>
        private bool gb_tcMainLoaded = false;

        /// <summary>
        /// One flag per device tab, indexed by gtcMainSelectionIndex - 1. While a flag is false,
        /// SetRegisterValuesFromInitFile copies the init values into ShadowRegister, and the method
        /// sets the flag back to false after every load.
        /// </summary>
        bool[] SetRegisterValuesFromInitFile_JustOnce = new bool[2];

        /// <summary>
        /// Device index used as the first subscript of ShadowRegister and registerDebug and passed
        /// to every register read and write; it is set to 0 in the constructor.
        /// </summary>
        private int deviceNum = 0;
        private bool bEVM;
        private bool bAutoWrite;
        private string guiConfigFile;
        private bool _bAutoRead = false;
        /// <summary>
        /// Turning auto read off after the window has loaded sets port 0 bit 7 and stops the
        /// half-second timer, the same end state that timerGUI_Read_Half_Sec_Tick reaches. The
        /// IsLoaded check keeps the constructor's assignment from touching the port, and from
        /// touching the timer, which is still null until tcMain_Loaded creates it. Setting the
        /// property to true only stores the flag; timer1Sec_Tick then does the periodic reading.
        /// </summary>
        public bool bAutoRead
        {
            get { return _bAutoRead; }
            set
            {
                _bAutoRead = value;
                if (this.IsLoaded)
                {
                    if (!value)
                    {
                        WritePortBit(7, 0, 1);
                        //enable MODE control of XLMCU selector
                        timerGUI_Read_Half_Sec.IsEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Makes tcMain_Loaded call EstbConnection only the first time, because Loaded can be
        /// raised again when the control re-enters the visual tree.
        /// </summary>
        bool bInitialConnectionMade = false;
        /// <summary>
        /// Canvas of the active device tab, whose direct children RefreshAllGUI_Components walks.
        /// It starts as an empty canvas, so a refresh before any tab is selected finds nothing to
        /// update.
        /// </summary>
        private Canvas cSelected = new Canvas();
        private int roundOffDigits = 8;

        /// <summary>
        /// InitializeComponent must run first because the following lines read the XAML text boxes
        /// and the designed Width and Height.
        /// </summary>
        public GUI_Shell()
        {
            this.InitializeComponent();
            // Records the designed window size; MeasureOverride divides the available size by it
            // to get the scale of the active device canvas.
            _oriSize = new Size(Width, Height);
            deviceNum = 0;

            // Register addressing starts from whatever hex values the XAML puts in these text
            // boxes.
            guntI2C_Address = Utils.BaseToDecimal(this.textI2C.Text, 16);
            guntI2C_Type = Utils.BaseToDecimal(this.textI2C_Type.Text, 16);

            guntSPI_Device = Utils.BaseToDecimal(this.textSPI_Device.Text, 16);
            bEVM = true;
            // The window is not loaded yet, so this only stores the field; Window_Loaded later
            // turns auto read and auto write on.
            bAutoRead = false;
            bAutoWrite = false;
            // Default file name offered by the save dialog; selecting a device tab or running
            // initialization replaces it with a device-specific wildcard pattern.
            guiConfigFile = "CDCUN1208LP.ini";
        }

        private System.Windows.Threading.DispatcherTimer timerGUI_Read_Half_Sec;
        System.Windows.Threading.DispatcherTimer timer5Sec;
        public System.Windows.Threading.DispatcherTimer timer1Sec;
        System.Windows.Threading.DispatcherTimer timerLiveUpdate;
        private Size _oriSize;

        /// <summary>
        /// Only records that a size change has occurred; nothing else in this class reads the flag.
        /// </summary>
        private void Ctrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeDetermined = true;
        }

        /// <summary>
        /// Scales the active device canvas with the window: each axis factor is available size
        /// divided by designed size. For example, a designed size of 1000 x 800 and a constraint of
        /// 1500 x 800 give a ScaleTransform of 1.5 x 1.0. The diagnostics tab, index 3, is not
        /// scaled.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            System.Windows.Media.ScaleTransform scale = new System.Windows.Media.ScaleTransform
                                                            (constraint.Width / _oriSize.Width,
                                                             constraint.Height / _oriSize.Height);
            // Indexes 1 and 2 are DeviceTypes.CDCUN1204LP and DeviceTypes.CDCUN1208LP; each lookup
            // finds its canvas by its XAML name.
            if (this.tcMain.SelectedIndex == 1)
            {
                Canvas R = (Canvas)this.tcMain.FindName("cCDCUN1204LP");
                R.LayoutTransform = scale;
            }
            if (this.tcMain.SelectedIndex == 2)
            {
                Canvas R = (Canvas)this.tcMain.FindName("cCDCUN1208LP");
                R.LayoutTransform = scale;
            }
            return base.MeasureOverride(constraint);
        }

        private string gstrCDCUN1204LP_Mhz_Text;
        private string gstrCDCUN1208LP_Mhz_Text;

        private string gstrCDCUN1204LP_Sec_Mhz_Text;
        private string gstrCDCUN1208LP_Sec_Mhz_Text;

        /// <summary>
        /// Puts the placeholder "----" into the txtRegValue box of every RegistryInput that is a
        /// direct child of the grid. Nested controls are not visited, and no register is read or
        /// written.
        /// </summary>
        private void ResetValues(Grid gridName)
        {
            foreach (Object obj in gridName.Children)
            {
                if (obj is RegistryInput)
                {
                    RegistryInput rTemp = (RegistryInput)obj;
                    TextBox txtTemp = (TextBox)rTemp.FindName("txtRegValue");
                    txtTemp.Text = "----";
                }
            }
        }

        /// <summary>
        /// Recomputes the frequency shown on every output of both devices from the source-mux state
        /// and the typed or selected input frequencies. Both device blocks run on every call
        /// whatever tab is active. The result is the selected input frequency itself; no output
        /// divider is applied here.
        /// </summary>
        public void ForwardFrequencyCalculation()
        {
            // Both guards return before any control is touched, so an early call, for example
            // during XAML loading, does nothing.
            if (gbBlockForwardFreqReCalculate) return;
            if (!gb_tcMainLoaded) return;

            string gMhzLabel = " MHz";
            decimal sourceMux1 = 0;
            decimal sourceMux2 = 0;
            decimal coreFrequency = 0;

            // Used under the S3 mux state to mark the secondary input box when the secondary input
            // is the one actually chosen.
            SolidColorBrush greenBrush = new System.Windows.Media.SolidColorBrush();
            greenBrush.Color = System.Windows.Media.Color.FromArgb(255, 127, 255, 127);

            {
                // Each output label's Max follows its buffer's MaxFreq, and a MaxFreq of 0 also
                // forces that label to "0 MHz" below.
                extCDCUN1204LP_OutMhz1.Max = CDCUN1204LP_OutputBufer1.MaxFreq;
                extCDCUN1204LP_OutMhz2.Max = CDCUN1204LP_OutputBufer2.MaxFreq;
                extCDCUN1204LP_OutMhz3.Max = CDCUN1204LP_OutputBufer3.MaxFreq;
                extCDCUN1204LP_OutMhz4.Max = CDCUN1204LP_OutputBufer4.MaxFreq;

                // StringToDecimal returns 0 for null or unparsable text, so an input that was
                // never entered counts as 0 MHz.
                sourceMux1 = StringToDecimal(gstrCDCUN1204LP_Mhz_Text);
                // The secondary input is divided by the secondary divider; for example, "100" with
                // a divider Value of 4 gives 25. A divider Value of 0 makes the decimal division
                // throw DivideByZeroException, which GUIShell_RegisterValueChange catches but the
                // combo box handlers do not.
                sourceMux2 = StringToDecimal(gstrCDCUN1204LP_Sec_Mhz_Text) / CDCUN1204LP_SecondaryDivider.Value;


                // S1 or S4 picks the primary input and S2 the secondary. S3 picks the primary
                // unless the primary is 0 and the secondary is not. If no state is set,
                // coreFrequency stays 0 and the input box backgrounds are left as they were.
                if (CDCUN1204LP_SourceMux.S1State || CDCUN1204LP_SourceMux.S4State)
                {
                    coreFrequency = sourceMux1;
                    cbCDCUN1204LP_Mhz.Background = System.Windows.Media.Brushes.White;
                    cbCDCUN1204LP_Sec_Mhz.Background = System.Windows.Media.Brushes.White;
                }
                else if (CDCUN1204LP_SourceMux.S2State)
                {
                    coreFrequency = sourceMux2;
                    cbCDCUN1204LP_Mhz.Background = System.Windows.Media.Brushes.White;
                    cbCDCUN1204LP_Sec_Mhz.Background = System.Windows.Media.Brushes.White;
                }
                else if (CDCUN1204LP_SourceMux.S3State)
                {
                    // Example: primary "0", secondary "50" with divider 2 gives sourceMux2 = 25,
                    // so the core frequency is 25 and the secondary box turns green. With primary
                    // "100" the primary wins even if the secondary is non-zero.
                    if ((sourceMux1 == 0) && (sourceMux2 != 0))
                    {
                        coreFrequency = sourceMux2;
                        cbCDCUN1204LP_Mhz.Background = System.Windows.Media.Brushes.White;
                        cbCDCUN1204LP_Sec_Mhz.Background = greenBrush;
                    }
                    else
                    {
                        coreFrequency = sourceMux1;
                        cbCDCUN1204LP_Mhz.Background = System.Windows.Media.Brushes.White;
                        cbCDCUN1204LP_Sec_Mhz.Background = System.Windows.Media.Brushes.White;
                    }
                }



                // Every output with a non-zero MaxFreq shows the same core frequency, for example
                // "25 MHz"; decimal.ToString uses the current culture's decimal separator.
                if (CDCUN1204LP_OutputBufer1.MaxFreq != 0)
                    extCDCUN1204LP_OutMhz1.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1204LP_OutMhz1.Text = ("0" + gMhzLabel);

                if (CDCUN1204LP_OutputBufer2.MaxFreq != 0)
                    extCDCUN1204LP_OutMhz2.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1204LP_OutMhz2.Text = ("0" + gMhzLabel);

                if (CDCUN1204LP_OutputBufer3.MaxFreq != 0)
                    extCDCUN1204LP_OutMhz3.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1204LP_OutMhz3.Text = ("0" + gMhzLabel);

                if (CDCUN1204LP_OutputBufer4.MaxFreq != 0)
                    extCDCUN1204LP_OutMhz4.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1204LP_OutMhz4.Text = ("0" + gMhzLabel);
            }

            {
                // Same steps as the block above, for the eight outputs and the inputPri/inputSec
                // boxes of CDCUN1208LP.
                extCDCUN1208LP_OutMhz1.Max = CDCUN1208LP_OutputBufer1.MaxFreq;
                extCDCUN1208LP_OutMhz2.Max = CDCUN1208LP_OutputBufer2.MaxFreq;
                extCDCUN1208LP_OutMhz3.Max = CDCUN1208LP_OutputBufer3.MaxFreq;
                extCDCUN1208LP_OutMhz4.Max = CDCUN1208LP_OutputBufer4.MaxFreq;
                extCDCUN1208LP_OutMhz5.Max = CDCUN1208LP_OutputBufer5.MaxFreq;
                extCDCUN1208LP_OutMhz6.Max = CDCUN1208LP_OutputBufer6.MaxFreq;
                extCDCUN1208LP_OutMhz7.Max = CDCUN1208LP_OutputBufer7.MaxFreq;
                extCDCUN1208LP_OutMhz8.Max = CDCUN1208LP_OutputBufer8.MaxFreq;

                sourceMux1 = StringToDecimal(gstrCDCUN1208LP_Mhz_Text);
                sourceMux2 = StringToDecimal(gstrCDCUN1208LP_Sec_Mhz_Text) / CDCUN1208LP_SecondaryDivider.Value;

                // Same mux rules as the first block: S1 or S4 takes the primary, S2 the secondary,
                // and S3 falls back to the secondary only when the primary is 0.
                if (CDCUN1208LP_SourceMux.S1State || CDCUN1208LP_SourceMux.S4State)
                {
                    coreFrequency = sourceMux1;
                    cbCDCUN1208LP_inputPri.Background = System.Windows.Media.Brushes.White;
                    cbCDCUN1208LP_inputSec.Background = System.Windows.Media.Brushes.White;
                }
                else if (CDCUN1208LP_SourceMux.S2State)
                {
                    coreFrequency = sourceMux2;
                    cbCDCUN1208LP_inputPri.Background = System.Windows.Media.Brushes.White;
                    cbCDCUN1208LP_inputSec.Background = System.Windows.Media.Brushes.White;
                }
                else if (CDCUN1208LP_SourceMux.S3State)
                {
                    if ((sourceMux1 == 0) && (sourceMux2 != 0))
                    {
                        coreFrequency = sourceMux2;
                        cbCDCUN1208LP_inputPri.Background = System.Windows.Media.Brushes.White;
                        cbCDCUN1208LP_inputSec.Background = greenBrush;
                    }
                    else
                    {
                        coreFrequency = sourceMux1;
                        cbCDCUN1208LP_inputPri.Background = System.Windows.Media.Brushes.White;
                        cbCDCUN1208LP_inputSec.Background = System.Windows.Media.Brushes.White;
                    }
                }


                // As above, an output whose buffer reports MaxFreq 0 shows "0 MHz" instead of the
                // core frequency.
                if (CDCUN1208LP_OutputBufer1.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz1.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz1.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer2.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz2.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz2.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer3.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz3.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz3.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer4.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz4.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz4.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer5.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz5.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz5.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer6.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz6.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz6.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer7.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz7.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz7.Text = ("0" + gMhzLabel);

                if (CDCUN1208LP_OutputBufer8.MaxFreq != 0)
                    extCDCUN1208LP_OutMhz8.Text = coreFrequency.ToString() + gMhzLabel;
                else
                    extCDCUN1208LP_OutMhz8.Text = ("0" + gMhzLabel);
            }

        }






        /// <summary>
        /// Casts to ComponentControlBase, so any other object throws InvalidCastException, then
        /// parses the control's binary RegisterValue string as an integer.
        /// </summary>
        private int RegisterValueToInt(Object obj1)
        {
            ComponentControlBase obj = (ComponentControlBase)obj1;
            return (int)Utils.BinToDecimal(obj.RegisterValue);
        }

        /// <summary>
        /// Pushes the shadow registers of device deviceNum into the controls of the given canvas.
        /// Each register is first turned into a 16-character binary string. Then, for each known
        /// control type, GetRegisterValue picks the control's bits out of the string and passes
        /// them to SetStateByRegisterValue. Only direct children of the canvas are visited.
        /// </summary>
        private void RefreshAllGUI_Components(Canvas cSelected)
        {
            string strTemp1 = "";
            string regValue = "";

            List<string> strRegValues = new List<string>();


            for (int cnt = 0; cnt < MemoryComunicationClass.numberOfRegisters; cnt++)
            {
                // Padding to exactly 16 characters is required because GetRegisterValue finds bit
                // n at string position 15 - n.
                strRegValues.Add(IntToN_BitBinString(MemoryComunicationClass.ShadowRegister[deviceNum, cnt], 16));
            }

            foreach (Object obj in cSelected.Children)
            {
                if (obj is ComponentControlBase)
                {
                    // Dispatch is on the text from ToString, which for a class that does not
                    // override it is the namespace-qualified type name. Renaming the namespace,
                    // subclassing, or overriding ToString sends a control to the default branch,
                    // and it is silently not refreshed.
                    switch (obj.ToString())
                    {
                        case "RenmeRel.InputBuffer":
                            InputBuffer inputBufferTemp = obj as InputBuffer;
                            regValue = GetRegisterValue(strRegValues[inputBufferTemp.RegisterNum], inputBufferTemp.BitsList);
                            inputBufferTemp.SetStateByRegisterValue(regValue);
                            break;
                        // UniversalOB carries two fields, each with its own register number and
                        // bit list, and receives both values in one call.
                        case "RenmeRel.UniversalOB":
                            UniversalOB universalOBTemp = obj as UniversalOB;
                            regValue = GetRegisterValue(strRegValues[universalOBTemp.RegisterNum], universalOBTemp.BitsList);
                            strTemp1 = GetRegisterValue(strRegValues[universalOBTemp.RegisterNum1], universalOBTemp.BitsList1);
                            universalOBTemp.SetStateByRegisterValue(regValue, strTemp1);
                            break;
                        case "RenmeRel.MUX_2i":
                            MUX_2i mux_2iTemp = obj as MUX_2i;
                            regValue = GetRegisterValue(strRegValues[mux_2iTemp.RegisterNum], mux_2iTemp.BitsList);
                            mux_2iTemp.SetStateByRegisterValue(regValue);
                            break;
                        case "RenmeRel.ReferenceDivider":
                            ReferenceDivider referenceDividerTemp = obj as ReferenceDivider;
                            regValue = GetRegisterValue(strRegValues[referenceDividerTemp.RegisterNum], referenceDividerTemp.BitsList);
                            referenceDividerTemp.SetStateByRegisterValue(regValue);
                            break;

                        // StatusIndicator is given its two field values through properties and
                        // then refreshed with no arguments; both reads use BitsList.
                        case "RenmeRel.StatusIndicator":
                            StatusIndicator statusIndicatorTemp = obj as StatusIndicator;
                            statusIndicatorTemp.RegisterValue = GetRegisterValue(strRegValues[statusIndicatorTemp.RegisterNum], statusIndicatorTemp.BitsList);
                            statusIndicatorTemp.RegisterValue1 = GetRegisterValue(strRegValues[statusIndicatorTemp.RegisterNum1], statusIndicatorTemp.BitsList);
                            statusIndicatorTemp.SetStateByRegisterValue();
                            break;
                        case "RenmeRel.XTal":
                            XTal XTalTemp = obj as XTal;
                            regValue = GetRegisterValue(strRegValues[XTalTemp.RegisterNum], XTalTemp.BitsList);
                            XTalTemp.SetStateByRegisterValue(regValue);
                            break;
                        default:
                            break;
                    }
                }
            }

            strRegValues = null;
        }

        /// <summary>
        /// Loads an embedded XML resource of the form Registers/Register, each Register with a Num
        /// attribute and one or more Bits children. A register's bit text is the concatenation of
        /// its Bits elements with all spaces removed, parsed as binary. Registers are stored by
        /// document order (counter i), not by Num, and only the first 16 elements reach
        /// ShadowRegister. A Register without a Num attribute throws NullReferenceException. The
        /// controls are not refreshed here; callers run RefreshAllGUI_Components afterwards.
        /// </summary>
        private void SetRegisterValuesFromInitFile(Uri resourcePath)
        {
            List<string> strRegValues = new List<string>();
            System.IO.Stream resourceStream = Application.GetResourceStream(resourcePath).Stream;
            // Create an xml doc object
            System.Xml.XmlDocument initXml = new System.Xml.XmlDocument();
            System.Xml.XmlNodeList registerList;
            int i = 0;
            System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(resourceStream);
            // With no resolver, the reader does not fetch external DTDs or entities referenced by
            // the document.
            xmlReader.XmlResolver = null;
            initXml.Load(xmlReader);
            xmlReader.Close();
            registerList = initXml.SelectNodes("Registers/Register");


            foreach (System.Xml.XmlNode registerNode in registerList)
            {
                var regNum = registerNode.Attributes["Num"].Value;
                var regVal = "";
                System.Xml.XmlNodeList bitsList = registerNode.SelectNodes("Bits");
                foreach (System.Xml.XmlNode bitsNode in bitsList)
                {
                    // Example: Bits elements "0000 0000" and "1000 0001" build "0000 0000 1000
                    // 0001 ", which the next line strips to "0000000010000001", stored as 129.
                    regVal = regVal + bitsNode.InnerText + " ";
                }
                regVal = regVal.Replace(" ", "");
                // gtcMainSelectionIndex - 1 is 0 for CDCUN1204LP and 1 for CDCUN1208LP; a value of
                // 3 would be outside the two-element flag array.
                if (!SetRegisterValuesFromInitFile_JustOnce[gtcMainSelectionIndex-1])
                    if (i < 16) MemoryComunicationClass.ShadowRegister[deviceNum, i] = (int)Utils.BinToDecimal(regVal);

                i++;

                strRegValues.Add(regVal);
            }
            SetRegisterValuesFromInitFile_JustOnce[gtcMainSelectionIndex - 1] = false;

            strRegValues = null;

            resourceStream = null;
            initXml = null;
        }

        /// <summary>
        /// Left-pads the binary form of value with zeros to noofbits characters; for example, 5
        /// with 16 gives "0000000000000101". A string already longer than noofbits is returned
        /// unchanged.
        /// </summary>
        private string IntToN_BitBinString(int value, int noofbits)
        {
            string strTemp = "";
            int strStrLen = 0;
            strTemp = Utils.DecimalToBin(value);
            strStrLen = strTemp.Length;
            for (int cnt = 0; cnt < noofbits - strStrLen; cnt++)
            {
                strTemp = "0" + strTemp;
            }
            return strTemp;
        }

        /// <summary>
        /// Picks bits out of a 16-character MSB-first binary string. Bit numbers in bitsList count
        /// from the least significant end, and the output keeps the list's order. Example: regValue
        /// "0000000000001100" with "3,2" reads positions 12 and 13 and returns "11". An empty or
        /// null bitsList returns "", and a bit number above 15 gives a negative index and throws.
        /// </summary>
        private string GetRegisterValue(string regValue, string bitsList)
        {
            string outString = "";
            if (!string.IsNullOrEmpty(bitsList))
            {
                char[] chArray = regValue.ToCharArray();
                string[] strArray = bitsList.Split(new char[] { ',' });
                foreach (string temp in strArray)
                {
                    outString += chArray[15 - Convert.ToInt32(temp)];
                }
            }
            return outString;
        }

        /// <summary>
        /// Merges a control's edited field or fields into the shadow register and, with auto write
        /// on, sends the whole register to the device. RegisterValue is matched character by
        /// character with BitsList, so its first character goes to the first listed bit. A set mask
        /// and a clear mask are built so the register's other bits are kept. A second field
        /// (RegisterValue1/BitsList1/RegisterNum1) is handled the same way after the first.
        /// </summary>
        private void WriteToRegister(ComponentControlBase ccb)
        {
            char[] chArray = null;
            string[] strBitArray = null;

            try
            {
                // A null RegisterValue or BitsList throws here, and the method returns before
                // changing anything.
                chArray = ccb.RegisterValue.Trim().ToCharArray();
                strBitArray = ccb.BitsList.Replace(" ", "").Split(new char[] { ',' });
            }
            catch (Exception)
            {
                return;
            }

            int regVal = 0;
            // The clear mask starts as all 16 bits; each bit written as 0 is removed from it.
            // Because the mask has only 16 bits, the AND below also clears anything above bit 15
            // in the shadow value.
            int regVal_OPposit = 65535;

            // Example: RegisterValue "10" and BitsList "5,4". i = 1 pairs '0' with bit 4, which
            // clears bit 4 from the mask; i = 0 pairs '1' with bit 5, so regVal = 32. The shadow
            // becomes (old | 0x20) & ~0x10.
            for (int i = strBitArray.Length - 1; i >= 0; i--)
            {
                int intTemp = 0;
                // A list longer than the value string, a non-digit character, or an unparsable bit
                // number all fall back to 0. A missing character therefore clears its bit, and an
                // unparsable bit number targets bit 0.
                if (chArray.Length > i)
                {
                    int.TryParse(chArray[i].ToString(), out intTemp);
                }
                int intTemp1 = 0;
                int.TryParse(strBitArray[i], out intTemp1);
                regVal = regVal | (intTemp << intTemp1);

                // Inverts the bit so that bits written as 0 produce a 1 in the term removed from
                // the clear mask.
                if (intTemp == 0) intTemp = 1;
                else intTemp = 0;

                regVal_OPposit = regVal_OPposit & ~(intTemp << intTemp1);
            }

            // OR first sets the 1 bits and AND then clears the 0 bits, so bits outside the field
            // keep their shadow values.
            MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum] = MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum] | regVal;
            MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum] = MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum] & regVal_OPposit;

            // Without auto write only the shadow changes; the Write All buttons send it later.
            if (bAutoWrite)
            {
                MemoryComunicationClass.WriteRegisterDWord(ccb.RegisterNum, deviceNum, MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum]);
            }

            chArray = null;
            strBitArray = null;

            try
            {
                chArray = ccb.RegisterValue1.Trim().ToCharArray();
                strBitArray = ccb.BitsList1.Replace(" ", "").Split(new char[] { ',' });
            }
            catch (Exception)
            {
                return;
            }

            // Split always returns at least one element, so in practice this returns when
            // RegisterValue1 is empty after trimming, which leaves the second register untouched.
            if ((chArray.Length < 1) || (strBitArray.Length < 1))
            {
                return;
            }

            regVal = 0;
            regVal_OPposit = 65535;

            for (int i = strBitArray.Length - 1; i >= 0; i--)
            {
                int intTemp = 0;
                if (chArray.Length > i)
                {
                    int.TryParse(chArray[i].ToString(), out intTemp);
                }
                int intTemp1 = 0;
                int.TryParse(strBitArray[i], out intTemp1);
                regVal = regVal | (intTemp << intTemp1);

                if (intTemp == 0) intTemp = 1;
                else intTemp = 0;

                regVal_OPposit = regVal_OPposit & ~(intTemp << intTemp1);
            }

            // Same set-then-clear merge as the first field, applied to register RegisterNum1.
            MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum1] = MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum1] | regVal;
            MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum1] = MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum1] & regVal_OPposit;

            if (bAutoWrite)
            {
                MemoryComunicationClass.WriteRegisterDWord(ccb.RegisterNum1, deviceNum, MemoryComunicationClass.ShadowRegister[deviceNum, ccb.RegisterNum1]);
            }
        }

        /// <summary>
        /// Sends every shadow register of deviceNum to the device in index order, sleeping DELAY
        /// milliseconds after each write. It runs on the UI thread, so the window does not respond
        /// until the loop ends; callers show the wait cursor meanwhile.
        /// </summary>
        private void WriteAll()
        {
            for (int i = 0; i < MemoryComunicationClass.numberOfRegisters; i++)
            {
                MemoryComunicationClass.WriteRegisterDWord(i, deviceNum, MemoryComunicationClass.ShadowRegister[deviceNum, i]);
                System.Threading.Thread.Sleep(MemoryComunicationClass.DELAY);
            }
        }

        /// <summary>
        /// Numbers the RegisterDebug controls in the diagnostics grid 0, 1, 2, … in child order, so
        /// XAML order fixes which row shows which register. Each row is enabled from
        /// registerVisibility[1, i] and stored in registerDebug. Other child types are skipped
        /// without using a number, and the loop stops after numberOfRegisters rows.
        /// </summary>
        private void InitializeRegisterDebug()
        {
            int i = 0;
            foreach (Object obj in gDIAG_CDCUN120XLP.Children)
            {
                if (obj is RegisterDebug)
                {
                    RegisterDebug rd = obj as RegisterDebug;
                    rd.IsEnabled = MemoryComunicationClass.registerVisibility[1, i];
                    rd.RegisterNum = i;
                    rd.DisplayText = "Register " + i;

                    registerDebug[deviceNum, i] = rd;
                    i = i + 1;
                    if (i >= MemoryComunicationClass.numberOfRegisters)
                        break;
                }
            }
        }

        /// <summary>
        /// Reads every register from the device into the diagnostics rows; ShadowRegister is not
        /// updated.
        /// </summary>
        public void refreshAllDiagRegisters()
        {
            for (int cnt = 0; cnt < MemoryComunicationClass.numberOfRegisters; cnt++)
                refreshDiagRegister(cnt);
        }

        /// <summary>
        /// Reads one register and shows it as upper-case hex padded to four digits; for example,
        /// 0x3A becomes "003A". Longer hex strings are shown unpadded and untruncated.
        /// </summary>
        public void refreshDiagRegister(int regNo)
        {
            int registerRead = 0;
            String regValueStr = MemoryComunicationClass.ReadRegisterDWord(regNo, deviceNum, ref registerRead).ToString("X");
            if (regValueStr == null) regValueStr = "";
            int length = regValueStr.Length;
            for (int i = 0; i < 4-length; i++) regValueStr = "0" + regValueStr;
            registerDebug[deviceNum, regNo].txtRegValue.Text = regValueStr;
        }


        /// <summary>
        /// Reset on this form only re-reads all registers into the diagnostics rows.
        /// </summary>
        private void btnRESET_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnRegReadAll_Click(sender, e);
        }

        /// <summary>
        /// Handler for control value changes: it recomputes the frequency display, then writes the
        /// sender's field into the shadow. Errors from the frequency step, such as a zero secondary
        /// divider, are swallowed so that the register write still happens.
        /// </summary>
        private void GUIShell_RegisterValueChange(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.ForwardFrequencyCalculation();
            }
            catch (Exception)
            {
            }

            if (sender is ComponentControlBase)
            {
                ComponentControlBase ccb = (ComponentControlBase)sender;
                WriteToRegister(ccb);
            }
        }

        /// <summary>
        /// Startup order matters here. The selection handler is attached first, the device
        /// connection is tried once, the timers are created, the diagnostics rows are numbered, and
        /// then the CDCUN1208LP tab is selected. gb_tcMainLoaded is set only after that selection,
        /// so frequency and REF handlers fired by it return early. The explicit
        /// Handle_tcMain_SelectionChanged call covers the case where the index was already 2 and no
        /// SelectionChanged event was raised.
        /// </summary>
        private void tcMain_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            tcMain.SelectionChanged += new SelectionChangedEventHandler(tcMain_SelectionChanged);

            if (!bInitialConnectionMade)
            {
                bInitialConnectionMade = true;
                EstbConnection();
            }

            // Start() sets IsEnabled to true, so this timer fires once 500 ms after load despite
            // the line above; its tick then disables it. Other handlers re-enable it to restore
            // port 0 bit 7 half a second after clearing it.
            timerGUI_Read_Half_Sec = new System.Windows.Threading.DispatcherTimer();
            timerGUI_Read_Half_Sec.Interval = new TimeSpan(0, 0, 0, 0, 500);
            timerGUI_Read_Half_Sec.Tick += new EventHandler(timerGUI_Read_Half_Sec_Tick);
            timerGUI_Read_Half_Sec.IsEnabled = false;
            timerGUI_Read_Half_Sec.Start();

            timer1Sec = new System.Windows.Threading.DispatcherTimer();
            timer1Sec.Interval = new TimeSpan(0, 0, 1);
            timer1Sec.Tick += new EventHandler(timer1Sec_Tick);
            timer1Sec.Start();

            // Start() also enables this 100 ms timer; its tick reconnects only while chkLiveUpdate
            // is checked.
            timerLiveUpdate = new System.Windows.Threading.DispatcherTimer();
            timerLiveUpdate.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timerLiveUpdate.Tick += new EventHandler(timerLiveUpdate_Tick);
            timerLiveUpdate.IsEnabled = false;
            timerLiveUpdate.Start();

            InitializeRegisterDebug();

            tcMain.SelectedIndex = (int)DeviceTypes.CDCUN1208LP;
            gb_tcMainLoaded = true;
            Handle_tcMain_SelectionChanged();
        }

        /// <summary>
        /// While live update is checked, this attempts a connection every 100 ms, including the USB
        /// reopen and I2C address set in EstbConnection.
        /// </summary>
        void timerLiveUpdate_Tick(object sender, EventArgs e)
        {
            if (chkLiveUpdate.IsChecked.Value)
            {
                EstbConnection();
            }
        }

        /// <summary>
        /// Loads register values from a chosen .ini file into device deviceNum, then refreshes the
        /// active canvas. The refresh runs even after an error, so the controls show whatever the
        /// shadow holds. A FormatException gets its own message; any other exception gets a generic
        /// one.
        /// </summary>
        private void btnOpenFile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            var ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "INI files(*.ini)|*.ini";
            ofd.FileName = ("*.ini");
            if ((ofd.ShowDialog() == true))
            {
                try
                {
                    FilesHandlingClass.OpenFile(ofd.FileName, deviceNum);
                }
                catch (System.FormatException)
                {
                    System.Windows.MessageBox.Show("The file you are trying to open is not in the correct format. Please try with correct file.");
                }
                catch (System.Exception)
                {
                    System.Windows.MessageBox.Show("There was an error opening the file.");
                }
                RefreshAllGUI_Components(cSelected);
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Saves device deviceNum's register values to the chosen .ini file; the suggested name is
        /// guiConfigFile, which may be a wildcard pattern after a tab change.
        /// </summary>
        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "INI files(*.ini)|*.ini";
            sfd.FileName = this.guiConfigFile;
            if ((sfd.ShowDialog() == true))
            {
                try
                {
                    FilesHandlingClass.SaveFile(sfd.FileName, deviceNum);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("There was an error saving the file. Please try again.");
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Copies the auto read/write flags from whichever TargetDevice raised the event into this
        /// window and into both devices' TargetDevice controls, so the two tabs stay in step.
        /// Assigning bAutoRead runs the property's port and timer logic when it turns off. If
        /// either flag is on, a full read is done, and exceptions from it are discarded.
        /// </summary>
        private void targetDeviceStateChange(object sender, RoutedEventArgs e)
        {
            TargetDevice c = (TargetDevice)sender;
            bEVM = c.IsEVM;
            bAutoRead = c.IsAutoRead;
            bAutoWrite = c.IsAutoWrite;
            CDCUN1204LP_TargetDevice.IsAutoRead = this.bAutoRead;
            CDCUN1204LP_TargetDevice.IsAutoWrite = this.bAutoWrite;
            CDCUN1208LP_TargetDevice.IsAutoRead = this.bAutoRead;
            CDCUN1208LP_TargetDevice.IsAutoWrite = this.bAutoWrite;
            try
            {
                if (bAutoRead)
                {
                    this.btnReadAll_Click(sender, e);
                }
                if (bAutoWrite)
                {
                    this.btnReadAll_Click(sender, e);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The live update timer follows the checkbox only on user clicks; setting IsChecked in
        /// code does not raise Click.
        /// </summary>
        private void chkLiveUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var chk = sender as System.Windows.Controls.CheckBox;
            if (chk.IsChecked.Value)
                timerLiveUpdate.IsEnabled = true;
            else
                timerLiveUpdate.IsEnabled = false;
        }

        /// <summary>
        /// Clears port 0 bit 7 and enables the half-second timer, whose tick sets the bit again, so
        /// the bit is low for about 500 ms around the diagnostic read.
        /// </summary>
        private void btnRegReadAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.timerGUI_Read_Half_Sec.IsEnabled = true;
            WritePortBit(7, 0, 0); //Disable MODE control of XLMCU selector
            this.refreshAllDiagRegisters();
        }

        /// <summary>
        /// Writes each diagnostics row's text to its register as hex. A row that fails to parse
        /// shows a message and is skipped, the loop continues, and the DELAY pause follows every
        /// row. ShadowRegister is not updated.
        /// </summary>
        private void btnRegWriteAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            for (int cnt = 0; cnt < MemoryComunicationClass.numberOfRegisters; cnt++)
            {
                try
                {
                    MemoryComunicationClass.WriteRegisterDWord(cnt, deviceNum, Convert.ToInt32(registerDebug[deviceNum, cnt].txtRegValue.Text, 16));
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("Register " + cnt + " was not written: its value is not a valid hex number.");
                }
                System.Threading.Thread.Sleep(MemoryComunicationClass.DELAY);
            }
        }

        /// <summary>
        /// Only fills the diagnostics boxes; nothing reaches the device until Write All is pressed.
        /// </summary>
        private void btnRegZeroAllRegs_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            for (int cnt = 0; cnt < MemoryComunicationClass.numberOfRegisters; cnt++)
            {
                registerDebug[deviceNum, cnt].txtRegValue.Text = "0000";
            }
        }

        private void btnRegSetAllRegs_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            for (int cnt = 0; cnt < MemoryComunicationClass.numberOfRegisters; cnt++)
            {
                registerDebug[deviceNum, cnt].txtRegValue.Text = "FFFF";
            }
        }

        private void rbSelectCommunication_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void btnSYNC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void btnConfReset_R22_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reloads power-on defaults for the device tab shown last: it connects, fills the shadow
        /// from that device's init XML, refreshes its canvas, and recomputes frequencies. From the
        /// diagnostics tab this still targets the last device tab, because gtcMainSelectionIndex
        /// keeps 1 or 2. The init XML is loaded only after EstbConnection, so a reconnect cannot
        /// interfere with it, and the refresh must follow the load so the controls show the new
        /// shadow.
        /// </summary>
        private void btnInitialization_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Uri resourceLocater = new System.Uri("InitFiles/Init_CDCUN1208LP.xml", System.UriKind.Relative);

            switch (gtcMainSelectionIndex)
            {
                case (int)DeviceTypes.CDCUN1204LP:
                    cSelected = (Canvas)this.tcMain.FindName("cCDCUN1204LP");
                    resourceLocater = new System.Uri("InitFiles/Init_CDCUN1204LP.xml", System.UriKind.Relative);
                    EstbConnection();
                    this.SetRegisterValuesFromInitFile(resourceLocater);
                    RefreshAllGUI_Components(cSelected);
                    guiConfigFile = ("CDCUN1204LP*.ini");
                    ForwardFrequencyCalculation();
                    break;
                case (int)DeviceTypes.CDCUN1208LP:
                    cSelected = (Canvas)this.tcMain.FindName("cCDCUN1208LP");
                    resourceLocater = new System.Uri("InitFiles/Init_CDCUN1208LP.xml", System.UriKind.Relative);
                    EstbConnection();
                    this.SetRegisterValuesFromInitFile(resourceLocater);
                    RefreshAllGUI_Components(cSelected);
                    guiConfigFile = ("CDCUN1208LP*.ini");
                    ForwardFrequencyCalculation();
                    break;
            }
        }

        /// <summary>
        /// Marking the event handled stops this combo box's SelectionChanged from bubbling to
        /// tcMain_SelectionChanged. SelectedIndex is -1 when the selection is cleared, and then the
        /// stored text is kept.
        /// </summary>
        private void cbCDCUN1204LP_Mhz_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            e.Handled = true;
            if (cbCDCUN1204LP_Mhz.SelectedIndex != -1)
            {
                this.gstrCDCUN1204LP_Mhz_Text = ((ComboBoxItem)cbCDCUN1204LP_Mhz.SelectedValue).Content.ToString();
                ForwardFrequencyCalculation();
            }
        }

        /// <summary>
        /// KeyUp takes the typed text as it stands; the PreviewTextInput filters below limit what
        /// can be typed.
        /// </summary>
        private void cbCDCUN1204LP_Mhz_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.gstrCDCUN1204LP_Mhz_Text = this.cbCDCUN1204LP_Mhz.Text;
            ForwardFrequencyCalculation();
        }

        private void cbCDCUN1204LP_Sec_Mhz_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.gstrCDCUN1204LP_Sec_Mhz_Text = this.cbCDCUN1204LP_Sec_Mhz.Text;
            ForwardFrequencyCalculation();
        }

        /// <summary>
        /// Same as the primary handler; e.Handled is set after the update but still stops the
        /// bubbling to the tab control.
        /// </summary>
        private void cbCDCUN1204LP_Sec_Mhz_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cbCDCUN1204LP_Sec_Mhz.SelectedIndex != -1)
            {
                this.gstrCDCUN1204LP_Sec_Mhz_Text = ((ComboBoxItem)cbCDCUN1204LP_Sec_Mhz.SelectedValue).Content.ToString();
                ForwardFrequencyCalculation();
            }
            e.Handled = true;
        }

        private void cbCDCUN1208LP_inputPri_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.gstrCDCUN1208LP_Mhz_Text = this.cbCDCUN1208LP_inputPri.Text;
            ForwardFrequencyCalculation();
        }

        private void cbCDCUN1208LP_inputSec_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.gstrCDCUN1208LP_Sec_Mhz_Text = this.cbCDCUN1208LP_inputSec.Text;
            ForwardFrequencyCalculation();
        }

        /// <summary>
        /// Parses with the current culture's number format. Null gives 0 and any unparsable text
        /// also gives 0, so a half-typed or empty box never stops the frequency calculation.
        /// </summary>
        decimal StringToDecimal(string str)
        {
            decimal gFin;
            try
            {
                gFin = Convert.ToDecimal(str);
            }
            catch
            {
                gFin = 0;
            }
            return gFin;
        }

        /// <summary>
        /// The diagnostics form's Init button runs the same initialization as the device tabs.
        /// </summary>
        private void btnDiagFormInit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.btnInitialization_Click(sender, e);
        }

        private void rbFooterSPI_Checked(object sender, RoutedEventArgs e)
        {
            gbSPI = true;
        }

        private void rbFooterI2C_Checked(object sender, RoutedEventArgs e)
        {
            gbSPI = false;
        }

        /// <summary>
        /// Probes register 0 twice and reopens the USB device after each -1 result. It then reads
        /// register 1 to color the USB and EVM indicators, using the darker green on -1 and the
        /// brighter green otherwise. Finally it sets the I2C address and type and turns the address
        /// text red on a non-zero status.
        /// </summary>
        private void EstbConnection()
        {
            int regVal = 0;

            MemoryComunicationClass.ReadRegisterDWord(0, deviceNum, ref regVal);
            if (regVal == -1)
            {
                ZeusIris.Hera_OpenUsbDevice();
            }

            MemoryComunicationClass.ReadRegisterDWord(0, deviceNum, ref regVal);
            if (regVal == -1)
            {
                ZeusIris.Hera_OpenUsbDevice();
            }

            MemoryComunicationClass.ReadRegisterDWord(1, deviceNum, ref regVal);

            if (regVal == -1)
            {
                SolidColorBrush s = new System.Windows.Media.SolidColorBrush();
                s.Color = System.Windows.Media.Color.FromArgb(255, 63, 127, 63);
                eUSBIndicator.Fill = s;
                eEVMConnection.Fill = s;
            }
            else
            {
                SolidColorBrush s = new System.Windows.Media.SolidColorBrush();
                s.Color = System.Windows.Media.Color.FromArgb(255, 127, 255, 127);
                eUSBIndicator.Fill = s;
                eEVMConnection.Fill = s;
            }

            uint statusI2C = ZeusIris.Hera_SetI2CDeviceAddress((int)guntI2C_Address, (int)guntI2C_Type);
            if (statusI2C == 0)
                this.textI2C.Foreground = Brushes.Black;
            else
                this.textI2C.Foreground = Brushes.Red;
        }

        /// <summary>
        /// Once a second, with auto read on, this clears port 0 bit 7 (the half-second timer
        /// restores it), reloads every register into the shadow, and refreshes the active canvas;
        /// the frequency labels are not recomputed. Unless the skip-connection checkbox is checked,
        /// it then probes register 1. On -1 it dims the indicators and tries to reconnect.
        /// Otherwise it shows the input ports, clears port 0 bit 5, and lights the indicators.
        /// </summary>
        void timer1Sec_Tick(object sender, EventArgs e)
        {
            int status = 0;

            if (this.bAutoRead)
            {
                this.timerGUI_Read_Half_Sec.IsEnabled = true;
                WritePortBit(7, 0, 0); //Disable MODE control of XLMCU selector
                for (int cnt = 0; cnt < MemoryComunicationClass.numberOfRegisters; cnt++)
                {
                    MemoryComunicationClass.ShadowRegister[deviceNum, cnt] = MemoryComunicationClass.ReadRegisterDWord(cnt, deviceNum, ref status);
                }
                RefreshAllGUI_Components(cSelected);
            }

            if (checkBoxDontCheckConnection.IsChecked.Value) return;

            MemoryComunicationClass.ReadRegisterDWord(1, deviceNum, ref status);
            if (status == -1)
            {
                SolidColorBrush s = new System.Windows.Media.SolidColorBrush();
                s.Color = System.Windows.Media.Color.FromArgb(255, 63, 127, 63);
                eUSBIndicator.Fill = s;
                eEVMConnection.Fill = s;
                EstbConnection();
            }
            else
            {
                ReadAllPorts();
                WritePortBit(5, 0, 0); //Disable SEL control of XLMCU selector

                SolidColorBrush s = new System.Windows.Media.SolidColorBrush();
                s.Color = System.Windows.Media.Color.FromArgb(255, 127, 255, 127);
                eUSBIndicator.Fill = s;
                eEVMConnection.Fill = s;
            }

        }

        private void timer5Sec_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// One-shot: the first tick stops the timer, so the bit is set again only once per enable.
        /// </summary>
        private void timerGUI_Read_Half_Sec_Tick(object sender, EventArgs e)
        {
            this.timerGUI_Read_Half_Sec.IsEnabled = false;
            WritePortBit(7, 0, 1); //Enable MODE control of XLMCU selector
        }

        /// <summary>
        /// Applies a tab change: it highlights the chosen device's indicator, sets the diagnostics
        /// tab header, makes that tab's canvas the active one, and refreshes it from the shadow. On
        /// the diagnostics tab it reopens USB if register 1 reads -1 and re-reads all rows. It does
        /// nothing before tcMain is loaded or while avoidSelectionChanged is set.
        /// </summary>
        private void Handle_tcMain_SelectionChanged()
        {
            if (!tcMain.IsLoaded) return;
            if (avoidSelectionChanged) return;
            SolidColorBrush s1 = new System.Windows.Media.SolidColorBrush();
            s1.Color = System.Windows.Media.Color.FromArgb(255, 127, 255, 127);
            SolidColorBrush s2 = new System.Windows.Media.SolidColorBrush();
            s2.Color = System.Windows.Media.Color.FromArgb(255, 63, 127, 63);

            this.Cursor = System.Windows.Input.Cursors.Wait;

            switch (tcMain.SelectedIndex)
            {
                case (int)DeviceTypes.CDCUN1204LP:
                    gtcMainSelectionIndex = (int)DeviceTypes.CDCUN1204LP;
                    guiConfigFile = ("CDCUN1204LP*.ini");
                    eCDCUN1204LP.Fill = s1;
                    eCDCUN1208LP.Fill = s2;
                    DIAG_CDCUN120XLP.Header = "CDCUN1204LP Registers";
                    cSelected = (Canvas)this.tcMain.FindName("cCDCUN1204LP");
                    RefreshAllGUI_Components(cSelected);
                    break;
                case (int)DeviceTypes.CDCUN1208LP:
                    gtcMainSelectionIndex = (int)DeviceTypes.CDCUN1208LP;
                    guiConfigFile = ("CDCUN1208LP*.ini");
                    eCDCUN1208LP.Fill = s1;
                    eCDCUN1204LP.Fill = s2;
                    DIAG_CDCUN120XLP.Header = "CDCUN1208LP Registers";
                    cSelected = (Canvas)this.tcMain.FindName("cCDCUN1208LP");
                    RefreshAllGUI_Components(cSelected);
                    break;
                case (int)DeviceTypes.DIAG_CDCUN120XLP:
                    int dumVal = 0;
                    MemoryComunicationClass.ReadRegisterDWord(1, deviceNum, ref dumVal);
                    if (dumVal == -1)
                    {
                        ZeusIris.Hera_OpenUsbDevice();
                    }
                    refreshAllDiagRegisters();
                    break;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Setting e.Handled keeps this tab SelectionChanged from bubbling further up the tree.
        /// </summary>
        private void tcMain_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Handle_tcMain_SelectionChanged();
            e.Handled = true;
        }








        /// <summary>
        /// Reads every register of deviceNum from the device into the shadow, updates the active
        /// canvas and frequency labels, and then starts the half-second low pulse on port 0 bit 7.
        /// </summary>
        private void btnReadAll_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            int i, status;

            for (i = 0; i < MemoryComunicationClass.numberOfRegisters; i++)
            {
                status = 0;
                MemoryComunicationClass.ShadowRegister[deviceNum, i] = MemoryComunicationClass.ReadRegisterDWord(i, deviceNum, ref status);
            }

            RefreshAllGUI_Components(cSelected);
            ForwardFrequencyCalculation();

            timerGUI_Read_Half_Sec.IsEnabled = true;
            WritePortBit(7, 0, 0); //Disable MODE control of XLMCU selector
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Setting IsChecked in code does not raise Click, so timerLiveUpdate stays enabled, but
        /// its tick finds the box unchecked and stops reconnecting. The diagnostics rows are
        /// refreshed only if the link already works or the USB reopen returns 0. After writing
        /// 0xFFFF to register 255, all rows are read again through btnRESET_Click.
        /// </summary>
        private void btnINITMCU_Click(object sender, RoutedEventArgs e)
        {
            this.chkLiveUpdate.IsChecked = false;
            int registerRead = 0;
            MemoryComunicationClass.ReadRegisterDWord(1, deviceNum, ref registerRead);
            if (registerRead == -1)
            {
                if (ZeusIris.Hera_OpenUsbDevice() == 0)
                    this.refreshAllDiagRegisters();
            }
            else
                this.refreshAllDiagRegisters();
            MemoryComunicationClass.WriteRegisterDWord(255, deviceNum, 0xFFFF);
            this.btnRESET_Click(sender, e);
        }

        /// <summary>
        /// Sends the raw hex value as typed, without the XOR mask and without updating
        /// textPortValue.
        /// </summary>
        private void btnWritePorts_Click(object sender, RoutedEventArgs e)
        {
            uint portValue = Utils.BaseToDecimal(textPortRawValue.Text, 16);
            MemoryComunicationClass.WriteAllPorts(portValue);
        }

        /// <summary>
        /// Applies the mask before every port write: bits set in textPortMask are flipped. For
        /// example, value 0x80 with mask 0x01 sends 0x81. The sent value is shown as eight hex
        /// digits, and only the low 32 bits of l are used.
        /// </summary>
        private void WriteAllPorts(long l)
        {
            uint portValue = (uint)l;
            uint mask = Utils.BaseToDecimal(textPortMask.Text, 16);
            portValue = portValue ^ mask; //XOR value to flip the required bits only.
            MemoryComunicationClass.WriteAllPorts(portValue);
            textPortValue.Text = Utils.DecimalToBase(portValue, 16).PadLeft(8, '0');
        }

        /// <summary>
        /// Ports are packed eight bits each into one word, so the bit index is portNo * 8 + bitNo;
        /// + binds tighter than &lt;&lt;. Example: port 1 bit 2 gives 1 &lt;&lt; 10 = 0x400. The
        /// new word starts from gPortWriteOnlyShadow and goes through WriteAllPorts, so the mask
        /// XOR applies to single-bit changes too.
        /// </summary>
        private void WritePortBit(int bitNo, int portNo, int bitValue)
        {
            long l1 = MemoryComunicationClass.gPortWriteOnlyShadow;
            if (bitValue == 1) l1 = l1 | (1 << (portNo * 8) + bitNo);
            else l1 = l1 & ~(1 << (portNo * 8) + bitNo);
            this.WriteAllPorts(l1);
        }

        /// <summary>
        /// Displays the input ports' low 32 bits as eight hex digits and returns the full value
        /// read.
        /// </summary>
        private long ReadAllPorts()
        {
            long l = MemoryComunicationClass.ReadAllPorts();
            uint i = (uint)l;
            textInPortsValue.Text = Utils.DecimalToBase(i, 16).PadLeft(8, '0');
            return l;
        }

        /// <summary>
        /// The SEL, TERM and MODE checkboxes drive bits 5, 6 and 7 of port 3.
        /// </summary>
        private void checkSEL_Click(object sender, RoutedEventArgs e)
        {
            if (checkSEL.IsChecked == true)
                this.WritePortBit(5, 3, 1);
            else
                this.WritePortBit(5, 3, 0);
        }

        private void checkTERM_Click(object sender, RoutedEventArgs e)
        {
            if (checkTERM.IsChecked == true)
                this.WritePortBit(6, 3, 1);
            else
                this.WritePortBit(6, 3, 0);
        }

        private void checkMODE_Click(object sender, RoutedEventArgs e)
        {
            if (checkMODE.IsChecked == true)
                this.WritePortBit(7, 3, 1); //Enable Mode control of XLMCU selector / PORT2
            else
                this.WritePortBit(7, 3, 0); //Disable Mode control of XLMCU selector / PORT2
        }

        /// <summary>
        /// Each chkbTerm50_n checkbox drives port 1 bit n - 1, so the eight checkboxes cover port 1
        /// bits 0 to 7.
        /// </summary>
        private void chkbTerm50_1_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_1.IsChecked == true)
                this.WritePortBit(0, 1, 1);
            else
                this.WritePortBit(0, 1, 0);
        }

        private void chkbTerm50_2_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_2.IsChecked == true)
                this.WritePortBit(1, 1, 1);
            else
                this.WritePortBit(1, 1, 0);
        }

        private void chkbTerm50_3_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_3.IsChecked == true)
                this.WritePortBit(2, 1, 1);
            else
                this.WritePortBit(2, 1, 0);
        }

        private void chkbTerm50_4_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_4.IsChecked == true)
                this.WritePortBit(3, 1, 1);
            else
                this.WritePortBit(3, 1, 0);
        }

        private void chkbTerm50_5_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_5.IsChecked == true)
                this.WritePortBit(4, 1, 1);
            else
                this.WritePortBit(4, 1, 0);
        }

        private void chkbTerm50_6_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_6.IsChecked == true)
                this.WritePortBit(5, 1, 1);
            else
                this.WritePortBit(5, 1, 0);
        }

        private void chkbTerm50_7_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_7.IsChecked == true)
                this.WritePortBit(6, 1, 1);
            else
                this.WritePortBit(6, 1, 0);
        }

        private void chkbTerm50_8_Click(object sender, RoutedEventArgs e)
        {
            if (chkbTerm50_8.IsChecked == true)
                this.WritePortBit(7, 1, 1);
            else
                this.WritePortBit(7, 1, 0);
        }


        private void textPortMask_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Checked LDO enable clears port 0 bit 1. The three power-down checkboxes below drive the
        /// same bit the other way (checked sets it), so the last box clicked decides the bit.
        /// </summary>
        private void chkLDO_Enable_Click(object sender, RoutedEventArgs e)
        {
            if (chkLDO_Enable.IsChecked.Value)
                WritePortBit(1, 0, 0);
            else
                WritePortBit(1, 0, 1);
        }

        private void CDCUN1204LP_chkPowerDown_Click(object sender, RoutedEventArgs e)
        {
            if (CDCUN1204LP_chkPowerDown.IsChecked == false)
                WritePortBit(1, 0, 0);
            else
                WritePortBit(1, 0, 1);
        }

        private void CDCUN1208LP_chkPowerDown_Click(object sender, RoutedEventArgs e)
        {
            if (CDCUN1208LP_chkPowerDown.IsChecked == false)
                WritePortBit(1, 0, 0);
            else
                WritePortBit(1, 0, 1);
        }

        private void chkPowerDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.chkPowerDown.IsChecked == false)
                WritePortBit(1, 0, 0);
            else
                WritePortBit(1, 0, 1);
        }

        /// <summary>
        /// Recomputes the flag from the SPI radio button on each click, in addition to the Checked
        /// handlers above.
        /// </summary>
        private void rbFooterSPI_Click(object sender, RoutedEventArgs e)
        {
            gbSPI = this.rbFooterSPI.IsChecked.Value;
        }

        private void rbFooterI2C_Click(object sender, RoutedEventArgs e)
        {
            gbSPI = this.rbFooterI2C.IsChecked == false;
        }

        /// <summary>
        /// The new address is used on the next EstbConnection, for example from live update or a
        /// one-second tick after a failed probe.
        /// </summary>
        private void textI2C_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            guntI2C_Address = Utils.BaseToDecimal(this.textI2C.Text, 16);
        }

        private void textI2C_TypeChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            guntI2C_Type = Utils.BaseToDecimal(this.textI2C_Type.Text, 16);
        }

        private void textSPI_Device_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            guntSPI_Device = Utils.BaseToDecimal(this.textSPI_Device.Text, 16);
        }

        /// <summary>
        /// Both device tabs' Write All buttons send the same shadow of deviceNum.
        /// </summary>
        private void CDCUN1208LP_btnWriteAll_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.WriteAll();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void CDCUN1204LP_btnWriteAll_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.WriteAll();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Keeps the primary and secondary REF inputs of CDCUN1204LP in the same state: a change to
        /// one is copied into the other, then handled like any other value change. The guard skips
        /// this while the window is still loading.
        /// </summary>
        private void CDCUN1204LP_PRI_REF_RegisterValueChange(object sender, RoutedEventArgs e)
        {
            if (!gb_tcMainLoaded) return;
            CDCUN1204LP_SEC_REF.SetStateByRegisterValue(this.CDCUN1204LP_PRI_REF.RegisterValue);
            this.GUIShell_RegisterValueChange(sender, e);
        }

        private void CDCUN1204LP_SEC_REF_RegisterValueChange(object sender, RoutedEventArgs e)
        {
            if (!gb_tcMainLoaded) return;
            CDCUN1204LP_PRI_REF.SetStateByRegisterValue(this.CDCUN1204LP_SEC_REF.RegisterValue);
            this.GUIShell_RegisterValueChange(sender, e);
        }

        /// <summary>
        /// Sets both CDCUN1208LP REF inputs to the same two-character code for the chosen type:
        /// index 0 gives "00", 1 gives "10" and 2 gives "11". Any other index, such as -1, changes
        /// nothing.
        /// </summary>
        private void cbCDCUN1208LP_Type_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            switch (cbCDCUN1208LP_Type.SelectedIndex)
            {
                case 0:
                    this.CDCUN1208LP_PRI_REF.RegisterValue = "00";
                    this.CDCUN1208LP_PRI_REF.SetStateByRegisterValue("00");
                    this.CDCUN1208LP_SEC_REF.RegisterValue = "00";
                    this.CDCUN1208LP_SEC_REF.SetStateByRegisterValue("00");
                    break;
                case 1:
                    this.CDCUN1208LP_PRI_REF.RegisterValue = "10";
                    this.CDCUN1208LP_PRI_REF.SetStateByRegisterValue("10");
                    this.CDCUN1208LP_SEC_REF.RegisterValue = "10";
                    this.CDCUN1208LP_SEC_REF.SetStateByRegisterValue("10");
                    break;
                case 2:
                    this.CDCUN1208LP_PRI_REF.RegisterValue = "11";
                    this.CDCUN1208LP_PRI_REF.SetStateByRegisterValue("11");
                    this.CDCUN1208LP_SEC_REF.RegisterValue = "11";
                    this.CDCUN1208LP_SEC_REF.SetStateByRegisterValue("11");
                    break;
            }
        }

        /// <summary>
        /// Mirrors a CDCUN1208LP REF change into the type combo box and the other REF input. "01"
        /// and "10" both select index 1. avoidSelectionChanged is held around the selection so the
        /// bubbling SelectionChanged does not rerun the tab logic. The sender must be an
        /// InputBuffer whose DisplayName is "REF1" or "REF2"; any other name skips the mirroring
        /// but is still written.
        /// </summary>
        private void CDCUN1208LP_REF_RegisterValueChange(object sender, RoutedEventArgs e)
        {
            if (gb_tcMainLoaded)
            {
                avoidSelectionChanged = true;
                switch (this.CDCUN1208LP_PRI_REF.RegisterValue)
                {
                    case "00":
                        this.cbCDCUN1208LP_Type.SelectedIndex = 0;
                        break;
                    case "10":
                    case "01":
                        this.cbCDCUN1208LP_Type.SelectedIndex = 1;
                        break;
                    case "11":
                        this.cbCDCUN1208LP_Type.SelectedIndex = 2;
                        break;
                }
                avoidSelectionChanged = false;

                if ((sender as InputBuffer).DisplayName == "REF1")
                    this.CDCUN1208LP_SEC_REF.SetStateByRegisterValue(this.CDCUN1208LP_PRI_REF.RegisterValue);
                else if ((sender as InputBuffer).DisplayName == "REF2")
                    this.CDCUN1208LP_PRI_REF.SetStateByRegisterValue(this.CDCUN1208LP_SEC_REF.RegisterValue);
                this.GUIShell_RegisterValueChange(sender, e);
            }
        }

        /// <summary>
        /// Rejects a keystroke unless the text with it appended at the end has one to three digits,
        /// optionally followed by a point and up to six decimals. For example, "125.5" is accepted
        /// and "1000" is refused. The check assumes an append whatever the caret position or
        /// selection. The three handlers below use the same pattern on their own boxes.
        /// </summary>
        private void cbCDCUN1208LP_inputPri_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^\d{1,3}(\.\d{0,6})?$");
            System.Text.RegularExpressions.Match m = r.Match(cbCDCUN1208LP_inputPri.Text + e.Text);
            e.Handled = !m.Success;
        }

        private void cbCDCUN1208LP_inputSec_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^\d{1,3}(\.\d{0,6})?$");
            System.Text.RegularExpressions.Match m = r.Match(cbCDCUN1208LP_inputSec.Text + e.Text);
            e.Handled = !m.Success;
        }

        private void cbCDCUN1204LP_Mhz_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^\d{1,3}(\.\d{0,6})?$");
            System.Text.RegularExpressions.Match m = r.Match(cbCDCUN1204LP_Mhz.Text + e.Text);
            e.Handled = !m.Success;
        }

        private void cbCDCUN1204LP_Sec_Mhz_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^\d{1,3}(\.\d{0,6})?$");
            System.Text.RegularExpressions.Match m = r.Match(cbCDCUN1204LP_Sec_Mhz.Text + e.Text);
            e.Handled = !m.Success;
        }

        /// <summary>
        /// Turns auto read and auto write on once the window loads; only the CDCUN1204LP
        /// target-device control is updated here. With auto read on, every timer1Sec tick re-reads
        /// all registers.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.bAutoRead = true;
            this.bAutoWrite = true;
            CDCUN1204LP_TargetDevice.IsAutoWrite = true;
            CDCUN1204LP_TargetDevice.IsAutoRead = true;
        }
    }
}
