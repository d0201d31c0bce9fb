/*
 * Code-behind for a WPF user control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProFlightCombat
{
	/// <summary>
	/// Interaction logic for Box.xaml
	/// </summary>
    public partial class Box : System.Windows.Controls.UserControl 
	{
        public Box()
        {
            // Builds the markup's elements before anything touches them.
            this.InitializeComponent();
        }

     

    }
}
