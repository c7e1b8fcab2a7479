using System.ComponentModel;
using System.Windows;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace Jalvetro.Applications.OtoDocs
{
    /// <summary>
    /// The viewer's main window: the ribbon of its view model above the view model's content; it
    /// closes only when the view model allows (which asks to save an edited template).
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly IRibbonMainWindowViewModel _viewModel;

        public MainWindow(IRibbonMainWindowViewModel viewModel)
        {
            _viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !_viewModel.CanWindowClose();
            base.OnClosing(e);
        }
    }
}
