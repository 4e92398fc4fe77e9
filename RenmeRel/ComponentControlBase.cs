/*
 * Gives each register control a string register value held as a WPF dependency property, so data
 * binding can set it. Any change to that value raises the bubbling RegisterValueChange routed
 * event, so one handler on a parent element can follow all the controls inside it. The register
 * numbers and bit lists beside it are plain properties and raise nothing when set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenmeRel
{
    /// <summary>
    /// Base of the register controls: the register value, its register numbers and bits
    /// </summary>
    public class ComponentControlBase : UserControl
    {
        public static readonly RoutedEvent RegisterValueChangeEvent =
            EventManager.RegisterRoutedEvent("RegisterValueChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ComponentControlBase));

        public static readonly DependencyProperty RegisterValueProperty =
            DependencyProperty.Register("RegisterValue", typeof(string), typeof(ComponentControlBase),
            new FrameworkPropertyMetadata("", new PropertyChangedCallback(ChangeRegisterValue)));

        public event RoutedEventHandler RegisterValueChange
        {
            add { this.AddHandler(RegisterValueChangeEvent, value); }
            remove { this.RemoveHandler(RegisterValueChangeEvent, value); }
        }

        public string RegisterValue
        {
            get { return (string)this.GetValue(RegisterValueProperty); }
            set { this.SetValue(RegisterValueProperty, value); }
        }

        public string RegisterValue1 { get; set; }

        public int RegisterNum { get; set; }

        public int RegisterNum1 { get; set; }

        public string BitsList { get; set; }

        public string BitsList1 { get; set; }

        /// <summary>
        /// WPF calls this only when the stored value differs from the previous one, so assigning an
        /// equal string raises no event. The cast expects the source to be this class or a
        /// subclass, the owner type registered above.
        /// </summary>
        private static void ChangeRegisterValue(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as ComponentControlBase).RaiseEvent(new RoutedEventArgs(RegisterValueChangeEvent));
        }
    }
}
