/*
 * Code-behind for the tinnitus evaluation table user control; it only loads its XAML-defined
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using NorsaVel.WpfMvvm;


namespace IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable
{
    /// <summary>
    /// Interaction logic for TinnitusEvalutionTable.xaml
    /// </summary>
    public partial class TinnitusEvalutionTable : UserControl
    {
        public TinnitusEvalutionTable()
        {
            InitializeComponent();
        }
    }
}
