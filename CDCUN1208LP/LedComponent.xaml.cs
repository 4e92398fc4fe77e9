/*
 * A clickable circle that shows one register bit as a bright or dim green fill, keeping the bit in
 * status as 1 or 0. A click toggles it unless the bit is flagged reserved or read-only. BitsDebug
 * reads status and sets both flags.
 */
namespace DalrivikController
{
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
  
    
    
    public partial class LedComponent : UserControl
    {
        public int status = 0;
        private bool _read_only_bit = false;
        private bool _reservedBit = false;

        public LedComponent()
        {
            this.InitializeComponent();
        }
        public LedComponent(int color,string name)
        {
            this.InitializeComponent();
            // Any color value other than 1 starts the LED off.
            this.status = (color == 1) ? 1 : 0;
							
			if (status == 1)
            {
                SolidColorBrush b = new SolidColorBrush();
                b.Color = Color.FromArgb(255, 127, 255, 127);
                this.eCirlce.Fill = b;
            }
            else
            {
                SolidColorBrush b = new SolidColorBrush();
                b.Color = Color.FromArgb(255, 63, 127, 63);
                this.eCirlce.Fill = b;
            }  
            this.tbName.Text = name;
        }

        // Switch Led on or off
        public void ChangeStatus(int status)
        {            
            // Any value other than 1 turns the LED off and stores 0, so status holds only 0 or 1.
            if (status == 1)
            {
                SolidColorBrush b = new SolidColorBrush();
                b.Color = Color.FromArgb(255, 127, 255, 127);
                this.eCirlce.Fill = b;
                this.status = 1;
            }
            else
            {
                SolidColorBrush b = new SolidColorBrush();
                b.Color = Color.FromArgb(255, 63, 127, 63);
                this.eCirlce.Fill = b;
                this.status = 0;
            }
        }

        // Mouse event on Led object
        private void eCirlce_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reserved and read-only bits ignore clicks. The event still reaches the parent grid,
            // so BitsDebug refreshes either way.
            if (!ReservedBit  && _read_only_bit ==false)
            {
                if (this.status == 1)
                {
                    ChangeStatus(0);
                }
                else
                {
                    ChangeStatus(1);
                }
                return;
            }
        }


        // Lock state of register bit
        public bool ReadOnlyBit
        {
            // Write-only from outside; only the click handler reads the flag.
            set 
            {
                _read_only_bit = value;
            }
        }

        // Set reserved register bit
        public bool ReservedBit
        {
            get
            {
                return _reservedBit;
            }
            set
            {
                _reservedBit = value;
            }
        }
    }
}
