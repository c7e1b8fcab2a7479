/*
 * Describes the PTA frequency report element to the report builder: its type, version and tag,
 * default settings, editors and the view model that renders it. One boolean setting per AC
 * frequency and per BC frequency is seeded in GetDefaultSettings and exposed through a grouped
 * editor in RegisterSettingsEditors; both methods build keys through
 * PtaFrequencyViewModel.GetSettingKey with the prefixes "PtaFreqAc" and "PtaFreqBc", so editors
 * and defaults stay bound only while those prefixes match. The frequency lists and their defaults
 * live in PtaFrequencyViewModel, so adding a frequency there adds both a setting and an editor
 * item here. Texts come from the nested Lang class, which throws when a resource key is missing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.PtaFrequency;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.PtaFrequency
{
    /// <summary>
    /// The keys here are the ones the Lang accessors read; each is paired with English text.
    /// </summary>
    [GenerateLangText("PtaFrequency", "PTA Frequency")]
    [GenerateLangText("PtaFrequencyTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("PtaFrequency_ShowBorder", "Show Border")]
    [GenerateLangText("PtaFrequency_ShowBorderDescription", "Shows border around element")]
    [GenerateLangText("AcFrequency_Display_Name", "PTA Frequency AC")]
    [GenerateLangText("AcFrequency_Description", "Select PTA Frequency AC.")]
    [GenerateLangText("BcFrequency_Display_Name", "PTA Frequency BC")]
    [GenerateLangText("BcFrequency_Description", "Select PTA Frequency BC.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class PtaFrequencyDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Written with ElementType into every default settings bundle through ElementVersion.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Source of the view model returned by CreateElement.
        /// </summary>
        private readonly IObjectFactory<IPtaFrequencyViewModel> _factory;
        /// <summary>
        /// Also handed to the base constructor; here it builds the border toggle and the two
        /// grouped frequency editors.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        /// <summary>
        /// Returned by ElementType and written into the default settings, tying stored settings to
        /// this provider.
        /// </summary>
        private const string TONE_PTA_FREQUENCY_TYPE = "IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.PtaFrequency";

        /// <summary>
        /// Read from resources on each access, so it follows the current UI culture.
        /// </summary>
        public override string Tag
        {
            get { return Lang.PtaFrequencyTag_Audiometry(); }
        }

        public override string ElementType
        {
            get { return TONE_PTA_FREQUENCY_TYPE; }
        }

        public override int ElementVersion => ELEMENT_VERSION;

        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// The Lang calls in the base-constructor arguments run before the body, so a missing
        /// resource key makes construction throw InvalidOperationException.
        /// </summary>
        public PtaFrequencyDefinitionProvider(IObjectFactory<IPtaFrequencyViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Lang.PtaFrequency(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
        }

        /// <summary>
        /// Builds a new default bundle on every call.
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
        /// Accepts every creation request: returns true without reading the definition or the
        /// settings.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// The settings variable is reassigned from each Set call because the fluent methods return
        /// the bundle to continue on.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            var settings = new ReportElementSettingsVO(ElementType, ElementVersion);

            foreach (int frequency in PtaFrequencyViewModel.AC_FREQUENCIES)
            {
                string key = PtaFrequencyViewModel.GetSettingKey(frequency, "PtaFreqAc");
                // A frequency listed in AC_FREQUENCIES but absent from DEFAULT_AC_FREQ still gets
                // a key, seeded with false, so every AC frequency has a stored value for its
                // editor item; an empty AC_FREQUENCIES adds no keys.
                bool value = PtaFrequencyViewModel.DEFAULT_AC_FREQ.Contains(frequency);
                settings = settings.SetBooleanSetting(key, value);
            }

            foreach (int frequency in PtaFrequencyViewModel.BC_FREQUENCIES)
            {
                string key = PtaFrequencyViewModel.GetSettingKey(frequency, "PtaFreqBc");
                // Same rule for BC: a key exists for each listed frequency and is true only when
                // DEFAULT_BC_FREQ contains it.
                bool value = PtaFrequencyViewModel.DEFAULT_BC_FREQ.Contains(frequency);
                settings = settings.SetBooleanSetting(key, value);
            }

            // Matches the key of the border editor registered first in RegisterSettingsEditors.
            settings = settings.SetBooleanSetting("ToneGraphShowBorder", true);

            return settings;
        }

        /// <summary>
        /// Registers three editors in order: the border toggle, then one grouped editor for AC and
        /// one for BC frequencies; base.RegisterSettingsEditors is not called here, unlike in the
        /// pediatric front page provider.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            IBoolSettingEditorDefinition borderEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            borderEditor.Initialize("ToneGraphShowBorder", Lang.PtaFrequency_ShowBorder(), Lang.PtaFrequency_ShowBorderDescription(), true);
            editorDefinitionRegistrator.RegisterSettingsEditor(borderEditor);

            List<SettingEditorItem<bool>> itemsAc = new List<SettingEditorItem<bool>>();
            foreach (int frequency in PtaFrequencyViewModel.AC_FREQUENCIES)
            {
                // The key must be built exactly as in GetDefaultSettings so each item edits the
                // value seeded there.
                string key = PtaFrequencyViewModel.GetSettingKey(frequency, "PtaFreqAc");
                // The label comes from the view model's own formatting of the frequency, not from
                // Lang.
                string text = PtaFrequencyViewModel.GetDisplayText(frequency);
                SettingEditorItem<bool> item = new SettingEditorItem<bool>(key, text, true, true);
                itemsAc.Add(item);
            }

            IBoolSettingEditorDefinition definitionAc = _boolSettingEditorDefinitionFactory.CreateInstance();
            // This overload takes no key of its own; the item keys carry the bindings, and with an
            // empty frequency list the group has no items.
            definitionAc.Initialize(Lang.AcFrequency_Display_Name(), Lang.AcFrequency_Description(), itemsAc.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(definitionAc);

            List<SettingEditorItem<bool>> itemsBc = new List<SettingEditorItem<bool>>();
            foreach (int frequency in PtaFrequencyViewModel.BC_FREQUENCIES)
            {
                // Same key scheme as the BC loop in GetDefaultSettings.
                string key = PtaFrequencyViewModel.GetSettingKey(frequency, "PtaFreqBc");
                string text = PtaFrequencyViewModel.GetDisplayText(frequency);
                SettingEditorItem<bool> item = new SettingEditorItem<bool>(key, text, true, true);
                itemsBc.Add(item);
            }

            IBoolSettingEditorDefinition definitionBc = _boolSettingEditorDefinitionFactory.CreateInstance();
            definitionBc.Initialize(Lang.BcFrequency_Display_Name(), Lang.BcFrequency_Description(), itemsBc.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(definitionBc);
        }

        /// <summary>
        /// Maps each text key to a localized string with one read-and-check pattern per key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resolves resources through the provider type's resource set, not the nested class's.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(PtaFrequencyDefinitionProvider));

            public static string PtaFrequency()
            {
                // A null from GetString means no resource for the key in the current culture or
                // its fallbacks; it is turned into an InvalidOperationException naming the key.
                string value = _rm.GetString("PtaFrequency");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PtaFrequency");
                }

                return value;
            }

            /// <summary>
            /// Read by the Tag property on every access.
            /// </summary>
            public static string PtaFrequencyTag_Audiometry()
            {
                string value = _rm.GetString("PtaFrequencyTag_Audiometry");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PtaFrequencyTag_Audiometry");
                }

                return value;
            }

            public static string PtaFrequency_ShowBorder()
            {
                string value = _rm.GetString("PtaFrequency_ShowBorder");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PtaFrequency_ShowBorder");
                }

                return value;
            }

            public static string PtaFrequency_ShowBorderDescription()
            {
                string value = _rm.GetString("PtaFrequency_ShowBorderDescription");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PtaFrequency_ShowBorderDescription");
                }

                return value;
            }

            public static string AcFrequency_Display_Name()
            {
                string value = _rm.GetString("AcFrequency_Display_Name");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AcFrequency_Display_Name");
                }

                return value;
            }

            public static string AcFrequency_Description()
            {
                string value = _rm.GetString("AcFrequency_Description");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AcFrequency_Description");
                }

                return value;
            }

            public static string BcFrequency_Display_Name()
            {
                string value = _rm.GetString("BcFrequency_Display_Name");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: BcFrequency_Display_Name");
                }

                return value;
            }

            public static string BcFrequency_Description()
            {
                string value = _rm.GetString("BcFrequency_Description");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: BcFrequency_Description");
                }

                return value;
            }

            /// <summary>
            /// Together with ShowOnlyDescription, read in the constructor and passed to the base
            /// class.
            /// </summary>
            public static string ShowOnlyDisplayName()
            {
                string value = _rm.GetString("ShowOnlyDisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                }

                return value;
            }

            public static string ShowOnlyDescription()
            {
                string value = _rm.GetString("ShowOnlyDescription");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                }

                return value;
            }
        }
    }
}
