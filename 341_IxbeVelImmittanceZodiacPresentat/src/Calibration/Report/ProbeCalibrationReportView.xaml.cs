namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	/// <summary>
	/// Interaction logic for ProbeCalibrationReportView.xaml
	/// </summary>
	public partial class ProbeCalibrationReportView
	{
		/// <summary>
		/// Code-behind only loads the XAML layout for the probe calibration page.
		/// </summary>
		public ProbeCalibrationReportView()
		{
			InitializeComponent();
		}
	}
}
