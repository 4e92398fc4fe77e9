using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RenmeRel
{
    public partial class RegistryInput : UserControl
    {
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register(
              "DisplayText", typeof(string), typeof(RegistryInput),
              new FrameworkPropertyMetadata(ChangeText));

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        Size _oriSize = new Size();
        private bool SizeDetermined = false;
        
        /// <summary>
        /// Construct using the size defined in the Xaml file.
        /// </summary>
        public RegistryInput()
        {
            InitializeComponent();

            // Must follow InitializeComponent so the Width and Height set in the XAML are already
            // applied; if either is unset it reads as NaN.
            _oriSize = new Size(this.Width, this.Height);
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
            // before rendering, so the children are scaled up or down with the control.
            // The 'scale' of the transform is the fraction between the new and the original size.

            ScaleTransform xform = new ScaleTransform(
                constraint.Width / _oriSize.Width,
                constraint.Height / _oriSize.Height);

            foreach (object s in spRegInput.Children)
            {
                // Every child that is not a Button is cast to TextBox, so the panel may only hold
                // Buttons and TextBoxes.
                if (s is Button)
                {
                    ((Button)s).LayoutTransform = xform;
                }
                else
                {
                    ((TextBox)s).LayoutTransform = xform;
                }
            }
                
            // Runs after the transforms are assigned, so the children are measured at the new
            // scale.
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// DisplayText must not be set to null, because NewValue.ToString() is called on it.
        /// </summary>
        static void ChangeText(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            (source as RegistryInput).UpdateText(e.NewValue.ToString());
        }

        void UpdateText(string NewText)
        {
                // The property already holds the new value when this callback runs.
                btnRegName.Content = DisplayText;
        }

        private void btnRegRead_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnRegWrite_Click(object sender, RoutedEventArgs e)
        {

        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Setting Handled drops the whole composition, so input passes only when every
            // character is 0-9, a-f or A-F.
            e.Handled = !AreAllValidHexChars(e.Text);
            base.OnPreviewTextInput(e);
        }
        private bool AreAllValidHexChars(string str)
        {
            foreach (char Char in str)
            {
                if (!Uri.IsHexDigit(Char))
                    return false;
            }

            // An empty string counts as valid and is let through.
            return true;
        }

        private void txtRegValue_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtRegValue_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
