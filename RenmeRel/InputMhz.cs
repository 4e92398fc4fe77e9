using System;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// REF MHz entry
    /// </summary>
    public class InputMhz : ComboBox
    {
        public InputMhz()
        {
            // Lets the user type a frequency that is not in the list.
            this.IsEditable = true;
        }
    }
}
