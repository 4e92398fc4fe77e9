/*
 * Lets the user pick one of four divider ratios from a combo box whose index equals the 2-bit
 * register field. Every selection change, whether made by the user or by SetStateByRegisterValue,
 * recomputes Value as a power of two and rewrites RegisterValue, which raises the base change
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// REF2 divider: Input 2 Divider[1:0] 00-> /1, 01-> /2, 10-> /4, 11-> /8
    /// </summary>
    public class ReferenceDivider : ComponentControlBase
    {
        private ComboBox cbDivider = new ComboBox();
        private decimal value = 1;

        public ReferenceDivider()
        {
            StackPanel spDivider = new StackPanel();
            spDivider.Children.Add(new TextBlock() { Text = "REF2 Divider" });
            spDivider.Children.Add(this.cbDivider);
            this.Content = spDivider;
            this.cbDivider.ItemsSource = new string[] { "/1", "/2", "/4", "/8" };
            this.cbDivider.SelectedIndex = 0;
            this.cbDivider.SelectionChanged += new SelectionChangedEventHandler(cbDivider_SelectionChanged);
        }

        public decimal Value
        {
            get { return value; }
        }

        public void SetStateByRegisterValue(string RegVal)
        {
            // Changing the index fires cbDivider_SelectionChanged, which updates Value; the next
            // line then stores RegVal itself.
            this.cbDivider.SelectedIndex = (int)Utils.BinToDecimal(RegVal);
            RegisterValue = RegVal;
        }

        private void cbDivider_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the combo box's routed SelectionChanged event as handled, so it does not
            // bubble further up the tree.
            e.Handled = true;
            // Index 3 gives 1<<3 = 8, matching "/8"; index 0 gives 1.
            value = 1 << this.cbDivider.SelectedIndex;
            // Index 2 becomes "10", and index 1 becomes "1", padded to "01".
            RegisterValue = Utils.DecimalToBin(this.cbDivider.SelectedIndex).PadLeft(2, '0');
        }
    }
}
