/*
 * Defines the text element type. It supplies two catalogue entries, a plain text one and a box
 * one, builds their default settings, and creates the element view model through an injected
 * factory. Both entries share one ElementType and are told apart only by the TYPE setting; the box
 * entry also has empty text and explicit box format values. Default settings carry version 4, the
 * same value the last migrator for this type upgrades to. Display names, default text and the tag
 * come from embedded string resources. The class also acts as a settings provider but registers no
 * editors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("TextName", "Text Element")]
    [GenerateLangText("BoxName", "Box Element")]
    [GenerateLangText("DefaultText", "Please write some text...")]
    [GenerateLangText("TextElementTag_Basic", "Basic")]
    public class TextElementDefinitionProvider : IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        /// <summary>
        /// The migrators write TYPE, TEXTFORMAT and BOXFORMAT as literal strings, so these key
        /// values must stay in step with them.
        /// </summary>
        public const string TEXT_SETTING_KEY = "TEXT";
        
        public const string TYPE_SETTING_KEY = "TYPE";
        public const string TEXT_FORMAT_SETTING_KEY = "TEXTFORMAT";
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";

        /// <summary>
        /// TYPE values that separate the two definitions; the 3 to 4 migrator writes Text into
        /// older stored settings.
        /// </summary>
        public const string TYPE_TEXT_VALUE = "Text";
        public const string TYPE_BOX_VALUE = "Box";

        private readonly IObjectFactory<ITextElementViewModel> _viewModelFactory;
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;

        public string ElementType
        {
            get { return "JalvetroReportBuilder.ElementDefinitions.TextElement"; }
        }

        /// <summary>
        /// Returns the static _settingsVersion, which is also stamped into both default settings
        /// sets.
        /// </summary>
        public int ElementVersion {
            get { return _settingsVersion; }
        }

        public TextElementDefinitionProvider(ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings, IObjectFactory<ITextElementViewModel> viewModelFactory)
        {
            _textFormatSettings = textFormatSettings;
            _boxFormatSettings = boxFormatSettings;
            _viewModelFactory = viewModelFactory;
        }

        public IReportElement CreateElement()
        {
            // Both definitions produce the same view model type; only the TYPE and format settings
            // differ between them.
            return _viewModelFactory.CreateInstance();
        }

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // One tag list instance is shared by both definitions.
            var tags = new List<string> {Lang.TextElementTag_Basic()};

            return new List<ReportElementDefinition>
            {
                new ReportElementDefinition(Lang.TextName(), ElementType, GetDefaultReportElementSettings(), tags),
                new ReportElementDefinition(Lang.BoxName(), ElementType, GetBoxReportElementSettings(), tags)
            };
        }

        /// <summary>
        /// Accepts every definition without touching the settings, so ReportElementProvider returns
        /// the definition's defaults unchanged.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
                .SetTranslatableSetting(TEXT_SETTING_KEY, Lang.DefaultText())
                .SetStringSetting(TYPE_SETTING_KEY, TYPE_TEXT_VALUE)
                .SetSettingsSet(TEXT_FORMAT_SETTING_KEY, _textFormatSettings.GetSettings())
                .SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings());
        }

        private ReportElementSettingsVO GetBoxReportElementSettings()
        {
            // Box entry: empty text, and a box format built from Colors.Black, Colors.Transparent
            // and 1.0 instead of the defaults the text entry uses.
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
                .SetTranslatableSetting(TEXT_SETTING_KEY, string.Empty)
                .SetStringSetting(TYPE_SETTING_KEY, TYPE_BOX_VALUE)
                .SetSettingsSet(TEXT_FORMAT_SETTING_KEY, _textFormatSettings.GetSettings())
                .SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings(Colors.Black, Colors.Transparent, 1.0));
        }

        /// <summary>
        /// Empty on purpose: a lookup for this type still gets a non-null registrator from the
        /// repository, with no editors in it.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }

        /// <summary>
        /// The migrators shown step stored settings 1 to 2, 2 to 3 and 3 to 4, ending at this
        /// value.
        /// </summary>
        private static readonly int _settingsVersion = 4;

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement.TextElementDefinitionProvider", typeof(TextElementDefinitionProvider).Assembly);

            public static string TextName()
            {
                return GetText("TextName");
            }

            public static string BoxName()
            {
                return GetText("BoxName");
            }

            public static string DefaultText()
            {
                return GetText("DefaultText");
            }

            public static string TextElementTag_Basic()
            {
                return GetText("TextElementTag_Basic");
            }

            private static string GetText(string key)
            {
                // ResourceManager looks the key up for the current UI culture and falls back to
                // the neutral resources.
                var text = _rm.GetString(key);
                if (text == null)
                {
                    // A missing key throws instead of returning null, so an absent resource fails
                    // at the call that needs it.
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
