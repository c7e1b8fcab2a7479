/*
 * Report-element definition provider for the dynamic speech table, registered in the DI container
 * both as an element definition provider and as a settings provider. It supplies the element type
 * and settings version 2, and it creates the table view model through an injected factory. Its
 * default settings are a show-only-if-content flag set to false and a rows configuration holding
 * fourteen columns and ten fixed rows. RegisterSettingsEditors adds the base class editors, then a
 * rows editor initialised with the same column list. Localised texts come from the nested Lang
 * class, which reads strings from the assembly's resources by key and throws when a key is
 * missing.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableDynamic
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Audiometry.Interface;
    using static IxbeVel.Audiometry.Interface.Transducer;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
    using IxbeVel.Audiometry.SpeechPresentation.SettingEditor;
    using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableDynamic;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using Jalvetro.Tools.CustomTool.Interface;

    /// <summary>
    /// Each key named in these attributes is read back by the Lang method of the same name and is
    /// paired here with its English text.
    /// </summary>
    [GenerateLangText("SpeechTableFullTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("Display_Name", "Speech Table Dynamic")]
    [GenerateLangText("ShowIndex_DisplayName", "Show Row Index")]
    [GenerateLangText("ShowIndex_Description", "Shows Row Index in 1st Column")]
    [GenerateLangText("Curve_Tag", "Curve")]
    [GenerateLangText("Ear_Tag", "Ear")]
    [GenerateLangText("TestTypes_Tag", "Test")]
    [GenerateLangText("DB", "dB")]
    [GenerateLangText("Score_Tag", "Score")]
    [GenerateLangText("SNR_Tag", "SNR")]
    [GenerateLangText("Transducer_Tag", "Transducer")]
    [GenerateLangText("HearingAid_Tag", "Hearing aid")]
    [GenerateLangText("Info_Tag", "Info")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("SpeechReportElementSettingDisplayName", "Speech table rows configuration")]
    [GenerateLangText("SpeechReportElementSettingDescription", "Defines the content of each row. The configured row will be shown independent of whether it contains data or not.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SpeechTableDynamicDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Identifies this element's stored settings. SpeechTableDynamicSettingsMigrate1_2 repeats
        /// the same string, so both must change together.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.Speech.Presentation.ReportElementDefinition.SpeechTableFull";
        /// <summary>
        /// Version stamped on new settings; it equals the migrator's ToVersion, so settings saved
        /// at version 1 are brought to this one.
        /// </summary>
        private const int SETTING_VERSION = 2;

        #region Private Fields

        /// <summary>
        /// Creates the view model returned as the report element by CreateElement.
        /// </summary>
        private readonly IObjectFactory<ISpeechTableDynamicViewModel> _speechTableFullFactory;

        /// <summary>
        /// Creates the rows-configuration editor registered in RegisterSettingsEditors; each
        /// registration call takes a new instance.
        /// </summary>
        private readonly IObjectFactory<ISpeechReportElementSettingEditorDefinition>
            _speechTableFixRowSettingEditorDefinitionFactory;

        #endregion

        /// <summary>
        /// Typed access to the resource strings named in the GenerateLangText attributes. Each
        /// method looks its text up on every call, so ResourceManager resolves it for the current
        /// UI culture at that moment.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name equals this provider's full type name and is loaded from the
            /// provider's own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableDynamic.SpeechTableDynamicDefinitionProvider",
                typeof(SpeechTableDynamicDefinitionProvider).Assembly);

            public static string SpeechTableFullTag_Audiometry() => GetString(nameof(SpeechTableFullTag_Audiometry));

            public static string Display_Name() => GetString(nameof(Display_Name));

            public static string ShowIndex_DisplayName() => GetString(nameof(ShowIndex_DisplayName));

            public static string ShowIndex_Description() => GetString(nameof(ShowIndex_Description));

            public static string Curve_Tag() => GetString(nameof(Curve_Tag));

            public static string Ear_Tag() => GetString(nameof(Ear_Tag));

            public static string TestTypes_Tag() => GetString(nameof(TestTypes_Tag));

            public static string DB() => GetString(nameof(DB));

            public static string Score_Tag() => GetString(nameof(Score_Tag));

            public static string SNR_Tag() => GetString(nameof(SNR_Tag));

            public static string Transducer_Tag() => GetString(nameof(Transducer_Tag));

            public static string HearingAid_Tag() => GetString(nameof(HearingAid_Tag));

            public static string Info_Tag() => GetString(nameof(Info_Tag));

            public static string ShowOnlyDisplayName() => GetString(nameof(ShowOnlyDisplayName));

            public static string ShowOnlyDescription() => GetString(nameof(ShowOnlyDescription));

            public static string SpeechReportElementSettingDisplayName() => GetString(nameof(SpeechReportElementSettingDisplayName));

            public static string SpeechReportElementSettingDescription() => GetString(nameof(SpeechReportElementSettingDescription));

            /// <summary>
            /// A missing key throws instead of returning null, so a missing resource fails at its
            /// first use. For Display_Name and the show-only texts, that first use is the
            /// constructor.
            /// </summary>
            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }

        #region Constructor

        /// <remarks>
        /// Mandatory constructor with specific parameters
        /// - Will be mapped by IOC Container dynamically.
        /// </remarks>
        /// <param name="speechTableFullFactory"></param>
        public SpeechTableDynamicDefinitionProvider(
            IObjectFactory<ISpeechTableDynamicViewModel> speechTableFullFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<ISpeechReportElementSettingEditorDefinition> speechTableFixRowSettingEditorDefinitionFactory)
            : base(Lang.Display_Name(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            // The bool-editor factory and the show-only texts go to the base class; only the two
            // factories used by this class are kept.
            _speechTableFullFactory = speechTableFullFactory;
            _speechTableFixRowSettingEditorDefinitionFactory = speechTableFixRowSettingEditorDefinitionFactory;
        }

        #endregion Constructor

        #region IReportElementDefinitionProvider

        /// <summary>
        /// ElementType and ElementVersion stamp the settings object built in GetDefaultSettings.
        /// </summary>
        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => SETTING_VERSION;

        /// <inheritdoc />
        public override string Tag => Lang.SpeechTableFullTag_Audiometry();

        /// <inheritdoc />
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Builds new default settings on each call, so callers never share one settings
            // object.
            return GetDefaultSettings();
        }

        /// <inheritdoc />
        public override IReportElement CreateElement()
        {
            // Each call creates a new view model from the factory.
            return _speechTableFullFactory.CreateInstance();
        }

        /// <inheritdoc />
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Ignore ReportElementDefinition.IsConstrant. This element is always shown.
            return true;
        }

        /// <summary>
        /// Key of the boolean that GetDefaultSettings stores as false.
        /// </summary>
        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// Registers the base editors first, then one rows editor. Its initial value is a fresh
        /// rows configuration that holds only the default column list, with no fixed rows and
        /// default MaxRows.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Element itself
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // Built separately from GetDefaultSettings, so the editor and the default settings
            // never share one column collection.
            EditableColumnCollection visibleColumns = new EditableColumnCollection();
            InitializeVisibleColumnsCollection(visibleColumns);

            // Setting for SpeechTableRowsConfiguration

            var speechTableRowsDefinitionEditorDefinition = _speechTableFixRowSettingEditorDefinitionFactory.CreateInstance();

            // "SpeechTableWyswygSettingMode" is the setting key also used by GetDefaultSettings
            // and by the migrator, so the editor and the stored complex setting line up only while
            // all three use the same text.
            speechTableRowsDefinitionEditorDefinition.Initialize(
                "SpeechTableWyswygSettingMode", 
                Lang.SpeechReportElementSettingDisplayName(), 
                Lang.SpeechReportElementSettingDescription(),
                new SpeechTableRowsConfiguration
                {
                    EditableColumnCollection = visibleColumns
                });

            // Registered after the base editors, so in registration order the rows editor comes
            // after the show-only editor.
            editorDefinitionRegistrator.RegisterSettingsEditor(speechTableRowsDefinitionEditorDefinition);
        }

        /// <summary>
        /// Fourteen columns with display indices 1 to 14, in a fixed order. All are visible except
        /// StoreIndex, which is last and hidden. The migrator appends this same StoreIndex entry to
        /// version 1 settings, so the two must stay alike.
        /// </summary>
        private void InitializeVisibleColumnsCollection(EditableColumnCollection visibleColumns)
        {
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Index, true, 1));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Curve, true, 2));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.UnMasked, true, 3));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Masked, true, 4));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Ear, true, 5));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.TestType, true, 6));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.DB, true, 7));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Score, true, 8));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.CorrectScore, true, 9));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.SNR, true, 10));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Transducer, true, 11));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.HearingAid, true, 12));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.Stimulus, true, 13));
            visibleColumns.Add(CreateVisibleColumn(TableHeaders.StoreIndex, false, 14));
        }

        /// <summary>
        /// Thin wrapper around the VisibleColumn constructor, keeping the argument order of name,
        /// visibility and display index.
        /// </summary>
        private VisibleColumn CreateVisibleColumn(TableHeaders columnName, bool visibility, int displayIndex)
        {
            return new VisibleColumn(columnName, visibility, displayIndex);
        }

        #endregion IReportElementDefinitionProvider

        #region Private Methods

        /// <summary>
        /// Each call builds its own column list and rows, so returned settings share no collections
        /// with earlier results.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            EditableColumnCollection visibleColumns = new EditableColumnCollection();
            InitializeVisibleColumnsCollection(visibleColumns);

            // The rows come first; the column list is then attached to the same configuration
            // object before it is stored.
            var settingForSpeechTableRows = CreateDefaultRows();
            settingForSpeechTableRows.EditableColumnCollection = visibleColumns;

            // The show-only-if-content boolean is set to false; the rows configuration is a complex XML setting.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetBooleanSetting(SettingKey, false)
                .SetComplexXmlSetting("SpeechTableWyswygSettingMode", settingForSpeechTableRows);
        }

        /// <summary>
        /// Ten fixed rows: a right and a left row for each of SingularTest, ComparisonTest, UCL,
        /// MCL and StenBergTest, in that order, matching MaxRows of 10. Every row is not in noise,
        /// unaided, has no transducer and uses ImportantKeywords stimuli. Rows are sorted by
        /// BeginStimulus.
        /// </summary>
        private static SpeechTableRowsConfiguration CreateDefaultRows()
        {
            return new SpeechTableRowsConfiguration
            {
                MaxRows = 10,
                RowSorting = RowSortingType.BeginStimulus,
                FixRows =
                {
                    new SpeechTableRow
                    {
                        // Within each pair the rows differ only in TargetEar, and between pairs
                        // only in SpeechTestType.
                        TargetEar = Ears.Right,
                        SpeechTestType = SpeechTestType.SingularTest,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Left,
                        SpeechTestType = SpeechTestType.SingularTest,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Right,
                        SpeechTestType = SpeechTestType.ComparisonTest,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Left,
                        SpeechTestType = SpeechTestType.ComparisonTest,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Right,
                        SpeechTestType = SpeechTestType.UCL,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Left,
                        SpeechTestType = SpeechTestType.UCL,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Right,
                        SpeechTestType = SpeechTestType.MCL,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Left,
                        SpeechTestType = SpeechTestType.MCL,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Right,
                        SpeechTestType = SpeechTestType.StenBergTest,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    },
                    new SpeechTableRow
                    {
                        TargetEar = Ears.Left,
                        SpeechTestType = SpeechTestType.StenBergTest,
                        InNoise = false,
                        Transducer = TransducerType.None,
                        Aid = Aided.Unaided,
                        StimulusSource = SpeechTestStimulusSource.ImportantKeywords,
                    }
                }
            };
        }

        #endregion Private Methods
    }
}
