/*
 * Describes the WRS/SRS speech table report element and its settings. There are four yes/no
 * switches, one per WRS/SRS test, grouped in one bool editor, plus an aid choice among Unaided,
 * Aided1 and Aided2. GetDefaultSettings stores the same keys and defaults the editors advertise:
 * WRS1Key to WRS4Key true and SRSTableAidedVersionKey set to Unaided. RegisterSettingsEditors runs
 * the base registration first, then builds the test editor from the bool editor factory,
 * configures the single injected aid editor and registers each. Elements come from an injected
 * view-model factory, and localized texts from the nested Lang class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableWrsSrs;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableWrsSrs
{
    [GenerateLangText("Display_Name", "Speech Table WRS/SRS")]
    [GenerateLangText("SpeechTableTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("WRSSelection_Display_Name", "Show WRS/SRS Test Selection")]
    [GenerateLangText("WRSSelection_Description", "Select WRS/SRS test you want to include in report")]
    [GenerateLangText("AidedNumber_Display_Name", "Aid")]
    [GenerateLangText("AidedNumber_Description", "Select aid option.")]
    [GenerateLangText("WRS1_Display_Name", "WRS / SRS 1")]
    [GenerateLangText("WRS2_Display_Name", "WRS / SRS 2")]
    [GenerateLangText("WRS3_Display_Name", "WRS / SRS 3")]
    [GenerateLangText("WRS4_Display_Name", "WRS / SRS 4")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("Unaided", "Unaided")]
    [GenerateLangText("Aided1", "Aided1")]
    [GenerateLangText("Aided2", "Aided2")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SpeechTableWrsSrsDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// CreateElement asks this factory for each new table view model.
        /// </summary>
        private readonly IObjectFactory<ISpeechTableWrsSrsViewModel> _speechRecognitionTableFactory;
        /// <summary>
        /// Shared across calls: every RegisterSettingsEditors call initializes and registers this
        /// same instance again.
        /// </summary>
        private readonly IStringAsEnumSettingEditorDefinition _aidedSettingEditorDefinition;
        /// <summary>
        /// Kept here as well as passed to the base, so RegisterSettingsEditors can create its own
        /// bool editor for the test selection.
        /// </summary>
        private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        /// <summary>
        /// The display name and both show-only texts are resolved through Lang inside the base
        /// call, so a missing resource key makes construction throw.
        /// </summary>
        public SpeechTableWrsSrsDefinitionProvider(
            IObjectFactory<ISpeechTableWrsSrsViewModel> speechRecognitionTableFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IStringAsEnumSettingEditorDefinition aidedSettingEditorDefinition)
            : base(Lang.Display_Name(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _speechRecognitionTableFactory = speechRecognitionTableFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _aidedSettingEditorDefinition = aidedSettingEditorDefinition;
        }


        #region Public ElementDefinitionProviderBase

        /// <summary>
        /// Returns the full default set, so a new element starts unaided with all four tests
        /// included.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Each call returns whatever instance the factory creates for it.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _speechRecognitionTableFactory.CreateInstance();
        }

        /// <summary>
        /// Always accepts, without checking the definition or the settings before creation.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override string SettingKey => "ShowIfContentKey";

        public override string Tag => Lang.SpeechTableTag_Audiometry();

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base registration runs before the two editors of this element are added.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // Obtained from the factory on each call rather than held in a field, unlike the aid
            // editor.
            var wrsSrsVersionSettingDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();

            // Each item pairs a settings key, a label and a default; all four default to true,
            // matching GetDefaultSettings, so every test is included until it is switched off.
            var wrs1Item = new SettingEditorItem<bool>("WRS1Key", Lang.WRS1_Display_Name(), true);
            var wrs2Item = new SettingEditorItem<bool>("WRS2Key", Lang.WRS2_Display_Name(), true);
            var wrs3Item = new SettingEditorItem<bool>("WRS3Key", Lang.WRS3_Display_Name(), true);
            var wrs4Item = new SettingEditorItem<bool>("WRS4Key", Lang.WRS4_Display_Name(), true);

            // The group gets its title and description first, then the four items in test order 1
            // to 4.
            wrsSrsVersionSettingDefinition.Initialize(
                Lang.WRSSelection_Display_Name(),
                Lang.WRSSelection_Description(),
                wrs1Item,
                wrs2Item,
                wrs3Item,
                wrs4Item
                );

            // Registered only after Initialize, so the registrator receives the group with its
            // items already set.
            editorDefinitionRegistrator.RegisterSettingsEditor(wrsSrsVersionSettingDefinition);

            // Three options with Unaided first; the First() call below needs a non-empty list,
            // which this fixed list provides.
            List<EnumSettingValueVO> possibleOptions= SetAidedSettings();

            // The default handed to the editor is the first option, Unaided, the same value
            // GetDefaultSettings stores under SRSTableAidedVersionKey; the key strings must match
            // for the editor to find the stored value.
            _aidedSettingEditorDefinition.Initialize(
                "SRSTableAidedVersionKey",
                Lang.AidedNumber_Display_Name(),
                Lang.AidedNumber_Description(),
                possibleOptions.First(),
                possibleOptions.ToArray());

            // Registered after its initialization, just like the test group above.
            editorDefinitionRegistrator.RegisterSettingsEditor(_aidedSettingEditorDefinition);
        }

        /// <summary>
        /// Builds a new list on each call, pairing the string form of each Aided member with its
        /// localized label, in the order Unaided, Aided1, Aided2.
        /// </summary>
        private static List<EnumSettingValueVO> SetAidedSettings()
        {
            var possibleOptions = new List<EnumSettingValueVO>
                    {
                        new EnumSettingValueVO(Aided.Unaided.ToString(), Lang.Unaided()),
                        new EnumSettingValueVO(Aided.Aided1.ToString(), Lang.Aided1()),
                        new EnumSettingValueVO(Aided.Aided2.ToString(), Lang.Aided2())
                    };
            
            return possibleOptions;
        }

        #endregion

        /// <summary>
        /// Example: a new element's settings hold the SpeechRecognitionTable type string, version
        /// 1, aid Unaided and WRS1Key to WRS4Key all true. These keys must match the editor keys
        /// above so the editors find their values.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("SRSTableAidedVersionKey", Aided.Unaided.ToString())
                .SetBooleanSetting("WRS1Key", true)
                .SetBooleanSetting("WRS2Key", true)
                .SetBooleanSetting("WRS3Key", true)
                .SetBooleanSetting("WRS4Key", true);
        }

        /// <summary>
        /// This string, not the namespace of this class, identifies the element type in the
        /// settings; changing it changes what GetElementDefinitions reports.
        /// </summary>
        public override string ElementType => "IxbeVel.Audiometry.Speech.Presentation.ReportElementDefinition.SpeechRecognitionTable";

        public override int ElementVersion => 1;

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Display_Name()
            {
                var obj = _rm.GetString("Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Display_Name");

                return obj;
            }

            public static string SpeechTableTag_Audiometry()
            {
                var obj = _rm.GetString("SpeechTableTag_Audiometry");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechTableTag_Audiometry");

                return obj;
            }

            public static string WRSSelection_Display_Name()
            {
                var obj = _rm.GetString("WRSSelection_Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: WRSSelection_Display_Name");

                return obj;
            }

            public static string WRSSelection_Description()
            {
                var obj = _rm.GetString("WRSSelection_Description");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: WRSSelection_Description");

                return obj;
            }

            public static string AidedNumber_Display_Name()
            {
                var obj = _rm.GetString("AidedNumber_Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: AidedNumber_Display_Name");

                return obj;
            }

            public static string AidedNumber_Description()
            {
                var obj = _rm.GetString("AidedNumber_Description");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: AidedNumber_Description");

                return obj;
            }

            public static string WRS1_Display_Name()
            {
                var obj = _rm.GetString("WRS1_Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: WRS1_Display_Name");

                return obj;
            }

            public static string WRS2_Display_Name()
            {
                var obj = _rm.GetString("WRS2_Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: WRS2_Display_Name");

                return obj;
            }

            public static string WRS3_Display_Name()
            {
                var obj = _rm.GetString("WRS3_Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: WRS3_Display_Name");

                return obj;
            }

            public static string WRS4_Display_Name()
            {
                var obj = _rm.GetString("WRS4_Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: WRS4_Display_Name");

                return obj;
            }

            public static string ShowOnlyDisplayName()
            {
                var obj = _rm.GetString("ShowOnlyDisplayName");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");

                return obj;
            }

            public static string ShowOnlyDescription()
            {
                var obj = _rm.GetString("ShowOnlyDescription");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");

                return obj;
            }

            public static string Unaided()
            {
                var obj = _rm.GetString("Unaided");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Unaided");

                return obj;
            }

            public static string Aided1()
            {
                var obj = _rm.GetString("Aided1");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Aided1");

                return obj;
            }

            public static string Aided2()
            {
                var obj = _rm.GetString("Aided2");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Aided2");

                return obj;
            }

            /// <summary>
            /// Reads the resources named after this provider's full type name from the provider's
            /// own assembly; the static initializer runs before the first lookup.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableWrsSrs.SpeechTableWrsSrsDefinitionProvider", typeof(SpeechTableWrsSrsDefinitionProvider).Assembly);
        }
    }
}
