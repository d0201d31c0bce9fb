/*
 * A RadioButton subclass that adds or overrides nothing.
 */
using System.Windows.Controls;

namespace Zalvazo.WPF_ControlLib
{
    public class ObjectRadioButton : RadioButton
    {
    }
}
