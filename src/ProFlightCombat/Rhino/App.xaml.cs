/*
 * Once the base startup has run, the application creates and shows its main window.
 */
using System.Windows;

namespace ProFlightCombat.Rhino
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // No reference is kept here; the application's window list holds the window while it
            // is open.
            new MainWindow().Show();
        }
    }
}
