/*
 * Describes the pediatric front page report element to the report builder: its type, version and
 * tag, a default settings bundle, the editors through which a user changes those settings, and the
 * view model that renders the element. GetDefaultSettings and RegisterSettingsEditors share the
 * string keys "ToneGraphViewMode", "ToneGraphShow6Hz" and "ToneGraphShowSdt", so a key changed in
 * one place must change in the other. All user-visible text comes from the nested Lang class,
 * which reads localized strings by key and throws when one is missing. Editor registration first
 * lets the base class register its editors, then adds the ear choice and two toggles.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.PediatricFrontPage
{
    /// <summary>
    /// The keys named in these attributes are the same keys the Lang accessors below read from the
    /// resource manager; the second argument pairs each key with English text.
    /// </summary>
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("DefaultYAxisCaption", "Hearing level (dB)")]
    [GenerateLangText("DefaultXAxisCaption", "Frequency (Hz)")]
    [GenerateLangText("EnableSDT_DisplayName", "Show SDT")]
    [GenerateLangText("EnableSDT_Description", "Show SDT graph.")]
    [GenerateLangText("Enable6Hz_DisplayName", "Show 6k Hz")]
    [GenerateLangText("Enable6Hz_Description", "Show 6k Hz frequency.")]
    [GenerateLangText("PediatricFrontPage", "Pediatric Front Page")]
    [GenerateLangText("Pediatric_Tag", "Audiometry Other")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("PediatricViewModeDisplayName", "Ear")]
    [GenerateLangText("PediatricViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class PediatricFrontPageDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Produces the tone audiogram view model returned by CreateElement.
        /// </summary>
        private readonly IObjectFactory<IToneThresholdAudiogramViewModel> _factory;
        private readonly IToneReportElementSettingsProvider _toneReportElementSettingsProvider;
        private readonly IObjectFactory<IStringSettingEditorDefinition> _stringEditorDefinitionFactory;
        /// <summary>
        /// The same factory is also handed to the base constructor; here it builds the 6k Hz and
        /// SDT toggles.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        /// <summary>
        /// Builds the ear selection editor, whose stored values are enum member names.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        /// <summary>
        /// Exposed through ElementVersion and written, together with ElementType, into every
        /// default settings bundle.
        /// </summary>
        private const int ELEMENT_VERSION = 1;

        /// <summary>
        /// Public constant; GetDefaultSettings writes it into the settings through ElementType,
        /// tying stored settings to this provider.
        /// </summary>
        public const string ELEMENT_TYPE = "IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.PediatricFrontPage";

        /// <summary>
        /// Looked up on each read, so the text follows the resource manager's current UI culture at
        /// the time of the call.
        /// </summary>
        public override string Tag
        {
            get { return Lang.Pediatric_Tag(); }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion => ELEMENT_VERSION;

        /// <summary>
        /// The base constructor receives the element's name text, the bool editor factory and the
        /// texts for the show-only-if-content option; because those Lang calls run before the body,
        /// a missing resource key makes construction throw InvalidOperationException.
        /// </summary>
        public PediatricFrontPageDefinitionProvider(IObjectFactory<IToneThresholdAudiogramViewModel> factory, IObjectFactory<IStringSettingEditorDefinition> stringEditorDefinitionFactory, IToneReportElementSettingsProvider toneReportElementSettingsProvider, IObjectFactory<IBoolSettingEditorDefinition> boolEditorDefinitionFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory) : base(Lang.PediatricFrontPage(), boolEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _stringEditorDefinitionFactory = stringEditorDefinitionFactory;
            _boolSettingEditorDefinitionFactory = boolEditorDefinitionFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
            _factory = factory;
        }

        /// <summary>
        /// Returns a freshly built default settings bundle on each call, not a cached one.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Hands out whatever instance the view model factory creates; no settings are applied
        /// here.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Lists the two ear choices the editor offers; the value stored in settings is the enum
        /// member name, e.g. ToneGraphViewMode.Pediatric_Left gives "Pediatric_Left", while the
        /// label shown is the localized Left or Right text.
        /// </summary>
        private List<EnumSettingValueVO> GetValidToneGraphViewModeValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ToneGraphViewMode.Pediatric_Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(ToneGraphViewMode.Pediatric_Right.ToString(), Lang.Right()),
            };
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Runs first so the base class's editors are registered before this element's own
            // ones.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            List<EnumSettingValueVO> viewModeItems = GetValidToneGraphViewModeValues();
            IStringAsEnumSettingEditorDefinition viewModeDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The fourth argument is the default choice, built the same way as the first list item
            // so it equals the "Pediatric_Left" value GetDefaultSettings stores.
            viewModeDefinition.Initialize("ToneGraphViewMode", Lang.PediatricViewModeDisplayName(), Lang.PediatricViewModeDescription(), new EnumSettingValueVO(ToneGraphViewMode.Pediatric_Left.ToString(), Lang.Left()), viewModeItems.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(viewModeDefinition);

            IBoolSettingEditorDefinition enable6KHzDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            // Uses the five-argument overload, unlike the SDT toggle below; the key must stay
            // equal to the one GetDefaultSettings seeds with true.
            enable6KHzDefinition.Initialize("ToneGraphShow6Hz", Lang.Enable6Hz_DisplayName(), Lang.Enable6Hz_Description(), true, true);
            editorDefinitionRegistrator.RegisterSettingsEditor(enable6KHzDefinition);

            IBoolSettingEditorDefinition enableSDTDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            // Key "ToneGraphShowSdt" matches the default set to true in GetDefaultSettings.
            enableSDTDefinition.Initialize("ToneGraphShowSdt", Lang.EnableSDT_DisplayName(), Lang.EnableSDT_Description(), true);
            editorDefinitionRegistrator.RegisterSettingsEditor(enableSDTDefinition);
        }

        /// <summary>
        /// Accepts every creation request unchanged: it returns true without reading the definition
        /// or touching the settings.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Overrides the base key with the same string the PTA frequency provider returns.
        /// </summary>
        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// Builds the settings fluently, each Set call returning the bundle the next call continues
        /// on. Axis captions are translatable settings holding the localized default texts, the ear
        /// defaults to the left ear's enum name, and three boolean flags default to true.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            var defaultSettings = new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetTranslatableSetting("ToneGraphXAxisCaption", Lang.DefaultXAxisCaption())
                .SetTranslatableSetting("ToneGraphYAxisCaption", Lang.DefaultYAxisCaption())
                .SetStringSetting("ToneGraphViewMode", ToneGraphViewMode.Pediatric_Left.ToString())
                .SetBooleanSetting("ToneGraphShow6Hz", true)
                .SetBooleanSetting("PediatricSettingKey", true)
                .SetBooleanSetting("ToneGraphShowSdt", true);
            return defaultSettings;
        }

        /// <summary>
        /// Maps each text key to a localized string; every accessor repeats the same read-and-check
        /// pattern.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resources are looked up through the provider type, so they come from the resource
            /// set tied to PediatricFrontPageDefinitionProvider rather than to this nested class.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(PediatricFrontPageDefinitionProvider));

            public static string YAxisCaptionSetting_DisplayName()
            {
                // GetString returns null when no resource for the key is found in the current
                // culture or its fallbacks; the check below turns that into an
                // InvalidOperationException naming the key, so a missing text fails at the call
                // that needs it instead of showing an empty label.
                string value = _rm.GetString("YAxisCaptionSetting_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName");
                }

                return value;
            }

            public static string XAxisCaptionSetting_DisplayName()
            {
                string value = _rm.GetString("XAxisCaptionSetting_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName");
                }

                return value;
            }

            public static string DefaultYAxisCaption()
            {
                string value = _rm.GetString("DefaultYAxisCaption");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultYAxisCaption");
                }

                return value;
            }

            public static string DefaultXAxisCaption()
            {
                string value = _rm.GetString("DefaultXAxisCaption");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultXAxisCaption");
                }

                return value;
            }

            public static string EnableSDT_DisplayName()
            {
                string value = _rm.GetString("EnableSDT_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: EnableSDT_DisplayName");
                }

                return value;
            }

            public static string EnableSDT_Description()
            {
                string value = _rm.GetString("EnableSDT_Description");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: EnableSDT_Description");
                }

                return value;
            }

            public static string Enable6Hz_DisplayName()
            {
                string value = _rm.GetString("Enable6Hz_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Enable6Hz_DisplayName");
                }

                return value;
            }

            public static string Enable6Hz_Description()
            {
                string value = _rm.GetString("Enable6Hz_Description");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Enable6Hz_Description");
                }

                return value;
            }

            /// <summary>
            /// Passed as the first base-constructor argument, so it is read whenever a provider is
            /// constructed.
            /// </summary>
            public static string PediatricFrontPage()
            {
                string value = _rm.GetString("PediatricFrontPage");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PediatricFrontPage");
                }

                return value;
            }

            /// <summary>
            /// Read by the Tag property on each access.
            /// </summary>
            public static string Pediatric_Tag()
            {
                string value = _rm.GetString("Pediatric_Tag");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Pediatric_Tag");
                }

                return value;
            }

            public static string AxisCaption()
            {
                string value = _rm.GetString("AxisCaption");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AxisCaption");
                }

                return value;
            }

            public static string PediatricViewModeDisplayName()
            {
                string value = _rm.GetString("PediatricViewModeDisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PediatricViewModeDisplayName");
                }

                return value;
            }

            public static string PediatricViewModeDescription()
            {
                string value = _rm.GetString("PediatricViewModeDescription");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: PediatricViewModeDescription");
                }

                return value;
            }

            /// <summary>
            /// Called twice during editor registration: once for the list item and once for the
            /// default choice.
            /// </summary>
            public static string Left()
            {
                string value = _rm.GetString("Left");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Left");
                }

                return value;
            }

            public static string Right()
            {
                string value = _rm.GetString("Right");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Right");
                }

                return value;
            }

            public static string AxisCaptionDescription()
            {
                string value = _rm.GetString("AxisCaptionDescription");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AxisCaptionDescription");
                }

                return value;
            }

            /// <summary>
            /// Together with ShowOnlyDescription, read in the constructor and handed to the base
            /// class for the show-only-if-content option.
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
