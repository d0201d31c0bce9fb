namespace ProFlightCombat.Components.SocialNetworkingLinks.GFX
{
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for YouTubeIcon.xaml
/// </summary>
public partial class YouTubeIcon : UserControl
{
    /// <summary>
    /// Builds the icon drawn in YouTubeIcon.xaml; all visual content comes from that markup.
    /// </summary>
    public YouTubeIcon()
    {
        // Must run first, since the path4 field is assigned only by InitializeComponent.
        this.InitializeComponent();
    }
}
}
