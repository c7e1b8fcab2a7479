/*
 * Describes the SDT/SRT speech table report element: its type string, version, tag and localized
 * name, a factory-made element, and an aid setting offered as a string-valued choice list.
 * GetDefaultSettings and the editor set up in RegisterSettingsEditors must agree on the key
 * SpeechTableSDTSRTAidedType and on the string form of Aided.Unaided. The editor's default is
 * whichever option comes first in GetPossibleAidedOptions. RegisterSettingsEditors runs the base
 * registration first, then initializes the injected choice editor and registers it, and several
 * Lang texts are needed already in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableSdtSrt;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableSdtSrt
{
    [GenerateLangText("SpeechTableCompactTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("Display_Name", "Speech Table SDT/SRT")]
    [GenerateLangText("Unaided", "Unaided")]
    [GenerateLangText("Aided1", "Aided1")]
    [GenerateLangText("Aided2", "Aided2")]
    [GenerateLangText("AidedType_DisplayName", "Aid")]
    [GenerateLangText("AidedType_Description", "Select aid option.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SpeechTableSdtSrtDefinitionProvider : ElementDefinitionProviderBase
    {
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Returned as ElementType and stored in every settings value object this provider creates;
        /// changing it changes the element type GetElementDefinitions reports.
        /// </summary>
        private const string SPEECH_TABLE_COMPACT_METHOD_TYPE = "IxbeVel.Audiometry.Speech.Presentation.ReportElementDefinition.SpeechTableCompact";

        /// <summary>
        /// One injected editor instance, configured again by every RegisterSettingsEditors call and
        /// then handed to the registrator.
        /// </summary>
        private readonly IStringAsEnumSettingEditorDefinition _aidedSettingEditorDefinition;
        /// <summary>
        /// CreateElement asks this factory for each new element.
        /// </summary>
        private readonly IObjectFactory<ISpeechTableSdtSrt> _factory;

        /// <summary>
        /// The display name and both show-only texts are resolved through Lang inside the base
        /// call, so a missing resource key makes construction throw.
        /// </summary>
        public SpeechTableSdtSrtDefinitionProvider(IObjectFactory<ISpeechTableSdtSrt> factory, IStringAsEnumSettingEditorDefinition aidedSettingEditorDefinition, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            :base(Lang.Display_Name(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _aidedSettingEditorDefinition = aidedSettingEditorDefinition;
        }

        public override string Tag => Lang.SpeechTableCompactTag_Audiometry();
        public override string ElementType => SPEECH_TABLE_COMPACT_METHOD_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;

        #region Public ElementDefinitionProviderBase

        /// <summary>
        /// The defaults carry the aid choice as Unaided, so a newly placed element starts unaided.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Always accepts, without checking the definition or the settings before creation.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override string SettingKey => "ShowIfContentKey";

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // Built afresh on each call; the order of this list decides the editor default below.
            var possibleOptions = GetPossibleAidedOptions();

            // Key, label, description, default and all options are passed in that order; the
            // default is the first option, Unaided, which matches the value GetDefaultSettings
            // stores. Reordering the list would make the editor default and the stored default
            // differ.
            _aidedSettingEditorDefinition.Initialize(
                "SpeechTableSDTSRTAidedType",
                Lang.AidedType_DisplayName(),
                Lang.AidedType_Description(),
                possibleOptions.First(),
                possibleOptions.ToArray());
            
            // Registered only after Initialize, so the registrator receives the editor with its
            // key and options already set.
            editorDefinitionRegistrator.RegisterSettingsEditor(_aidedSettingEditorDefinition);
        }

        #endregion

        /// <summary>
        /// Example: the result holds type SPEECH_TABLE_COMPACT_METHOD_TYPE, version 1 and
        /// SpeechTableSDTSRTAidedType set to the Unaided string; the key must be the same one given
        /// to the editor so the editor finds its value.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("SpeechTableSDTSRTAidedType", Aided.Unaided.ToString());
        }

        /// <summary>
        /// Each option pairs the stored value, the string form of an Aided member, with its
        /// localized label; the three options come in the order Unaided, Aided1, Aided2.
        /// </summary>
        private static List<EnumSettingValueVO> GetPossibleAidedOptions()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Aided.Unaided.ToString(), Lang.Unaided()),
                new EnumSettingValueVO(Aided.Aided1.ToString(), Lang.Aided1()),
                new EnumSettingValueVO(Aided.Aided2.ToString(), Lang.Aided2())
            };
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string SpeechTableCompactTag_Audiometry()
            {
                var obj = _rm.GetString("SpeechTableCompactTag_Audiometry");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechTableCompactTag_Audiometry");

                return obj;
            }

            public static string Display_Name()
            {
                var obj = _rm.GetString("Display_Name");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Display_Name");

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

            public static string AidedType_DisplayName()
            {
                var obj = _rm.GetString("AidedType_DisplayName");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: AidedType_DisplayName");

                return obj;
            }

            public static string AidedType_Description()
            {
                var obj = _rm.GetString("AidedType_Description");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: AidedType_Description");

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

            /// <summary>
            /// Reads the resources named after this provider's full type name from the provider's
            /// own assembly; the static initializer runs before the first lookup.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableSdtSrt.SpeechTableSdtSrtDefinitionProvider", typeof(SpeechTableSdtSrtDefinitionProvider).Assembly);
        }
    }
}
