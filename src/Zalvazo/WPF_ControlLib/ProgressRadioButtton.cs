using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// A radio button that shows the state of the data behind it in its background: none until
    /// the data arrives, green when it is in step with the device, orange when it is not.
    /// </summary>
    public class ProgressRadioButtton : RadioButton
    {
        public enum State
        {
            None,
            Got,
            Out_Of_Sync
        }

        public static readonly DependencyProperty DataStateProperty = DependencyProperty.Register("DataState", typeof(State), typeof(ProgressRadioButtton), new PropertyMetadata(State.None, Event_DataStateProperty_Changed));

        public State DataState
        {
            get { return (State)GetValue(DataStateProperty); }
            set { SetValue(DataStateProperty, value); }
        }

        static void Event_DataStateProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (ProgressRadioButtton)d;
            switch ((State)e.NewValue)
            {
                case State.Got:
                    ctrl.Background = Brushes.LimeGreen;
                    break;
                case State.Out_Of_Sync:
                    ctrl.Background = Brushes.Orange;
                    break;
                default:
                    ctrl.ClearValue(BackgroundProperty);
                    break;
            }
        }
    }
}
