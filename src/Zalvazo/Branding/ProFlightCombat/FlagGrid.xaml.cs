/*
 * Lets the user pick the interface language from a panel of radio buttons whose Tag holds a
 * culture name. OnApplyTemplate subscribes to the shared language-changed event, checks the button
 * matching the current UI culture and gives each button its culture's native name as a tooltip. A
 * click sets the culture and broadcasts the change, which returns through Event_Language_Changed
 * so GetLanguage re-checks the matching button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Windows.Markup;
using Framework;
using Zalvazo.CustomArgs;
using Zalvazo.ProfileEvents;
using Pr0fileEditorForms;
using Zalvazo.Localization;
namespace Zalvazo.Branding.ProFlightCombat {
	public partial class FlagGrid : UserControl {
		#region construction
		public FlagGrid() {
			InitializeComponent();
		}
		#endregion
		#region Overrides
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			EventsInstance.Events.LanguageChanged.Register(Event_Language_Changed);
			GetLanguage();
			SetToolTips();
		}
		#endregion Overrides
		#region Public Methods
		public void ApplyLocalizationStrings() {
			w_languageLabel.Content = Localize.SelectLanguage.ToUpper() + " //";
		}
		#endregion Public Methods
		#region Private Helper Methods
		private void SetLanguage(CultureInfo culture) {
			Zalvazo.Localization.Language.SetCulture(culture, true);
			EventsInstance.Events.LanguageChanged.Broadcast(new NoArgs());
		}
		private void SetToolTips() {
			var currentCulture = CultureInfo.CurrentUICulture;
			foreach (FrameworkElement elem in w_flagPanel.Children) {
				var l_cultureName = elem.Tag as string;
				if (null != l_cultureName) {
					var culture = new CultureInfo(l_cultureName);
					var btn = elem as LanguageRadioButton;
					if (null != btn) {
						btn.ToolTip = culture.NativeName.ToUpper();
					}
				}
			}
		}
		private void GetLanguage() {
			var cultureName = CultureInfo.CurrentUICulture.Name;
			foreach (FrameworkElement elem in w_flagPanel.Children) {
				var l_cultureName = elem.Tag as string;
				// Tags are compared to the full culture name ignoring case, so a current culture
				// of "de-DE" matches a Tag "de-de" but not "de"; with no match the checked button
				// is left as it was.
				if (null != l_cultureName && 0 == String.Compare(l_cultureName, cultureName, StringComparison.InvariantCultureIgnoreCase)) {
					var btn = elem as LanguageRadioButton;
					if (null != btn) {
						btn.IsChecked = true;
						break;
					}
				}
			}
		}
		private void Event_Language_Click(object sender, RoutedEventArgs e) {
			var elem = sender as FrameworkElement;
			// The clicked element's Tag must hold a name that CultureInfo accepts; otherwise the
			// constructor throws before any culture is set.
			SetLanguage(new CultureInfo(elem.Tag as string));
		}
		private void Event_Language_Changed(NoArgs args) {
			GetLanguage();
		}
		#endregion Private Helper Methods
	}
}
