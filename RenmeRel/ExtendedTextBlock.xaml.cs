/*
 * A WPF user control that shows a frequency in MHz in the tbName text block and colours it against
 * the Min and Max bounds. Assigning Text is the only trigger. The value is parsed and rounded,
 * then shown in solid red when below Min, flashing black to red when above Max, and black
 * otherwise. Min and Max must be set before Text, because the range check runs only when Text is
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RenmeRel
{
    /// <summary>
    /// ExtendedTextBlock.xaml 的交互逻辑
    /// </summary>
    public partial class ExtendedTextBlock : UserControl
    {
        #region 变量
        private Size _oriSize;
        private bool SizeDetermined = false;
        private Storyboard _oStoryboard = new Storyboard();
        private ColorAnimation myColorAnimation = new ColorAnimation();
        #endregion
        public ExtendedTextBlock()
        {
            InitializeComponent();
            // Captures the Width and Height present at construction time.
            _oriSize = new Size(this.Width, this.Height);
        }

        private void Ctrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Records that a layout size change has happened at least once.
            SizeDetermined = true;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return base.MeasureOverride(constraint);
        }


        private decimal min;
        public decimal Min
        {
            get { return min; }
            set { min = value; }
        }

        private decimal max;
        public decimal Max
        {
            get { return max; }
            set { max = value; }
        }

        private string text;
        /// <summary>
        /// 赋值
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                // Applying the colour change rewrites the text field, so the getter returns the
                // value with Message removed.
                ChangeForeColor(text);
            }
        }

        private string message = "";
        public string Message
        {
            get { return message; }
            set { message = value; }
        }



        /// <summary>
        /// 字体颜色变化
        /// </summary>
        /// <param name="strValue"></param>
        private void ChangeForeColor(string strValue)
        {
            decimal txtValue = 0.0M;
            if (!string.IsNullOrEmpty(Message))
            {
                // Strips the prefix so that only the number and unit are left for parsing.
                text = text.Replace(Message, "");
            }

            tbName.Text = "";
            // Rounding to 8 places turns 100.123456789 into 100.12345679.
            txtValue = Convert.ToDecimal(text.Replace(" MHz", ""));

            if (txtValue < min)
            {
                tbName.Foreground = Brushes.Red;
                // Removing the animation and stopping the storyboard ends any earlier flashing, so
                // the red base value is what shows.
                _oStoryboard.Children.Remove(myColorAnimation);
                _oStoryboard.Stop();
                if (!string.IsNullOrEmpty(Message))
                {
                    // When out of range, Message is put on its own line above the value.
                    tbName.Text = string.Format(Message + "{0}" + Math.Round(txtValue, 8).ToString() + " MHz", Environment.NewLine);
                    tbName.Height = 18;
                    tbName.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    tbName.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                }
                else
                    tbName.Text = Math.Round(txtValue, 8).ToString() + " MHz";
            }
            else if (txtValue > max)
            {
                myColorAnimation.From = Colors.Black;
                myColorAnimation.To = Colors.Red;
                myColorAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));

                Storyboard.SetTarget(myColorAnimation, tbName);
                // Animates the Color of the SolidColorBrush held in Foreground.
                Storyboard.SetTargetProperty(myColorAnimation, new PropertyPath("(TextBlock.Foreground).(SolidColorBrush.Color)"));
                // Removing before adding keeps a single copy of the animation when consecutive
                // values all exceed Max.
                _oStoryboard.Children.Remove(myColorAnimation);
                _oStoryboard.Children.Add(myColorAnimation);

                _oStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                _oStoryboard.Begin();

                if (!string.IsNullOrEmpty(Message))
                {
                    tbName.Text = string.Format(Message + "{0}" + Math.Round(txtValue, 8).ToString() + " MHz", Environment.NewLine);
                    tbName.Height = 18;
                    tbName.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    tbName.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                }
                else
                    tbName.Text = Math.Round(txtValue, 8).ToString() + " MHz";
            }
            else
            {
                tbName.Foreground = Brushes.Black;
                // Stops the flashing so the black foreground is what shows.
                _oStoryboard.Children.Remove(myColorAnimation);
                _oStoryboard.Stop();
                tbName.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                tbName.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                tbName.Text = Math.Round(txtValue, 8).ToString() + " MHz";
            }
        }
    }
}
