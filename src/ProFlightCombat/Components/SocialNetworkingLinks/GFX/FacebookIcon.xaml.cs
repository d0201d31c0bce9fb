namespace ProFlightCombat.Components.SocialNetworkingLinks.GFX
{
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for FacebookIcon.xaml
/// </summary>
public partial class FacebookIcon : UserControl
{
    /// <summary>
    /// Builds the icon drawn in FacebookIcon.xaml; has no state, properties or event handlers of
    /// its own.
    /// </summary>
    public FacebookIcon()
    {
        // InitializeComponent loads the XAML, so the named Canvas and Path fields stay null until
        // it runs.
        this.InitializeComponent();
    }
}
}
