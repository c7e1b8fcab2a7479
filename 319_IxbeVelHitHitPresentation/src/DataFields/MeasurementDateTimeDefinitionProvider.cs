/*
 * Describes a date-time data field for report building. It publishes one field definition with its
 * default settings, hands out factory-built field values, and registers an editor for choosing
 * which ear the field shows. GetDefaultSettings and GetEarSettingEditor both use the string
 * setting key "Ear", and both make Right the default, so a new field and its editor start out the
 * same. All user-visible texts come from the nested Lang class, which throws rather than returning
 * null when a resource key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using StringResources = IxbeVel.Hit.HitPresentation.StringResources;

namespace IxbeVel.Hit.HitPresentation.DataFields
{
    [GenerateLangText("DisplayName", "HIT Measurement Data Time")]
    [GenerateLangText("Tag", "HIT")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [RegisterType(typeof(IDataFieldDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class MeasurementDateTimeDefinitionProvider: IDataFieldDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        /// <summary>
        /// The same type and version go into both the field definition and the default settings, so
        /// the two always describe the same element.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DataFields.MeasurementDateTime";
        private const int ELEMENT_VERSION = 1;
        private readonly IObjectFactory<IMeasurementDateTimeDataField> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        public string ElementType => ELEMENT_TYPE;
        public int ElementVersion => ELEMENT_VERSION;
        /// <summary>
        /// Provides localised labels for Ear values from the shared StringResources type; it is
        /// used only for the editor's choice labels.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));
        public MeasurementDateTimeDefinitionProvider(IObjectFactory<IMeasurementDateTimeDataField> factory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory)
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
        }

        public IEnumerable<DataFieldDefinition> GetDefinitions()
        {
            // The tag list holds exactly one entry, the localised Tag text.
            var tags = new List<string>{Lang.Tag()};
            return new List<DataFieldDefinition>
            {
                new DataFieldDefinition(
                    Lang.DisplayName(),
                    ELEMENT_TYPE,
                    GetDefaultSettings(),
                    FormattingType.Datetime,
                    tags)
            };
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The defaults carry type and version, and set "Ear" to the enum name "Right"; this
            // key must match the one passed to editor.Initialize in GetEarSettingEditor.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("Ear", Ear.Right.ToString());
        }

        public IDataFieldValue GetDataFieldValue()
        {
            // The factory is asked for a value on every call, and this provider keeps no reference
            // to the result.
            return _factory.CreateInstance();
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var editor = _enumSettingEditorFactory.CreateInstance();
            // Each choice pairs the stored enum name (Ear.Right.ToString() gives "Right") with a
            // localised label; Right is listed first, so enumValues.First() gives the same default
            // as GetDefaultSettings.
            var enumValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Right.ToString(), _earEnumResourceProvider.GetString(Ear.Right)),
                new EnumSettingValueVO(Ear.Left.ToString(), _earEnumResourceProvider.GetString(Ear.Left))
            };

            editor.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), enumValues.First(), false, enumValues.ToArray());
            return editor;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Hit.HitPresentation.DataFields.MeasurementDateTimeDefinitionProvider",
                typeof(MeasurementDateTimeDefinitionProvider).Assembly);

            public static string DisplayName() => GetString("DisplayName");
            public static string Tag() => GetString("Tag");
            public static string EarStateDisplayName() => GetString("EarStateDisplayName");
            public static string EarStateDescription() => GetString("EarStateDescription");

            private static string GetString(string key)
            {
                // ResourceManager.GetString returns null when the key is absent, so the check
                // turns a missing translation into an InvalidOperationException that names the
                // key, instead of an empty label.
                var value = _rm.GetString(key);
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return value;
            }
        }
    }
}
