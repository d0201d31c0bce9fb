/*
 * A selection panel with two buttons that turns each click into its own bubbling routed event,
 * StickSelected or ThrottleSelected, so a parent element can react to the choice without
 * referencing the buttons. Two bool dependency properties gate the buttons: their change callbacks
 * copy the new value onto the matching button's IsEnabled. Title reads and writes the header's
 * Content directly rather than keeping its own value.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProFlightCombat.Rhino.Pages
{
    /// <summary>
    /// Interaction logic for SelectDevice.xaml
    /// </summary>
    public partial class SelectDevice : UserControl
    {
        /// <summary>
        /// Bubble routing sends the event up from this control through its ancestors, so any
        /// container can attach a handler by this identifier.
        /// </summary>
        public static readonly RoutedEvent StickSelectedEvent = EventManager.RegisterRoutedEvent("StickSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectDevice));
        public static readonly RoutedEvent ThrottleSelectedEvent = EventManager.RegisterRoutedEvent("ThrottleSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectDevice));

        public SelectDevice()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The callback runs only when the value changes, so the default is true, as the buttons
        /// start enabled; setting false disables the button.
        /// </summary>
        public static readonly DependencyProperty IsStickEnabledProperty = DependencyProperty.Register("IsStickEnabled", typeof(bool), typeof(SelectDevice), new PropertyMetadata(true, new PropertyChangedCallback(Event_IsStickEnabledProperty_Changed)));
        public static readonly DependencyProperty IsThrottleEnabledProperty = DependencyProperty.Register("IsThrottleEnabled", typeof(bool), typeof(SelectDevice), new PropertyMetadata(true, new PropertyChangedCallback(Event_IsThrottleEnabledProperty_Changed)));


        /// <summary>
        /// The accessors store handlers in the element's routed-event table, not a delegate field,
        /// so handlers added here and through AddHandler with StickSelectedEvent share one list.
        /// </summary>
        public event RoutedEventHandler StickSelected
        {
            add { AddHandler(StickSelectedEvent, value); }
            remove { RemoveHandler(StickSelectedEvent, value); }
        }

        public event RoutedEventHandler ThrottleSelected
        {
            add { AddHandler(ThrottleSelectedEvent, value); }
            remove { RemoveHandler(ThrottleSelectedEvent, value); }
        }

        [System.ComponentModel.Category("Select Device")]
        public bool IsStickEnabled
        {
            get { return (bool)GetValue(IsStickEnabledProperty); }
            set { SetValue(IsStickEnabledProperty, value); }
        }

        [System.ComponentModel.Category("Select Device")]
        public bool IsThrottleEnabled
        {
            get { return (bool)GetValue(IsThrottleEnabledProperty); }
            set { SetValue(IsThrottleEnabledProperty, value); }
        }

        [System.ComponentModel.Category("Select Device")]
        public string Title
        {
            // The as cast yields null rather than throwing if the header's Content was set to
            // something other than a string.
            get { return w_title.Content as string; }
            set { w_title.Content = value; }
        }

        static void Event_IsStickEnabledProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (SelectDevice)d;
            // The cast holds because the property is registered as bool, so the property system
            // only stores bool values here.
            ctrl.w_stickButton.IsEnabled = (bool)e.NewValue;
        }

        static void Event_IsThrottleEnabledProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (SelectDevice)d;
            ctrl.w_throttleButton.IsEnabled = (bool)e.NewValue;
        }

        private void Event_Stick_Click(object sender, RoutedEventArgs e)
        {
            // A new args object carries the routed event identifier, so handlers see this control
            // as the source rather than the inner button.
            RoutedEventArgs rea = new RoutedEventArgs(SelectDevice.StickSelectedEvent);
            RaiseEvent(rea);
        }

        private void Event_Throttle_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs rea = new RoutedEventArgs(SelectDevice.ThrottleSelectedEvent);
            RaiseEvent(rea);
        }
    }
}
