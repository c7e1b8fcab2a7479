/*
 * Describes one report data field that puts a single measurement value into a report, chosen by
 * ear, transducer, level type and frequency. GetDefinitions publishes the field with its default
 * settings. RegisterSettingsEditors supplies the four editors a user changes those settings with.
 * GetDataFieldValue creates the object that produces the value. The public key constants tie these
 * together: each key names both a default setting and the editor that edits it. Display texts come
 * from the nested Lang class, which reads the assembly's resources and throws when a key is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.TonePresentation.ReportElementDefinition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.DataFields.MeasurementDataField
{
    /// <summary>
    /// IDataFieldDefinitionProvider for MeasurementDataField, which is a data field into which the user can select a frequency and an ear,
    /// and select a transducer type and level type in order to get the corresponding value into a report 
    /// </summary>
    [RegisterType(typeof(IDataFieldDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("DataFieldName", "Audiogram values")]
    [GenerateLangText("Frequency", "Frequency")]
    [GenerateLangText("FrequencyDescription", "Enter the frequency you wish to retrieve data from.")]
    [GenerateLangText("LevelTypeDisplayName", "Measurement Test Type")]
    [GenerateLangText("LevelTypeDescription", "Choose which measurement test type to show data for.")]
    [GenerateLangText("Threshold", "Threshold")]
    [GenerateLangText("MCL", "MCL")]
    [GenerateLangText("UCL", "UCL")]
    [GenerateLangText("MaskingLevel", "Masking Level")]
    [GenerateLangText("MeasurementDataFieldTag_Audiometry", "Audiometry Tone")]
    public class MeasurementDataFieldDefinitionProvider : IDataFieldDefinitionProvider
    {
        #region memeber variables
#pragma warning disable 649
        /// <summary>
        /// Creates a new value object on each GetDataFieldValue call; it is set only by the
        /// constructor.
        /// </summary>
        IObjectFactory<IMeasurementDataFieldValue> _factory;
        /// <summary>
        /// Stamped into the default settings together with ElementType and also exposed as
        /// ElementVersion, so both always carry the same number.
        /// </summary>
        private static readonly int _settingsVersion = 1;
        /// <summary>
        /// Keys under which the field's settings are stored. Each key is used in both
        /// GetDefaultSettings and RegisterSettingsEditors, so renaming it in only one place would
        /// leave an editor with no matching default value. The transducer choice is stored under
        /// "Conductor".
        /// </summary>
        public const string EARSTATE_SETTING_KEY = "EarState";
        public const string TRANSDUCERTYPE_SETTING_KEY = "Conductor";
        public const string LEVELTYPE_SETTING_KEY = "LevelType";
        public const string FREQUENCY_SETTING_KEY = "Frequency";   
        /// <summary>
        /// Identifies this data field type both in its published definition and in its default
        /// settings.
        /// </summary>
        private const string _type = "JalvetroTonePresentation.DataFields.MeasurementDataField";
        private IToneReportElementSettingsProvider _toneReportElementSettingsProvider;
        /// <summary>
        /// A single injected instance that is re-initialized and registered again on every
        /// RegisterSettingsEditors call, unlike the level-type editor, which is created anew each
        /// time.
        /// </summary>
        private IDoubleSettingEditorDefinition _frequencyDefinitionsEditor;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
#pragma warning restore 649
        #endregion

        /// <summary>
        /// The Measurement data field type
        /// </summary>
        public string ElementType => _type;
        /// <summary>
        /// the version of the idefinitionprovider
        /// </summary>
        public int ElementVersion => _settingsVersion;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="factory">The datafieldvalue</param>
        public MeasurementDataFieldDefinitionProvider(IObjectFactory<IMeasurementDataFieldValue> factory, 
            IToneReportElementSettingsProvider toneReportElementSettingsProvider, 
            IDoubleSettingEditorDefinition frequencyDefinitionEditor,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory)
        {
            _factory = factory;
            _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
            _frequencyDefinitionsEditor = frequencyDefinitionEditor;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
        }

        /// <summary>
        /// Every call returns a new instance from the factory, so no value state carries over
        /// between report fields.
        /// </summary>
        public IDataFieldValue GetDataFieldValue()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Gets the Datafield Defintion for Measurmentdatafield.
        /// </summary>
        /// <returns>The DataBfield definition.</returns>
        public IEnumerable<DataFieldDefinition> GetDefinitions()
        {
            var audiometryTag = new List<string> { Lang.MeasurementDataFieldTag_Audiometry() };
            // Default settings are built anew on each call, so separate definitions never share
            // one settings object.
            var measurementDataDefinition = new DataFieldDefinition(displayName: Lang.DataFieldName(), dataFieldType: ElementType, defaultSettings: GetDefaultSettings(), formattingType: FormattingType.FormatString, tags: audiometryTag);
            return new List<DataFieldDefinition> { measurementDataDefinition };
        }

        /// <summary>
        /// register editors for Audiometry Tone data fields
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The ear and transducer editors come ready-made from the shared tone settings
            // provider; only the key is passed in, and it must match the key used in
            // GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(_toneReportElementSettingsProvider.GetEarStateReportElementSetting(EARSTATE_SETTING_KEY));
            editorDefinitionRegistrator.RegisterSettingsEditor(_toneReportElementSettingsProvider.GetTransducerReportElementSetting(TRANSDUCERTYPE_SETTING_KEY));

            var levelTypesEditor = GetLevelTypeSettingEditorDefinition();
            editorDefinitionRegistrator.RegisterSettingsEditor(levelTypesEditor);

            // The 500 passed here is the same frequency that GetDefaultSettings stores, so the
            // editor's default and the stored default agree.
            _frequencyDefinitionsEditor.Initialize(FREQUENCY_SETTING_KEY, Lang.Frequency(), Lang.FrequencyDescription(), 500, -30, 25000);
            editorDefinitionRegistrator.RegisterSettingsEditor(_frequencyDefinitionsEditor);
        }

        /// <summary>
        /// Build the levelTypeEditor 
        /// </summary>
        private IStringAsEnumSettingEditorDefinition GetLevelTypeSettingEditorDefinition()
        {
            var keystring = Lang.LevelTypeDisplayName();
            var description = Lang.LevelTypeDescription();
            var editorItems = new List<EnumSettingValueVO>();
            // Threshold is kept in a variable because it is both the first choice and the editor's
            // default. Each item's value is the enum name, for example "MCL", which is what gets
            // stored; its display text is localized separately.
            var threshold = new EnumSettingValueVO(MeasurementDataFieldValue.MeasurementLevelType.Threshold.ToString(), Lang.Threshold());
            editorItems.Add(threshold);
            editorItems.Add(new EnumSettingValueVO(MeasurementDataFieldValue.MeasurementLevelType.MCL.ToString(), Lang.MCL()));
            editorItems.Add(new EnumSettingValueVO(MeasurementDataFieldValue.MeasurementLevelType.UCL.ToString(), Lang.UCL()));
            editorItems.Add(new EnumSettingValueVO(MeasurementDataFieldValue.MeasurementLevelType.MaskingLevel.ToString(), Lang.MaskingLevel()));
            // Builds a new editor on each call, keyed by LEVELTYPE_SETTING_KEY, with Threshold as
            // the default and the items in the order Threshold, MCL, UCL, MaskingLevel.
            var enumSettingEditor = _enumSettingDefinitionFactory.CreateInstance();
            enumSettingEditor.Initialize(LEVELTYPE_SETTING_KEY, keystring, description, threshold, editorItems.ToArray());
            return enumSettingEditor;
        }

        /// <summary>
        /// Builds the Report Element Settings Vo.
        /// </summary>
        /// <returns>The settings vo.</returns>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Defaults are right ear, ER3A transducer, Threshold level type and frequency 500.
            // Enum values are stored as their names through ToString, and the chained setter calls
            // build the whole object in one expression.
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
                .SetStringSetting(EARSTATE_SETTING_KEY, Ears.Right.ToString())
                .SetStringSetting(TRANSDUCERTYPE_SETTING_KEY, TransducerType.ER3A.ToString())
                .SetStringSetting(LEVELTYPE_SETTING_KEY, LevelType.Threshold.ToString())
                .SetDoubleSetting(FREQUENCY_SETTING_KEY, 500);
        }

        /// <summary>
        /// Holds the localized texts, with one accessor per resource key declared in the class
        /// attributes. Each call performs a fresh lookup through GetString.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DataFieldName() => GetString("DataFieldName");

            public static string Frequency() => GetString("Frequency");

            public static string FrequencyDescription() => GetString("FrequencyDescription");

            public static string LevelTypeDisplayName() => GetString("LevelTypeDisplayName");

            public static string LevelTypeDescription() => GetString("LevelTypeDescription");

            public static string Threshold() => GetString("Threshold");

            public static string MCL() => GetString("MCL");

            public static string UCL() => GetString("UCL");

            public static string MaskingLevel() => GetString("MaskingLevel");

            public static string MeasurementDataFieldTag_Audiometry() => GetString("MeasurementDataFieldTag_Audiometry");

            private static string GetString(string key)
            {
                // ResourceManager.GetString looks the key up for the current UI culture and
                // returns null when the key is not found.
                var text = _rm.GetString(key);
                // When a key is missing, this throws an InvalidOperationException that names the
                // key, instead of passing null text into a definition or editor.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// The resource base name is the outer class's full name, and the resources are read
            /// from that class's assembly. The manager is created when Lang is first used.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.DataFields.MeasurementDataField.MeasurementDataFieldDefinitionProvider", typeof(MeasurementDataFieldDefinitionProvider).Assembly);
        }
    }
}
