namespace ProFlightCombat.Components.SocialNetworkingLinks.GFX
{
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for TwitterIcon.xaml
/// </summary>
public partial class TwitterIcon : UserControl
{
    /// <summary>
    /// Builds the icon drawn in TwitterIcon.xaml; all visual content comes from that markup.
    /// </summary>
    public TwitterIcon()
    {
        // Must run first, since the path3364 field is assigned only by InitializeComponent.
        this.InitializeComponent();
    }
}
}
