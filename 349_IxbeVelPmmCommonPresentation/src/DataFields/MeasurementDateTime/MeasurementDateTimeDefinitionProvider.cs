/*
 * Supplies the report builder with one data field for a PMM measurement's date and time, plus the
 * ear and test-type settings that select which measurement it shows. GetDefinitions returns one
 * definition that is date-formatted, tagged, and carries default settings stamped with this
 * provider's element type and version. RegisterSettingsEditors adds two string-as-enum editors.
 * Their keys, "EarState" and "TestType", are the same keys GetDefaultSettings fills, and each
 * editor's first listed option equals that setting's default. GetDataFieldValue delegates to the
 * injected factory. All visible text comes through Lang, which reads localized strings from this
 * assembly's resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.CommonPresentation.DataFields.MeasurementDateTime
{
    /// <summary>
    /// The class is registered under both provider interfaces, so one class serves both definition
    /// lookup and settings-editor registration. Each GenerateLangText key is a resource key that
    /// Lang reads, paired with its default text.
    /// </summary>
    [RegisterType(typeof (IDataFieldDefinitionProvider))]
    [RegisterType(typeof (IReportElementSettingsProvider))]
    [GenerateLangText("Tag", "PMM")]
    [GenerateLangText("MeasurementDateTime_Name", "PMM Measurement Date Time")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("TestTypeDisplayName", "Test Type")]
    [GenerateLangText("TestTypeDescription", "Select Test type")]
    [GenerateLangText("Type_Recd", "RECD")]
    [GenerateLangText("Type_AidedResponse", "Aided Response")]
    [GenerateLangText("Type_FreeStyle", "Free Style")]
    [GenerateLangText("Type_NoiseReduction", "Noise Reduction")]
    public class MeasurementDateTimeDefinitionProvider : IDataFieldDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        /// <summary>
        /// ElementVersion exposes this value, and it is written into every default settings object,
        /// so settings built here carry version 1.
        /// </summary>
        private static readonly int _settingsVersion = 1;

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is this class's full name, so lookups go to resources in this assembly
            /// under that name.
            /// </summary>
            private static readonly ResourceManager _rm =
                new ResourceManager("IxbeVel.Pmm.CommonPresentation.DataFields.MeasurementDateTime.MeasurementDateTimeDefinitionProvider",
                    typeof (MeasurementDateTimeDefinitionProvider).Assembly);

            /// <summary>
            /// Every accessor follows one pattern: GetString returns null for an absent key, and
            /// that null becomes an InvalidOperationException naming the key, so null text never
            /// reaches a definition or editor.
            /// </summary>
            public static string Tag()
            {
                string value = _rm.GetString("Tag");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Tag");
                return value;
            }

            public static string MeasurementDateTime_Name()
            {
                string value = _rm.GetString("MeasurementDateTime_Name");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: MeasurementDateTime_Name");
                return value;
            }

            public static string EarStateDisplayName()
            {
                string value = _rm.GetString("EarStateDisplayName");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: EarStateDisplayName");
                return value;
            }

            public static string EarStateDescription()
            {
                string value = _rm.GetString("EarStateDescription");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: EarStateDescription");
                return value;
            }

            public static string Left()
            {
                string value = _rm.GetString("Left");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Left");
                return value;
            }

            public static string Right()
            {
                string value = _rm.GetString("Right");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Right");
                return value;
            }

            public static string TestTypeDisplayName()
            {
                string value = _rm.GetString("TestTypeDisplayName");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: TestTypeDisplayName");
                return value;
            }

            public static string TestTypeDescription()
            {
                string value = _rm.GetString("TestTypeDescription");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: TestTypeDescription");
                return value;
            }

            public static string Type_Recd()
            {
                string value = _rm.GetString("Type_Recd");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Type_Recd");
                return value;
            }

            public static string Type_AidedResponse()
            {
                string value = _rm.GetString("Type_AidedResponse");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Type_AidedResponse");
                return value;
            }

            public static string Type_FreeStyle()
            {
                string value = _rm.GetString("Type_FreeStyle");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Type_FreeStyle");
                return value;
            }

            public static string Type_NoiseReduction()
            {
                string value = _rm.GetString("Type_NoiseReduction");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: Type_NoiseReduction");
                return value;
            }
        }

        /// <summary>
        /// This value is returned as ElementType and stamped into the default settings, which ties
        /// stored settings to this provider.
        /// </summary>
        private const string _type = "IxbeVel.Pmm.CommonPresentation.DataFields.MeasurementDateTime";

        /// <summary>
        /// This factory produces the value object behind the data field and is called once per
        /// GetDataFieldValue call.
        /// </summary>
        private readonly IObjectFactory<IMeasurementDateTimeDataFieldValue> _factory;
        /// <summary>
        /// The factory is called once per editor, so the ear editor and the test-type editor each
        /// get a separate definition object.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorDefFactory;

        public MeasurementDateTimeDefinitionProvider(IObjectFactory<IMeasurementDateTimeDataFieldValue> factory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorDefFactory)
        {
            _factory = factory;
            _enumSettingEditorDefFactory = enumSettingEditorDefFactory;
        }

        public string ElementType
        {
            get { return _type; }
        }

        public int ElementVersion
        {
            get { return _settingsVersion; }
        }

        public IDataFieldValue GetDataFieldValue()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// The Lang lookups run on every call, so a missing resource shows up here as an
        /// InvalidOperationException. The single definition uses Date formatting and one localized
        /// tag.
        /// </summary>
        public IEnumerable<DataFieldDefinition> GetDefinitions()
        {
            List<string> tags = new List<string>();
            tags.Add(Lang.Tag());

            return new List<DataFieldDefinition>
            {
                new DataFieldDefinition(Lang.MeasurementDateTime_Name(), ElementType, GetDefaultSettings(), FormattingType.Date, tags)
            };
        }

        /// <summary>
        /// The ear editor is registered first, then the test-type editor. Both are built the same
        /// way and differ only in key, texts and options.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            RegisterEarSettingEditor(editorDefinitionRegistrator);
            RegisterTestTypeSettingEditor(editorDefinitionRegistrator);
        }

        private void RegisterTestTypeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Stored values are enum member names, for example "Recd". Measurement is shown as
            // "Aided Response" and listed first because valueList.First() becomes the editor's
            // default, which matches the TestType default in GetDefaultSettings.
            List<EnumSettingValueVO> valueList = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(TestType.Measurement.ToString(), Lang.Type_AidedResponse()),
                new EnumSettingValueVO(TestType.Recd.ToString(), Lang.Type_Recd()),
                new EnumSettingValueVO(TestType.FreeStyle.ToString(), Lang.Type_FreeStyle()),
                new EnumSettingValueVO(TestType.NoiseReduction.ToString(), Lang.Type_NoiseReduction())
            };

            IStringAsEnumSettingEditorDefinition enumSettingDefinition = _enumSettingEditorDefFactory.CreateInstance();

            // "TestType" must stay identical to the key that GetDefaultSettings writes. Otherwise
            // the editor and the stored default would point at different settings.
            enumSettingDefinition.Initialize("TestType", Lang.TestTypeDisplayName(), Lang.TestTypeDescription(), valueList.First(), valueList.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(enumSettingDefinition);
        }

        private void RegisterEarSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Left is listed first so that it becomes the editor default, which agrees with the
            // "EarState" default of Left in GetDefaultSettings.
            List<EnumSettingValueVO> valueList = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(Ear.Right.ToString(), Lang.Right())
            };

            IStringAsEnumSettingEditorDefinition enumSettingDefinition = _enumSettingEditorDefFactory.CreateInstance();

            // "EarState" must stay identical to the key used in GetDefaultSettings.
            enumSettingDefinition.Initialize("EarState", Lang.EarStateDisplayName(), Lang.EarStateDescription(), valueList.First(), valueList.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(enumSettingDefinition);
        }

        /// <summary>
        /// Each SetStringSetting result is assigned back to initialSetting, and the object returned
        /// at the end is the one that carries both settings.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            ReportElementSettingsVO initialSetting = new ReportElementSettingsVO(ElementType, ElementVersion);
            // Defaults are stored as enum names, here "Left" and then "Measurement". These are the
            // same strings the two editors list as their first options.
            initialSetting = initialSetting.SetStringSetting("EarState", Ear.Left.ToString());
            initialSetting = initialSetting.SetStringSetting("TestType", TestType.Measurement.ToString());
            return initialSetting;
        }
    }
}
