/*
 * Describes the line report element to the builder. It offers one definition tagged Basic whose
 * default settings make a horizontal line with a black box format of value 1. It builds
 * LineElementViewModel instances through an injected factory and registers a single bool editor
 * for the vertical flag. Unlike the image element, it needs no user input before creation.
 * Settings keys come from LineElementViewModel constants, so both classes must use the same names.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using Media = System.Windows.Media;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement
{
    [GenerateLangText("LineName", "Line Element")]
    [GenerateLangText("LineElementTag_Basic", "Basic")]
    [GenerateLangText("SettingHeadLine", "Vertical")]
    [GenerateLangText("SettingHeadLine_Description", "Draw line vertical.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class LineElementDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        private readonly IObjectFactory<ILineElementViewModel> _viewModelFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private readonly IBoxFormatSettings _boxFormatSettings;
        /// <summary>
        /// Written into the default settings and exposed as ElementVersion.
        /// </summary>
        private const int _settingsVersion = 1;

        public LineElementDefinitionProvider(IObjectFactory<ILineElementViewModel> viewModelFactory,
                                             IObjectFactory<IBoolSettingEditorDefinition> boolEditorDefinitionFactory,
            IBoxFormatSettings boxFormatSettings)
        {
            _viewModelFactory = viewModelFactory;
            _boolSettingEditorDefinitionFactory = boolEditorDefinitionFactory;
            _boxFormatSettings = boxFormatSettings;
        }

        public IReportElement CreateElement() => _viewModelFactory.CreateInstance();

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // The tag text is looked up in the current culture each time definitions are
            // requested.
            List<string> reportElementTags = new List<string> { Lang.LineElementTag_Basic() };

            return new List<ReportElementDefinition>
            {
                new ReportElementDefinition(Lang.LineName(),
                                            ElementType,
                                            GetDefaultReportElementSettings(), reportElementTags)
            };
        }

        public bool PrepareCreateElement(ReportElementDefinition definition,
                                         IReportElementSettings settingsUpdater)
        {
            // Line elements need nothing from the user before creation, so creation always goes
            // ahead.
            return true;
        }

        public string ElementType => "JalvetroReportBuilder.ElementDefinitions.LineElement";
        public int ElementVersion => _settingsVersion;

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            IBoolSettingEditorDefinition boolSettingEditorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            // Binds the editor to the same key the view model reads; the final false is passed in
            // the same position as the default set in GetDefaultReportElementSettings.
            boolSettingEditorDefinition.Initialize(LineElementViewModel.LINE_ELEMENT_POSITION,
                                                   Lang.SettingHeadLine(), Lang.SettingHeadLine_Description(), false);
            editorDefinitionRegistrator.RegisterSettingsEditor(boolSettingEditorDefinition);
        }

        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            // Each call builds a new settings object: vertical off, plus a nested settings set for
            // the box format from IBoxFormatSettings for black with value 1. The view model reads
            // that nested set back under BOX_FORMAT_SETTING_KEY.
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
                   .SetBooleanSetting(LineElementViewModel.LINE_ELEMENT_POSITION, false)
                   .SetSettingsSet(LineElementViewModel.BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings(Media.Colors.Black, 1));
        }
    }
}
