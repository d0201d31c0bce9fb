using System.Windows;
using System.Windows.Controls;
using Framework;
using Zalvazo.CustomArgs;
using Zalvazo.ProfileEvents;

namespace Zalvazo.Branding.ProFlightCombat {
	/// <summary>
	/// Interaction logic for LanguageSelection.xaml
	/// </summary>
	public partial class LanguageSelection : UserControl {
		#region CLASS DATA MEMBERS
		/// <summary>
		/// Bubbling events let a parent react when the flag panel is shown or hidden.
		/// </summary>
		public static readonly RoutedEvent LanguageSelectionOpenEvent = EventManager.RegisterRoutedEvent("LanguageSelectionOpen",
			RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LanguageSelection));
		public event RoutedEventHandler LanguageSelectionOpened {
			add { AddHandler(LanguageSelectionOpenEvent, value); }
			remove { RemoveHandler(LanguageSelectionOpenEvent, value); }
		}

		public static readonly RoutedEvent LanguageSelectionClosedEvent = EventManager.RegisterRoutedEvent("LanguageSelectionClosed",
			RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LanguageSelection));
		public event RoutedEventHandler LanguageSelectionClosed {
			add { AddHandler(LanguageSelectionClosedEvent, value); }
			remove { RemoveHandler(LanguageSelectionClosedEvent, value); }
		}
		#endregion CLASS DATA MEMBERS

		#region construction
		public LanguageSelection() {
			InitializeComponent();
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Handlers are attached here rather than in the constructor; the checkbox's Checked and
		/// Unchecked drive both the XAML storyboards and these routed events.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			w_langguageCheckBox.Checked += Event_LangguageCheckBox_Checked;
			w_langguageCheckBox.Unchecked += Event_LangguageCheckBox_Unchecked;
			EventsInstance.Events.LanguageChanged.Register(Event_Language_Changed);
		}
		#endregion Overrides
		#region Public Methods
		public void ApplyLocalizationStrings() {
			w_languageSelectGrid.ApplyLocalizationStrings();
		}
		/// <summary>
		/// Setting IsChecked fires the Checked or Unchecked handler, which raises the open or closed event.
		/// </summary>
		public void Open() {
			w_langguageCheckBox.IsChecked = true;
		}
		public void Close() {
			w_langguageCheckBox.IsChecked = false;
		}
		#endregion Public Methods

		#region Event Handlers
		private void RaiseLanguageSelectionOpenEvent() {
			RoutedEventArgs newEventArgs = new RoutedEventArgs(LanguageSelectionOpenEvent);
			RaiseEvent(newEventArgs);
		}
		private void RaiseLanguageSelectionClosedEvent() {
			RoutedEventArgs newEventArgs = new RoutedEventArgs(LanguageSelectionClosedEvent);
			RaiseEvent(newEventArgs);
		}
		/// <summary>
		/// After a language is picked, the panel closes only if it was open; the Unchecked handler then
		/// raises the closed event, so none is raised for an already closed panel.
		/// </summary>
		private void Event_Language_Changed(NoArgs args) {
			if (w_langguageCheckBox.IsChecked == true) {
				w_langguageCheckBox.IsChecked = false;
			}
		}
		private void Event_LangguageCheckBox_Unchecked(object sender, RoutedEventArgs e) {
			RaiseLanguageSelectionClosedEvent();
		}
		private void Event_LangguageCheckBox_Checked(object sender, RoutedEventArgs e) {
			RaiseLanguageSelectionOpenEvent();
		}
		#endregion Event Handlers
	}
}
