/*
 * A support panel whose captions come from localized strings and whose link buttons open web pages
 * built from a fixed base address, the device name and a per-button suffix. Each URL is built at
 * click time, so DeviceName must be set before a link is clicked. The two version properties are
 * write-only and push their text straight into labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Pr0fileEditorForms;

namespace ProFlightCombat.Rhino.Pages
{
    /// <summary>
    /// Interaction logic for SupportPage.xaml
    /// </summary>
    public partial class SupportPage : UserControl
    {
        /// <summary>
        /// Each link is this base plus DeviceName plus a suffix with no separator between them;
        /// with DeviceName "R1" the manual link ends in "R1manual".
        /// </summary>
        private const string BASE_URL = @"http://www.vendor.example/downloads/full/";

        public SupportPage()
        {
            this.InitializeComponent();
        }

        public string DeviceName { get; set; }
        /// <summary>
        /// Write-only: the text goes straight into the label and cannot be read back through this
        /// property.
        /// </summary>
        public string SoftwareVersion { set { w_softwareVersionLabel.Content = value; } }
        public string DriverVersion { set { w_drvierVersionLabel.Content = value; } }

        /// <summary>
        /// Overwrites each caption with its localized string in upper case; ToUpper() with no
        /// arguments follows the current culture's casing rules, and the title wraps the localized
        /// word in a fixed prefix and trailing marker.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            w_title.Content = "NOTAM " + Localize.Support.ToUpper() + " //";
            w_footerLabel.Content = Localize.CloserToReality.ToUpper();
            w_downloadProfilesButton.Content = Localize.DownloadProfiles.ToUpper();
            w_downloadSoftwareButton.Content = Localize.DownloadDriversAndSoftware.ToUpper();
            w_submitATicketButton.Content = Localize.SubmitATicket.ToUpper();
            w_contactUsButton.Content = Localize.ContactUs.ToUpper();
            w_intelligenceButton.Content = Localize.Intelligence.ToUpper();
            w_videoLabel.Content = Localize.TutorialVideo.ToUpper();
            w_manualLabel.Content = Localize.ReadProgrammingManual.ToUpper();
            w_qsgLabel.Content = Localize.QuickStartGuide.ToUpper();
        }

        // Event Handlers
        private void Event_VideoButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Event_ManualButton_Click(object sender, RoutedEventArgs e)
        {
            // String concatenation treats a null DeviceName as empty, so an unset name gives a
            // link ending directly in "manual" after the base.
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "manual");
        }

        private void Event_QsgButton_Click(object sender, RoutedEventArgs e)
        {
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "qsg");
        }

        private void Event_DownloadSoftwareButton_Click(object sender, RoutedEventArgs e)
        {
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "software");
        }

        private void Event_DownloadProfilesButton_Click(object sender, RoutedEventArgs e)
        {
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "profiles");
        }

        private void Event_IntelligenceButton_Click(object sender, RoutedEventArgs e)
        {
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "intelligence");
        }

        private void Event_SubmitATickButton_Click(object sender, RoutedEventArgs e)
        {
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "ticket");
        }

        private void Event_ContectUsButton_Click(object sender, RoutedEventArgs e)
        {
            Zalvazo.Internet.Url.Launch(BASE_URL + DeviceName + "contact");
        }
    }
}
