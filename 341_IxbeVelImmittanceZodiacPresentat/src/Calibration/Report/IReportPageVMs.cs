namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface.Register;

	// The calibration certificate's report pages, each made anew by its definition provider's factory.
	public interface ICalibrationReportVM : IDependency { }
	public interface IProbeCalibrationVM : IDependency { }
	public interface IDiagnosticProbeCalibrationVM : IProbeCalibrationVM { }
	public interface IQuickCheckProbeCalibrationVM : IProbeCalibrationVM { }
	public interface IReflexContraCalibrationVM : IDependency { }
	public interface IInsertContraCalibrationVM : IReflexContraCalibrationVM { }
	public interface ISupraContraCalibrationVM : IReflexContraCalibrationVM { }
}
