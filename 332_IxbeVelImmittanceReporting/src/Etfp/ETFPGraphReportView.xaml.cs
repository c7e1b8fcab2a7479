using NorsaVel.MeasureControls;


namespace IxbeVel.Immittance.Reporting.Etfp
{
    //View and ViewModel are kept in the same project against convention because of the way in which measure is calculated
    public partial class ETFPGraphReportView : MeasureControl
    {
        /// <summary>
        /// Only runs the XAML setup. The curve is drawn by the bound view model.
        /// </summary>
        public ETFPGraphReportView()
        {
            InitializeComponent();
        }
    }
}
