/*
 * Displays the help file in the window's browser control once the window has loaded, so HelpFile
 * must be set before it loads.
 */
using System.Windows;

namespace IxbeVel.Common.HelpProvider
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        public string HelpFile { get; set; }

        public HelpWindow()
        {
            InitializeComponent();
            Loaded += HelpWindow_Loaded;
        }

        private void HelpWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // If HelpFile is unset or empty, the browser stays blank.
            if (!string.IsNullOrEmpty(HelpFile))
            {
                wbHelpBrowser.Navigate(HelpFile);
            }
        }
    }
}
