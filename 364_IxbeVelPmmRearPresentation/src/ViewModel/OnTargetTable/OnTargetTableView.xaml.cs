/*
 * Code-behind for the on-target table user control. The constructor only builds the element tree
 * defined in XAML, through InitializeComponent, and the bound view model supplies all the data.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetTable
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OnTargetTableView.xaml
    /// </summary>
    public partial class OnTargetTableView : UserControl
    {
        public OnTargetTableView()
        {
            this.InitializeComponent();
        }

        private void UniformGridLoaded(object sender, RoutedEventArgs e)
        {            
                    }
    }
}
