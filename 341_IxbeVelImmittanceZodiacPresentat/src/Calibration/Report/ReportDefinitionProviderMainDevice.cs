/*
 * Defines a generic base that turns an element type string and a view model factory into a report
 * element provider, plus the main calibration report provider built on it. CreateElement asks the
 * factory for a new view model on every call.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using System.Collections.Generic;
	using Jalvetro.Framework.DI.Interface;
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

	public class ReportDefinitionProviderBase<VM> : IReportElementDefinitionProvider
		where VM : IReportElement, IDependency
	{
		private readonly string _elementTypeName;
		private readonly IObjectFactory<VM> _factory;

		public ReportDefinitionProviderBase(string elementTypeName,
			IObjectFactory<VM> factory)
		{
			this._elementTypeName = elementTypeName;
			this._factory = factory;
		}

		public string ElementType => this._elementTypeName;

		public IReportElement CreateElement()
		{
			return (IReportElement)this._factory.CreateInstance();
		}

		/// <summary>
		/// Each call returns a new list with one definition named CalibrationCertificate, tagged
		/// Calibration, that uses the element type both as its type and in its settings.
		/// </summary>
		public IEnumerable<ReportElementDefinition> GetDefinitions()
		{
			return new List<ReportElementDefinition>(
				new[]
				{
					new ReportElementDefinition("CalibrationCertificate",
						this.ElementType,
						new ReportElementSettingsVO(this.ElementType, 1),
						new List<string>
						{
							"Calibration"
						})
				});
		}

		/// <summary>
		/// Always accepts the definition and leaves the settings untouched.
		/// </summary>
		public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
		{
			return true;
		}
	}

	/// <summary>
	/// Report definition for main cal device.
	/// </summary>
	[RegisterType(typeof(IReportElementDefinitionProvider))]
	[RegisterType(typeof(IMultipageElementDefinitionProvider))]
	public class ReportDefinitionProviderMainDevice : ReportDefinitionProviderBase<CalibrationReportVM>, IMultipageElementDefinitionProvider
	{
		/// <summary>
		/// Also registered as a multipage provider; the CalibrationReportVM it creates builds its
		/// own child pages.
		/// </summary>
		public ReportDefinitionProviderMainDevice(IObjectFactory<CalibrationReportVM> factory)
			: base("IxbeVel.Immittance.Zodiac.Calibration.MainPages", factory)
		{
		}
	}
}
