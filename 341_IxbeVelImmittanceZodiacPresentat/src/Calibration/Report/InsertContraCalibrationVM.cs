namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.Immittance.DeviceValues.Interface;
	using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

	/// <summary>
	/// View model for Insert Contra Reflex calibration
	/// </summary>
	[RegisterResource("Calibration\\Report\\ReportResources.xaml")]
	[RegisterType(typeof(IInsertContraCalibrationVM))]
	public class InsertContraCalibrationVM : ReflexContraCalibrationVM, IInsertContraCalibrationVM
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InsertContraCalibrationVM"/> class.
		/// </summary>
		/// <param name="repository">Interface for retriving calibration data</param>
		/// <param name="deviceDetailsProvider">Provides details of the device itself</param>
		public InsertContraCalibrationVM(
			ICalibrationModelRepository repository,
			IDeviceDetailsProvider      deviceDetailsProvider
		) : base(GetReadModel(repository), deviceDetailsProvider, true)
		{
			// Passing true selects the insert earphone. As a standalone page it numbers itself 1
			// of 1.
			this.Page = 1;
			this.Pages = 1;
			this.SinglePage = true;
		}
	}
}
