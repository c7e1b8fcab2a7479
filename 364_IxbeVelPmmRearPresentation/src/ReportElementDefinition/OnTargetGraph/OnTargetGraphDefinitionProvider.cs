/*
 * Describes the on-target graph report element to the report builder: its type and version, its
 * default settings, its settings editors and how the element is created. Dependency injection
 * registers it as both a definition provider and a settings provider and supplies the view model
 * factory, the shared rear settings provider and the editor factories. RegisterSettingsEditors
 * builds the editors and GetDefaultSettings builds the stored defaults, so both must use the same
 * setting keys and color defaults. Localized texts come from the nested Lang class, partly during
 * construction and partly on each editor registration.
 */
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetGraph;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.OnTargetGraph
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("OnTargetGraph", "On Target Graph")]
    [GenerateLangText("OnTargetGraphTag_PMM", "PMM")]
    [GenerateLangText("CurveVisibility_DisplayName", "On Target Curve Visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    public partial class OnTargetGraphDefinitionProvider : ElementDefinitionProviderBase
	{
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Fixed type identifier returned by ElementType and written into the default settings
        /// together with ELEMENT_VERSION; it is the namespace text, not the class's full name.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.OnTargetGraph";

        /// <summary>
        /// Builds the graph view model that CreateElement hands back as the report element.
        /// </summary>
        private readonly IObjectFactory<IOnTargetGraphViewModel> _factory;
		private readonly IRearReportElementSettingsProvider _settingsProvider;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
		/// <summary>
		/// This is the same factory the base class receives; it is used here again for the curve
		/// visibility group.
		/// </summary>
		private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

		/// <summary>
		/// The element name and the show-only texts are read from resources for the base
		/// constructor, so a missing resource makes construction throw.
		/// </summary>
		public OnTargetGraphDefinitionProvider(IObjectFactory<IOnTargetGraphViewModel> factory,
			IRearReportElementSettingsProvider rearReportElementSettingsProvider,
			IObjectFactory<IBoolSettingEditorDefinition> boolSettingFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory) : base(Lang.OnTargetGraph(), boolSettingFactory, 
			Lang.ShowOnlyDisplayName(), 
			Lang.ShowOnlyDescription())
		{
		    _factory = factory;
		    _settingsProvider = rearReportElementSettingsProvider;
		    _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
		    _boolSettingEditorDefinitionFactory = boolSettingFactory;
		}

		public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;

	    /// <summary>
	    /// Integer values 0 to 5 are passed with each editor registration. FittingMode is 2 and
	    /// CurveStyle is 3, although CurveStyle is registered first, so any ordering by these
	    /// values differs from the call order.
	    /// </summary>
	    private enum SettingsOrder
	    {
	        Ear,
	        ViewMode,
	        FittingMode,
	        CurveStyle,
	        CurveColors,
	        CurveVisibility
	    }


        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
	    {
            // The base class's editors are registered before this element's own.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
	        // Each key here must match the key set in GetDefaultSettings, for example EarState;
	        // otherwise the editor and the stored default refer to different settings.
	        editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetEarReportElementSetting("EarState"), (int)SettingsOrder.Ear);
	        editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetViewModeReportElementSetting("OnTargetGraphViewMode"), (int)SettingsOrder.ViewMode);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetCurveStyleReportElementSetting("OnTargetGraphCurveStyle"), (int)SettingsOrder.CurveStyle);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetFittingModeElementSetting("OnTargetGraphFittingMode"), (int)SettingsOrder.FittingMode);
	        // The color items carry the same keys and hex defaults as GetDefaultSettings. Changing
	        // a default in only one place leaves the editor default and the stored default
	        // disagreeing.
	        SettingEditorItem<string> curve1Setting = new SettingEditorItem<string>("OnTargetCurve1Color", Lang.Curve1_DisplayName(), "#9400D3");
	        SettingEditorItem<string> curve2Setting = new SettingEditorItem<string>("OnTargetCurve2Color", Lang.Curve2_DisplayName(), "#FF8C00");
	        SettingEditorItem<string> curve3Setting = new SettingEditorItem<string>("OnTargetCurve3Color", Lang.Curve3_DisplayName(), "#87CEFA");
	        SettingEditorItem<string> curve4Setting = new SettingEditorItem<string>("OnTargetCurve4Color", Lang.Curve4_DisplayName(), "#008000");
	        SettingEditorItem<string> curve5Setting = new SettingEditorItem<string>("OnTargetCurve5Color", Lang.Curve5_DisplayName(), "#FF69B4");

	        // A factory-created color editor is initialized with the group texts and five items,
	        // then registered at position 4.
	        var colorSettingsEditorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
	        colorSettingsEditorDefinition.Initialize(Lang.CurveColor_DisplayName(), Lang.CurveColor_Description(), curve1Setting, curve2Setting, curve3Setting, curve4Setting, curve5Setting);
	        editorDefinitionRegistrator.RegisterSettingsEditor(colorSettingsEditorDefinition, (int) SettingsOrder.CurveColors);

	        // The visibility items default to true, matching the Curve1Visibility to
	        // Curve5Visibility defaults, so all five curves show until they are turned off.
	        SettingEditorItem<bool> curve1VisibilitySetting = new SettingEditorItem<bool>("Curve1Visibility", Lang.Curve1_DisplayName(), true);
	        SettingEditorItem<bool> curve2VisibilitySetting = new SettingEditorItem<bool>("Curve2Visibility", Lang.Curve2_DisplayName(), true);
	        SettingEditorItem<bool> curve3VisibilitySetting = new SettingEditorItem<bool>("Curve3Visibility", Lang.Curve3_DisplayName(), true);
	        SettingEditorItem<bool> curve4VisibilitySetting = new SettingEditorItem<bool>("Curve4Visibility", Lang.Curve4_DisplayName(), true);
	        SettingEditorItem<bool> curve5VisibilitySetting = new SettingEditorItem<bool>("Curve5Visibility", Lang.Curve5_DisplayName(), true);

	        // The instance created here gets its own group of five items and is registered at
	        // position 5.
	        var boolSettingsEditorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
	        boolSettingsEditorDefinition.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), curve1VisibilitySetting, curve2VisibilitySetting, curve3VisibilitySetting, curve4VisibilitySetting, curve5VisibilitySetting);
	        editorDefinitionRegistrator.RegisterSettingsEditor(boolSettingsEditorDefinition, (int)SettingsOrder.CurveVisibility);
	    }

		public override IReportElement CreateElement()
		{
			return _factory.CreateInstance();
		}

		/// <summary>
		/// String settings store the ToString text of the chosen defaults, so anything reading them
		/// gets text, not the values themselves; colors are stored as hex text.
		/// </summary>
		private ReportElementSettingsVO GetDefaultSettings()
		{
			return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("EarState", Ear.None.ToString())
                .SetStringSetting("OnTargetGraphFittingMode", FittingMode.Maximum.ToString())
                .SetStringSetting("OnTargetGraphViewMode", ViewModes.RealEarResponse.ToString())
                .SetStringSetting("OnTargetGraphCurveStyle", CurveStyle.Solid.ToString())
                .SetColorSetting("OnTargetCurve1Color", "#9400D3")
                .SetColorSetting("OnTargetCurve2Color", "#FF8C00")
                .SetColorSetting("OnTargetCurve3Color", "#87CEFA")
                .SetColorSetting("OnTargetCurve4Color", "#008000")
                .SetColorSetting("OnTargetCurve5Color", "#FF69B4")
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true);
		}
		/// <summary>
		/// Allows creation in every case; the definition and settings arguments are not inspected.
		/// </summary>
		public override bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
		{
			return true;
		}

		/// <summary>
		/// Built from a new ReportElementSettingsVO on every call.
		/// </summary>
		public override ReportElementSettingsVO GetElementDefinitions()
		{
			return GetDefaultSettings();
		}

		/// <summary>
		/// Returns the same fixed text on every call, independent of culture or settings.
		/// </summary>
		public override string SettingKey => "ShowIfContentKey";

		/// <summary>
		/// Looked up from resources on each read, so it follows the current UI culture and throws
		/// if the tag key is missing.
		/// </summary>
		public override string Tag => Lang.OnTargetGraphTag_PMM();
    }
}
