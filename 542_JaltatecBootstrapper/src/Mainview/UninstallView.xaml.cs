/*
 * A window that takes a MainViewModel as its DataContext. Initialize forwards to the view model's
 * Initialize when one is present, and returns the window so calls can be chained.
 */
using System.Windows;

using System.Windows.Media;
using Unity;


namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for UninstallView.xaml
    /// </summary>
    public partial class UninstallView : Window
    {
        /// <summary>
        /// With this constructor DataContext stays null, so Initialize does nothing and GetVm
        /// returns null.
        /// </summary>
        public UninstallView()
            : this(null)
        {
            PossiblyWaitForDebugger();
        }

        public UninstallView(MainViewModel viewModel)
        {
            PossiblyWaitForDebugger();
            DataContext = viewModel;
            InitializeComponent();
            FontFamily = new FontFamily("Microsoft Sans Serif");
        }
        private void PossiblyWaitForDebugger()
        {
        }

        public UninstallView Initialize()
        {
            (DataContext as MainViewModel)?.Initialize();

            return this;
        }

        internal MainViewModel GetVm()
        {
            return DataContext as MainViewModel;
        }

  
    }
}
