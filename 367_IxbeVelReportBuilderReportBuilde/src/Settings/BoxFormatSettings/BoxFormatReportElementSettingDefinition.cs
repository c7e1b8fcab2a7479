/*
 * Describes the box format settings element and provides its editor. It registers itself as the
 * editor definition for that element, and each GetSettingEditor call returns a new
 * ReportElementBoxFormatSettingViewModel.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.BoxFormatSettings
{
	[RegisterType(typeof(IReportElementSettingsProvider))]
	public class BoxFormatReportElementSettingDefinition : IReportElementSettingsEditorDefinition, IReportElementSettingsProvider
	{
		/// <summary>
		/// BoxFormatSettings stamps these same values onto the settings objects it creates, so they
		/// must match the ones reported here.
		/// </summary>
		public const String BOXFORMAT_SETTINGS_ELEMENT_TYPE = "IxbeVel.ReportBuilder.ReportBuilder.Settings.BoxFormatSettings";
		public const Int32 BOXFORMAT_SETTINGS_VERSION = 1;

		public String ElementType { get { return BOXFORMAT_SETTINGS_ELEMENT_TYPE; } }
		public Int32 ElementVersion { get { return BOXFORMAT_SETTINGS_VERSION; } }

		public IReportElementSettingsEditorViewModel GetSettingEditor()
		{
			return new ReportElementBoxFormatSettingViewModel();
		}

		/// <summary>
		/// Passes itself to the registrator, which is possible because this class is also the
		/// editor definition.
		/// </summary>
		public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
		{
			editorDefinitionRegistrator.RegisterSettingsEditor(this);
		}
	}
}
