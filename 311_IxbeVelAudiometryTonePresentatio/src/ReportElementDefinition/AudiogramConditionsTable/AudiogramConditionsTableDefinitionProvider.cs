/*
 * Defines a report element that shows an audiogram conditions table, filtered by an aided
 * condition and by a transducer type. The base class ElementDefinitionProviderBase receives the
 * localized display name and show-only-if-content texts, along with a bool editor factory.
 * GetElementDefinitions returns default settings with both filters set to All.
 * RegisterSettingsEditors adds one enum editor per filter, also defaulting to All, and
 * CreateElement produces a new view model on each call. The keys "Conditions" and "Transducer" are
 * written as literals in both GetDefaultSettings and RegisterSettingsEditors and must stay
 * identical.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.AudiogramConditionsTable;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.AudiogramConditionsTable
{
    /// <summary>
    /// Audiogram Conditions Table definition provider
    /// </summary>
    [GenerateLangText("DisplayName", "Audiogram Conditions Table")]
    [GenerateLangText("Tag", "Audiometry Tone")]
    [GenerateLangText("ConditionTag", "Condition")]
    [GenerateLangText("TransducerTag", "Transducer")]
    [GenerateLangText("ConditionTagDescription", "Select condition.")]
    [GenerateLangText("TransducerTagDescription", "Select transducer type.")]
    [GenerateLangText("ConditionAll", "All")]
    [GenerateLangText("ConditionAided1", "Aided1")]
    [GenerateLangText("ConditionAided2", "Aided2")]
    [GenerateLangText("ConditionUnaided", "Unaided")]
    [GenerateLangText("TransducerAll", "All")]
    [GenerateLangText("TransducerAC", "AC")]
    [GenerateLangText("TransducerBC", "BC")]
    [GenerateLangText("TransducerSF", "SF")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class AudiogramConditionsTableDefinitionProvider : ElementDefinitionProviderBase
    {
        #region member variables
        /// <summary>
        /// Stamped into the default settings and exposed as ElementVersion.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// The element type name, returned by ElementType and written into the default settings.
        /// </summary>
        private const string COMP_AUD_METHOD_TYPE = "IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.AudiogramConditionsTable";

        /// <summary>
        /// Produces one view model per CreateElement call.
        /// </summary>
        private readonly IObjectFactory<IAudiogramConditionsTableViewModel> _factory;
        /// <summary>
        /// Supplies a separate new enum editor for each of the two filters.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditor;
        #endregion
        #region constructor
        /// <summary>
        /// constructor, set audiogram conditions table factory
        /// </summary>
        public AudiogramConditionsTableDefinitionProvider(IObjectFactory<IAudiogramConditionsTableViewModel> factory, 
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditor)
            : base(Lang.DisplayName(), 
            boolSettingEditorDefinitionFactory,
            Lang.ShowOnlyDisplayName(),
            Lang.ShowOnlyDescription())
        {
            // The base constructor has already run with the localized texts, which are fetched
            // while its arguments are evaluated. A missing resource key therefore makes
            // construction throw before these fields are set.
            _factory = factory;
            _stringAsEnumSettingEditor = stringAsEnumSettingEditor;
        }

        #endregion
        #region IReportElementDefinitionProvider implementation

        /// <summary>
        /// Returns freshly built default settings on every call.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        #endregion

        /// <summary>
        /// Always returns true and uses neither the definition nor the settings updater, so element
        /// creation is never stopped at this step.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        #region properties
        public override string ElementType => COMP_AUD_METHOD_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        #endregion

        #region public methods


        /// <summary>
        /// Register settings editor definition
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class receives the registrator first, so its editors are registered before
            // the two filter editors below.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The list order decides the default: First() is the All entry, which matches the
            // value stored by GetDefaultSettings. Reordering the list would change the editor
            // default without changing the stored default.
            var _possibleConditionsRanges = GetPossibleConditionsRanges();
            var editorVisibility = _stringAsEnumSettingEditor.CreateInstance();
            editorVisibility.Initialize("Conditions", Lang.ConditionTag(), Lang.ConditionTagDescription(), _possibleConditionsRanges.First(), true, _possibleConditionsRanges.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(editorVisibility);

            var _possibleTransducerRanges = GetPossibleTransducerRanges();
            // Follows the same pattern for the transducer filter: a new editor instance under the
            // key "Transducer", with All as its default.
            var editorTransducerType = _stringAsEnumSettingEditor.CreateInstance();
            editorTransducerType.Initialize("Transducer", Lang.TransducerTag(), Lang.TransducerTagDescription(), _possibleTransducerRanges.First(), true, _possibleTransducerRanges.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(editorTransducerType);
        }

        #region ShowIf RTF element support
        /// <summary>
        /// A fixed key for the show-if-content setting, supplied as part of the ShowIf support.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        /// <summary>
        /// Reads the tag text from resources on every access, so a missing key throws here rather
        /// than at construction.
        /// </summary>
        public override string Tag
        {
            get { return Lang.Tag(); }
        }
        #endregion

        #endregion

        #region private methods

        /// <summary>
        /// Both filters default to the enum name "All". These keys are the ones the editors in
        /// RegisterSettingsEditors are registered under.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("Conditions", AudiogramAidedCondition.All.ToString())
                .SetStringSetting("Transducer", AudiogramTransducerType.All.ToString());
        }

        /// <summary>
        /// Return list with all possible conditions
        /// </summary>
        private static List<EnumSettingValueVO> GetPossibleConditionsRanges()
        {
            // Builds a new list on each call with four choices in the order All, Aided1, Aided2,
            // Unaided. Each value is the AudiogramAidedCondition name and each display text is
            // localized. All must stay first.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(AudiogramAidedCondition.All.ToString(), Lang.ConditionAll()),
                new EnumSettingValueVO(AudiogramAidedCondition.Aided1.ToString(), Lang.ConditionAided1()),
                new EnumSettingValueVO(AudiogramAidedCondition.Aided2.ToString(), Lang.ConditionAided2()),
                new EnumSettingValueVO(AudiogramAidedCondition.Unaided.ToString(), Lang.ConditionUnaided()),
            };
        }

        /// <summary>
        /// Return list with all possible transducers
        /// </summary>
        private static List<EnumSettingValueVO> GetPossibleTransducerRanges()
        {
            // Builds a new list on each call with the transducer choices in the order All, AC, BC,
            // SF, using AudiogramTransducerType names as values. All must stay first because it
            // serves as the editor default.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(AudiogramTransducerType.All.ToString(), Lang.TransducerAll()),
                new EnumSettingValueVO(AudiogramTransducerType.AC.ToString(), Lang.TransducerAC()),
                new EnumSettingValueVO(AudiogramTransducerType.BC.ToString(), Lang.TransducerBC()),
                new EnumSettingValueVO(AudiogramTransducerType.SF.ToString(), Lang.TransducerSF()),
            };
        }
        #endregion

        /// <summary>
        /// Holds the localized texts, with one accessor per key declared in the class attributes.
        /// Each accessor performs its lookup through GetString on every call.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName() => GetString("DisplayName");

            public static string Tag() => GetString("Tag");

            public static string ConditionTag() => GetString("ConditionTag");

            public static string TransducerTag() => GetString("TransducerTag");

            public static string ConditionTagDescription() => GetString("ConditionTagDescription");

            public static string TransducerTagDescription() => GetString("TransducerTagDescription");

            public static string ConditionAll() => GetString("ConditionAll");

            public static string ConditionAided1() => GetString("ConditionAided1");

            public static string ConditionAided2() => GetString("ConditionAided2");

            public static string ConditionUnaided() => GetString("ConditionUnaided");

            public static string TransducerAll() => GetString("TransducerAll");

            public static string TransducerAC() => GetString("TransducerAC");

            public static string TransducerBC() => GetString("TransducerBC");

            public static string TransducerSF() => GetString("TransducerSF");

            public static string ShowOnlyDisplayName() => GetString("ShowOnlyDisplayName");

            public static string ShowOnlyDescription() => GetString("ShowOnlyDescription");

            private static string GetString(string key)
            {
                // Looks the key up for the current UI culture; ResourceManager returns null when
                // the key is absent.
                var text = _rm.GetString(key);
                // When a key is missing, this throws an InvalidOperationException that names the
                // key instead of returning null display text.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// The resource base name is the outer class's full name, and the resources are read
            /// from that class's assembly. The manager is created when Lang is first used, which
            /// can already happen during the outer constructor's base call.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.AudiogramConditionsTable.AudiogramConditionsTableDefinitionProvider", typeof(AudiogramConditionsTableDefinitionProvider).Assembly);
        }
    }
}
