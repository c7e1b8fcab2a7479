/*
 * Contracts for a report element settings editor, set up by Initialize with a setting key, display
 * text and default rows, and for the row setup it takes: a row limit, a sort mode and a list of
 * fixed rows.
 */
using System.Collections.Generic;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    public interface ISpeechReportElementSettingEditorDefinition
        : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit, string displayName, string description, ISpeechTableRowsConfiguration defaultRowConfig);
    }

    public interface ISpeechTableRowsConfiguration
    {
        int MaxRows { get; set; }
        RowSortingType RowSorting { get; set; }
        List<SpeechTableRow> FixRows { get; set; }
    }
}
