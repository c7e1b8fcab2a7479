/*
 * Code-behind for the ETFP opening table view; the constructor only loads its XAML-defined
 * content.
 */
using NorsaVel.MeasureControls;
using System.Windows;

namespace IxbeVel.Immittance.Reporting.Etfp
{
    public partial class ETFPOpeningTableView : MeasureControl
    {
        public ETFPOpeningTableView()
        {
            InitializeComponent();            
        }
    }
}
