/*
 * Copies any command-line arguments into the application-wide Properties under "Files" before
 * normal startup continues.
 */
using System.Windows;

namespace NorvoVex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args != null)
            {
                Properties["Files"] = e.Args;
            }
            base.OnStartup(e);
        }
    }
}
