namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using NorsaVel.MeasureControls;

	/// <summary>
	/// Interaction logic for CalibrationReportView.xaml
	/// </summary>
	public partial class CalibrationReportView : MeasureControl
	{
		/// <summary>
		/// Code-behind only loads the XAML layout; the bound view model supplies all content.
		/// </summary>
		public CalibrationReportView()
		{
			InitializeComponent();
		}
	}
}
