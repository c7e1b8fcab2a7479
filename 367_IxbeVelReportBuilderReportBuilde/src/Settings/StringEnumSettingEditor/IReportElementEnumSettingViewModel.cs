/*
 * Declares an editor view model for a setting whose value is one of a fixed list of
 * EnumSettingValueVO entries. Initialize binds it to a setting key with a display name, a
 * description and a default, and takes the valid values as params. The second overload also takes
 * isWysWygSetting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.StringEnumSettingEditor
{
    public interface IReportElementEnumSettingViewModel : IReportElementSettingsEditorViewModel, IDependency
    {
        void Initialize(string settingKey, string displayName, string description, EnumSettingValueVO defaultValue, params EnumSettingValueVO[] validValues);
        void Initialize(string settingKey, string displayName, string description, EnumSettingValueVO defaultValue, bool isWysWygSetting, params EnumSettingValueVO[] validValues);
    }
}
