/*
 * Edits one divider setting as a number in a text box and stores it in the inherited RegisterValue
 * as a zero-padded binary string, one digit for each comma-separated entry in BitsList. Pressing
 * OK or Return checks the typed value against Min and Max, clamps it, and turns the box red when
 * the value was out of range. Update works the other way, showing a value that came from the
 * register side. With binaryMinusOne set, the register holds the shown value minus one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RenmeRel
{
    /// <summary>
    /// Interaction logic for InputFeedbackDivider.xaml
    /// </summary>
    public partial class InputFeedbackDivider : ComponentControlBase
    {
        /// <summary>
        /// InputDivider is 1 and FeedbackDivider follows as 2. UpdateText matches only the
        /// InputDivider name, so any other value shows the feedback label.
        /// </summary>
        public enum enumDivider
        {
            InputDivider = 1,
            FeedbackDivider
        };

        public static readonly DependencyProperty DividerProperty =
            DependencyProperty.Register("Divider", typeof(enumDivider), typeof(InputFeedbackDivider),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeText)));

        private Size _oriSize;
        private bool SizeDetermined = false;
        private int min;
        private int max;
        /// <summary>
        /// When this is true, the register stores the shown value minus one, so a shown 1 is
        /// written as 0.
        /// </summary>
        public bool binaryMinusOne = true;

        public static readonly DependencyProperty DividerR1Property =
            DependencyProperty.Register("DividerR1", typeof(string), typeof(InputFeedbackDivider),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeTextR1)));

        public InputFeedbackDivider()
        {
            InitializeComponent();
            _oriSize = new Size(this.Width, this.Height);

            txtDividerValue.Text = "1";
        }
        private void Ctrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeDetermined = true;
        }
        protected override Size MeasureOverride(Size constraint)
        {
            // Scales the TextBlock and Button children of gDivider by the ratio of the offered
            // size to the size read in the constructor, and leaves other children unscaled. For
            // example, an original of 200 by 100 and a constraint of 300 by 100 give a scale of
            // 1.5 horizontally and 1 vertically.
            ScaleTransform ST = new ScaleTransform(constraint.Width / _oriSize.Width,
                                                    constraint.Height / _oriSize.Height);
            {
                foreach (UIElement iterator in gDivider.Children)
                {
                    if (iterator is TextBlock)
                        ((TextBlock)iterator).LayoutTransform = ST;
                    else if (iterator is Button)
                        ((Button)iterator).LayoutTransform = ST;
                }
            }
            return (base.MeasureOverride(constraint));
        }
        public bool BinaryMinusOne
        {
            get { return binaryMinusOne; }
            // Setting the flag resets the box to Min and rewrites the register from it, reading
            // the flag back after it is stored so that the new setting applies. For example, with
            // Min 1, three BitsList entries and the flag true, the text becomes "1" and the
            // register is built from 0, three digits wide.
            set {
                int bitsCount = 0;
                int inputValue = 0;
                bitsCount = BitsList.Split(',').Count();

                binaryMinusOne = value;
                txtDividerValue.Text = min.ToString();

                inputValue = BinaryMinusOne ? min - 1 : min;
                RegisterValue = IntToN_BitBinString(inputValue, bitsCount);
            }
        }

        public int Min
        {
            get { return min; }
            set { min = value; }
        }

        public int Max
        {
            get { return max; }
            set { max = value; }
        }
        public enumDivider Divider
        {
            get { return (enumDivider)this.GetValue(DividerProperty); }
            set { this.SetValue(DividerProperty, value); }
        }
        private static void ChangeText(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as InputFeedbackDivider).UpdateText(e.NewValue.ToString());
        }
        private void UpdateText(string NewText)
        {
            // The callback passes the new value as text, so this compares enum names. The leading
            // spaces make this label 16 characters, the same length as the feedback label.
            if (enumDivider.InputDivider.ToString() == NewText)
            {
                tbDividerName.Text = "   Input Divider";
            }
            else
            {
                tbDividerName.Text = "Feedback Divider";
            }
        }

        public string DividerR1
        {
            get { return (string)this.GetValue(DividerR1Property); }
            set { this.SetValue(DividerR1Property, value); }
        }
        private static void ChangeTextR1(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as InputFeedbackDivider).UpdateTextR1(e.NewValue.ToString());
        }
        private void UpdateTextR1(string NewText)
        {
                tbDividerR1.Text = NewText;
        }
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Marking the event handled keeps any text with a non-numeric character out of the
            // box. Char.IsNumber also accepts Unicode numerals other than 0 to 9.
            e.Handled = !AreAllValidNumericChars(e.Text);
            base.OnPreviewTextInput(e);
        }
        private bool AreAllValidNumericChars(string str)
        {
            foreach (char c in str)
            {
                if (!Char.IsNumber(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one when binaryMinusOne is set, clamps the result to Min or Max, then subtracts the
        /// one again before rewriting RegisterValue. For example, with the flag true, Min 1 and Max
        /// 8, an input of 9 shows 10, is clamped to 8, and stores 7.
        /// </summary>
        public void Update(int inputValue)
        {
            int bitsCount = 0;
            bitsCount = BitsList.Split(',').Count();

            inputValue = binaryMinusOne ? inputValue + 1 : inputValue;
            txtDividerValue.Text = inputValue.ToString();

            if (txtDividerValue.Text != "")
            {
                if (inputValue < Min)
                {
                    txtDividerValue.Text = Min.ToString();
                    inputValue = min;
                }
                else if (inputValue > Max)
                {
                    txtDividerValue.Text = Max.ToString();
                    inputValue = max;
                }
                inputValue = binaryMinusOne ? inputValue - 1 : inputValue;
                RegisterValue = IntToN_BitBinString(inputValue, bitsCount);
            }

        }

        /// <summary>
        /// Left-pads the text from Utils.DecimalToBin with '0' until it has noofbits characters;
        /// longer text is returned unchanged. For example, "101" with 5 bits gives "00101".
        /// </summary>
        private string IntToN_BitBinString(int value, int noofbits)
        {
            string sBitsList = "";
            int sLen = 0;
            sBitsList = Utils.DecimalToBin(value);

            sLen = sBitsList.Length;
            for (int i = 0; i < (noofbits - sLen); i++)
            {
                sBitsList = "0" + sBitsList;
            }
            return sBitsList;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            int numberOfDivider = 0;
            int inputValue = 0;
            numberOfDivider = BitsList.Split(',').Count();

            if (txtDividerValue.Text != "")
            {
                // Text that does not parse, such as an overflowing number, becomes int.MaxValue so
                // that it falls into the over-Max branch and is replaced with Max.
                if (!int.TryParse(txtDividerValue.Text, out inputValue))
                    inputValue = int.MaxValue;
                if (inputValue < Min)
                {
                    txtDividerValue.Background = Brushes.Red;
                    txtDividerValue.Text = Min.ToString();
                    inputValue = min;
                }
                else if (inputValue > Max)
                {
                    txtDividerValue.Background = Brushes.Red;
                    txtDividerValue.Text = Max.ToString();
                    inputValue = max;
                }
                else
                {
                    txtDividerValue.Background = Brushes.White;
                }
            }
            else
            {
                // An empty box takes Min and leaves the background colour unchanged.
                inputValue = min;
                txtDividerValue.Text = Min.ToString();
            }
            inputValue = binaryMinusOne ? inputValue - 1 : inputValue;
            RegisterValue = IntToN_BitBinString(inputValue, numberOfDivider);
        }

        private void txtDividerValue_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }

        private void txtDividerValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void txtDividerValue_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Return does the same as pressing OK.
            if (e.Key == Key.Return)
                btnOk_Click(sender, e);
        }


    }
}
