/*
 * Code-behind for a WPF user control whose constructor only loads its markup-defined content.
 */
namespace Zalvazo.Branding.ProFlightCombat
{
using System.Windows;
using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ArrowLabelHeader.xaml
    /// </summary>
    public partial class ArrowLabelHeader : UserControl
    {
        public ArrowLabelHeader()
        {
            // Without this call, the elements declared in the markup are never created.
            this.InitializeComponent();
        }
    }
}
