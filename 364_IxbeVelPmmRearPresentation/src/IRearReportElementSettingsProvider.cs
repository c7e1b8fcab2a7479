/*
 * Declares lookups that each return a report-element settings editor definition for a
 * caller-supplied setting key, one lookup per kind of rear setting, plus a formatter that turns an
 * integer range and an automatic flag into text.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Pmm.RearPresentation
{
	public interface IRearReportElementSettingsProvider : IGlobalSingletonDependency
	{
		IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey);

		/// <summary>
		/// The three range getters share one signature, so the interface alone does not say which
		/// range each editor edits.
		/// </summary>
		IReportElementSettingsEditorDefinition GetGainRangeReportElementSetting(string settingKey);
		IReportElementSettingsEditorDefinition GetHlRangeReportElementSetting(string settingKey);
		IReportElementSettingsEditorDefinition GetSplRangeReportElementSetting(string settingKey);

		IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey);
		IReportElementSettingsEditorDefinition GetScaleReportElementSetting(string settingKey);
		IReportElementSettingsEditorDefinition GetCurveStyleReportElementSetting(string settingKey);
		IReportElementSettingsEditorDefinition GetCompressionRatioSetting(string settingKey);
		IReportElementSettingsEditorDefinition GetFittingModeElementSetting(string settingKey);

		/// <summary>
		/// The implementation sets the text; the interface does not enforce that lower is at most
		/// higher.
		/// </summary>
		string GetRangeString(int lower, int higher, bool isAutomatic);
	}



}
