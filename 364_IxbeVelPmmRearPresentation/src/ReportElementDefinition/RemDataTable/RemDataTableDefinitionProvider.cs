/*
 * Defines the response-table report element: its type name, version and tag, its default settings,
 * the editors for ear, view mode, fitting mode, scale and curve colors, and the table's view model
 * created from an injected factory. Settings are stored as strings holding enum member names under
 * fixed keys. The same keys and names appear both in GetDefaultSettings and in
 * RegisterSettingsEditors, so they must be changed together. Ear and view mode option labels come
 * from enum resource providers, while the scale labels and all editor texts come from this class's
 * Lang.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RemDataTable
{
    #region Lang

    [GenerateLangText("RemDataTable", "Aided Response Table")]
    [GenerateLangText("RemDataTable_Tag", "PMM")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("Ear", "Ear")]
    [GenerateLangText("EarDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("TargetTypeTag", "View mode")]
    [GenerateLangText("ScaleTag", "Scale")]
    [GenerateLangText("TargetTypeDescription", "Choose from which target type the graph should show data for.")]
    [GenerateLangText("ScaleDescription", "Choose scale the table should show the data in.")]
    [GenerateLangText("Scale_HL", "HL")]
    [GenerateLangText("Scale_SPL", "SPL")]
    #endregion

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class RemDataTableDefinitionProvider : RearElementDefinitionProviderBase
    {
        #region Fields
        private IObjectFactory<IRemDataTableViewModel> _factory;
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingsProviderFactory;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        private readonly IRearReportElementSettingsProvider _settingsProvider;
        #endregion

        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Public, unlike the version constant, so the type name can be read from outside this
        /// class.
        /// </summary>
        public const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RemDataTable";

        #region Lang constants
        /// <summary>
        /// Setting keys shared by the default settings and the enum editors; a value written under
        /// one key is offered for editing only by the editor using the same key.
        /// </summary>
        private const string EAR_NOTATION = "RemDataTableEar";
        private const string TARGET_TYPE_NOTATION = "RemDataTableTargetType";
        private const string SCALE_NOTATION = "RemDataTableScale";
        #endregion

        public override string Tag => Lang.RemDataTable_Tag();

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        #region Resource providers
        /// <summary>
        /// These turn Ear and ViewModes values into display labels for the editor options, using
        /// the resource classes passed in.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(AidedResponseResources));
        private readonly EnumResourceProvider<ViewModes> _targetTypeResourceProvider = new EnumResourceProvider<ViewModes>(typeof(CommonPresentation.Interface.ViewModeResources));
        #endregion

        #region Ctor
        /// <summary>
        /// Passes null as the last base argument, whereas this class builds its own enum editors
        /// from _stringAsEnumSettingsProviderFactory. Lang texts are read here, so a missing
        /// resource fails construction.
        /// </summary>
        public RemDataTableDefinitionProvider(IObjectFactory<IRemDataTableViewModel> factory, IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingsProviderFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory, IRearReportElementSettingsProvider rearReportElementSettingsProvider)
            : base(Lang.RemDataTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription(), colorSettingEditorDefinitionFactory, null)
        {
            _settingsProvider = rearReportElementSettingsProvider;
            _factory = factory;
            _stringAsEnumSettingsProviderFactory = stringAsEnumSettingsProviderFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }
        #endregion

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override string SettingKey { get { return "ShowOnlyIfContent"; } }

        /// <summary>
        /// Accepts every definition without inspecting it or changing the settings.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Builds the settings from scratch rather than from base defaults: Left ear, FTG view
        /// mode, SPL scale, Rear fitting mode and five curve colors. Each value is stored as the
        /// enum member name, so for example "RemDataTableScale" holds "SPL". Each value equals the
        /// first option of the matching editor list below, which is also that editor's default
        /// item.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting(EAR_NOTATION, Ear.Left.ToString())
                .SetStringSetting(TARGET_TYPE_NOTATION, ViewModes.FTG.ToString())
                .SetStringSetting(EAR_NOTATION, Ear.Left.ToString())
                .SetStringSetting(SCALE_NOTATION, Scale.SPL.ToString())
                .SetStringSetting("RemDataTableFittingMode", FittingMode.Rear.ToString())
                .SetColorSetting("RearCurve1Color", COLOR_CURVE1)
                .SetColorSetting("RearCurve2Color", COLOR_CURVE2)
                .SetColorSetting("RearCurve3Color", COLOR_CURVE3)
                .SetColorSetting("RearCurve4Color", COLOR_CURVE4)
                .SetColorSetting("RearCurve5Color", COLOR_CURVE5);
        }

        /// <summary>
        /// The values are implicit, from Ear as 0 through CurveColors as 4, and each is passed as
        /// an editor's position. The registration calls below do not follow this sequence, so
        /// changing these members, not reordering the calls, is what changes the numbers given to
        /// the registrator.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            ViewMode,
            FittingMode,
            Scale,
            CurveColors
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            // Curve colors are registered right after the base editors, with order number 4.
            RegisterCurveColorSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.CurveColors);

            // Left is listed first, so earItems.First() makes it the editor's default, matching
            // GetDefaultSettings.
            var earItems = new List<EnumSettingValueVO> { new EnumSettingValueVO(Ear.Left.ToString(), _earResourceProvider.GetString(Ear.Left)), new EnumSettingValueVO(Ear.Right.ToString(), _earResourceProvider.GetString(Ear.Right)) };
            var earRearElementSetting = _stringAsEnumSettingsProviderFactory.CreateInstance();
            earRearElementSetting.Initialize(EAR_NOTATION, Lang.Ear(), Lang.EarDescription(), earItems.First(), false, earItems.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(earRearElementSetting, (int)SettingsOrder.Ear);

            // The fitting mode editor comes ready-made from the settings provider under the same
            // key that the defaults use.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetFittingModeElementSetting("RemDataTableFittingMode"), (int)SettingsOrder.FittingMode);

            // Offers FTG, ICP and ICTS. FTG is listed first, so it is both the editor's default
            // item and the stored default.
            var targetTypeItems = new List<EnumSettingValueVO> { new EnumSettingValueVO(ViewModes.FTG.ToString(), _targetTypeResourceProvider.GetString(ViewModes.FTG)), new EnumSettingValueVO(ViewModes.ICP.ToString(), _targetTypeResourceProvider.GetString(ViewModes.ICP)), new EnumSettingValueVO(ViewModes.ICTS.ToString(), _targetTypeResourceProvider.GetString(ViewModes.ICTS)) };
            var targetTypeRearElementSetting = _stringAsEnumSettingsProviderFactory.CreateInstance();
            targetTypeRearElementSetting.Initialize(TARGET_TYPE_NOTATION, Lang.TargetTypeTag(), Lang.TargetTypeDescription(), targetTypeItems.First(), false, targetTypeItems.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(targetTypeRearElementSetting, (int)SettingsOrder.ViewMode);

            // Scale labels come from Lang instead of an enum resource provider. SPL comes first
            // and is therefore the default, and this is the only editor here initialized with true
            // as the fifth argument.
            var scaleItems = new List<EnumSettingValueVO> { new EnumSettingValueVO(Scale.SPL.ToString(), Lang.Scale_SPL()), new EnumSettingValueVO(Scale.HL.ToString(), Lang.Scale_HL()) };
            var scaleRearElementSetting = _stringAsEnumSettingsProviderFactory.CreateInstance();
            scaleRearElementSetting.Initialize(SCALE_NOTATION, Lang.ScaleTag(), Lang.ScaleDescription(), scaleItems.First(), true, scaleItems.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(scaleRearElementSetting, (int)SettingsOrder.Scale);
        }
    }
}
