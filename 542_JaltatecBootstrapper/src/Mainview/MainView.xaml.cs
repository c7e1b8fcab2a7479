/*
 * Shows the installer's main window, setting the given MainViewModel as data context before the
 * XAML loads so that bindings resolve at once.
 */
using System.Windows;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        public MainView(MainViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
