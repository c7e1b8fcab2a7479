/*
 * A dialog window whose data context is a NameDialogViewModel that callers fill and read back. OK
 * sets DialogResult to true, which closes a modal dialog.
 */
namespace NorvoVex.View
{
    using System.Windows;
    using NorvoVex.ViewModel;

    /// <summary>
    /// Interaction logic for NameDialog.xaml
    /// </summary>
    public partial class NameDialog : Window
    {
        public NameDialog()
        {
            ViewModel = new NameDialogViewModel();
            DataContext = ViewModel;
            InitializeComponent();
        }

        public NameDialogViewModel ViewModel { get; private set; }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
