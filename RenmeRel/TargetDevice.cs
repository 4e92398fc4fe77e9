/*
 * Holds three check boxes for the device options and exposes each one as a bool property. The
 * control has no register value of its own. Any click on a box raises the shared
 * RegisterValueChange event directly, so listeners learn of option changes through the same
 * handler as register edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// Target device: EVM, Auto Read and Auto Write
    /// </summary>
    public class TargetDevice : ComponentControlBase
    {
        private CheckBox chkEVM = new CheckBox() { Content = "EVM", IsChecked = true };
        private CheckBox chkAutoRead = new CheckBox() { Content = "Auto Read" };
        private CheckBox chkAutoWrite = new CheckBox() { Content = "Auto Write" };

        public TargetDevice()
        {
            StackPanel spTargetDevice = new StackPanel();
            // All three boxes share one click handler. Click fires on user toggles, not when the
            // Is properties set IsChecked in code, so those setters raise no event.
            foreach (CheckBox chk in new CheckBox[] { chkEVM, chkAutoRead, chkAutoWrite })
            {
                chk.Click += new RoutedEventHandler(chk_Click);
                spTargetDevice.Children.Add(chk);
            }
            this.Content = spTargetDevice;
        }

        public bool IsEVM
        {
            // Comparing the nullable IsChecked with true makes a null state read as false.
            get { return chkEVM.IsChecked == true; }
            set { chkEVM.IsChecked = value; }
        }

        public bool IsAutoRead
        {
            get { return chkAutoRead.IsChecked == true; }
            set { chkAutoRead.IsChecked = value; }
        }

        public bool IsAutoWrite
        {
            get { return chkAutoWrite.IsChecked == true; }
            set { chkAutoWrite.IsChecked = value; }
        }

        private void chk_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(RegisterValueChangeEvent));
        }
    }
}
