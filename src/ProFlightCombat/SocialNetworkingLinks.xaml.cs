/*
 * Opens a link when a button is clicked: the handler reads the address from the clicked element's
 * Tag and hands it to the system shell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Framework;
using System.Diagnostics;


namespace ProFlightCombat
{
	/// <summary>
	/// Interaction logic for SocialNetworkingLinks.xaml
	/// </summary>
	public partial class SocialNetworkingLinks : UserControl
	{
		#region Construction
		public SocialNetworkingLinks()
		{
			InitializeComponent();
		}
		#endregion

		#region Command Handlers
		private void Event_Button_Click(object sender, RoutedEventArgs e) {
			var elem = sender as FrameworkElement;
	        if (null == elem) {
		        return;
	        }
	        var url = elem.Tag as string;
	        LaunchUrl(url);
		}
		#endregion

		#region Private Helper Methods
		private void LaunchUrl(string url) {
			try {
				// A null or unlaunchable address throws, and the empty catch discards it, so the
				// click has no effect.
				Process.Start(url);
			}
			catch (Exception) {
			}
		}
		#endregion
	}
}
