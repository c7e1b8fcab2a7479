/*
 * Code-behind for the ANL result table; it loads the layout and turns a context-menu delete click
 * into the view model's delete command.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.UI.AudiometerPanel;

namespace BriteMex.Plugin.Aud.UI.ANL
{
    /// <summary>
    /// Interaction logic for ANLResultTable.xaml
    /// </summary>
    public partial class ANLResultTable : MeasureControl.MeasureControl
    {
        public ANLResultTable()
        {
            InitializeComponent();
        }

        private ANLResultTableVM VM
        {
            // DataContext must be an ANLResultTableVM, or the cast throws.
            get { return (ANLResultTableVM)DataContext; }
        }
        void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var mi = sender as FrameworkElement;
            if (mi == null)
                return;
            // The row is the clicked element's DataContext; if that is not an ANLResult, null is
            // passed to the command.
            var row = mi.DataContext as ANLResult;
            VM.DeleteRowCommand.Execute(row);
        }
    }
}
