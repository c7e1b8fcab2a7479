/*
 * Describes a dynamic tympanogram table element to the report builder and registers it under both
 * the settings-provider and definition-provider interfaces. It reports the element's category tag,
 * type name and version, and creates the element through an injected factory. The default settings
 * store the ear choice as an Ear name, with "None" meaning both ears, and a row limit of 10. On
 * top of the base class's editors, it registers an enum editor for the ear and an int editor for
 * the row limit.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    [RegisterType(typeof (IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class TympTableDynamicDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// This one constant is reported as ElementVersion and also stamped into the default
        /// settings.
        /// </summary>
        private const int ELEMENT_VERSION = 1;

        /// <summary>
        /// This default lies inside the 1 to 100 span given to the row editor.
        /// </summary>
        public const int DEFAULT_MAX_ROWS = 10;
        public const string SHOW_ONLY_IF_CONTENT = "ShowOnlyIfContent";
        /// <summary>
        /// The stored value is "Left", "Right" or "None"; ReportingCommon.StringToEar maps anything
        /// other than Left or Right to Ear.None.
        /// </summary>
        public const string EAR_SETTING_KEY = "TympEar";
        public const string MAX_NUMBER_OF_ROW_SETTING_KEY = "MaxNumberOfRows";
        private readonly IObjectFactory<ITympTableDynamicVm> _tympTableDynamicFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<IIntSettingEditorDefinition> _intSettingEditorFactory;


        public override string Tag
        {
            get { return Properties.Resource.ImmittanceCategoryName; }
        }

        public override string ElementType
        {
            // The default settings in GetElementDefinitions carry this same type name.
            get { return "IxbeVel.Immittance.Reporting.TympTable.TympTableDynamic"; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        /// <summary>
        /// The bool editor factory and the show-only-if-content texts are handed to the base class
        /// and not kept here.
        /// </summary>
        public TympTableDynamicDefinitionProvider(IObjectFactory<ITympTableDynamicVm> tympTableDynamicFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory, IObjectFactory<IIntSettingEditorDefinition> intSettingEditorFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory)
            : base(Properties.Resource.TympTableDynamic, boolSettingEditorFactory, Properties.Resource.ShowOnlyIfContent_DisplayName, Properties.Resource.ShowOnlyIfContent_Description)
        {
            _tympTableDynamicFactory = tympTableDynamicFactory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _intSettingEditorFactory = intSettingEditorFactory;
        }

        public override IReportElement CreateElement()
        {
            return _tympTableDynamicFactory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // The defaults are both ears, stored as Ear.None's name, and DEFAULT_MAX_ROWS rows.
            var def = new ReportElementSettingsVO(ElementType, ELEMENT_VERSION)
                .SetStringSetting(EAR_SETTING_KEY, Ear.None.ToString())
                .SetIntSetting(MAX_NUMBER_OF_ROW_SETTING_KEY, DEFAULT_MAX_ROWS);
            return def;

        }

        public override string SettingKey
        {
            get { return SHOW_ONLY_IF_CONTENT; }
        }

        public override bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // The element needs no preparation, so creation always goes ahead.
            return true;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class registers its editors first, and the ear and row editors are added
            // after them.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            var enumSetting = _enumSettingEditorFactory.CreateInstance();
            var leftValue = new EnumSettingValueVO(Ear.Left.ToString(), Properties.Resource.TympTableDynamicSideLeft);
            var rightValue = new EnumSettingValueVO(Ear.Right.ToString(), Properties.Resource.TympTableDynamicSideRight);
            // The "both" option stores Ear.None's name, matching the default written by
            // GetElementDefinitions.
            var bothValue = new EnumSettingValueVO(Ear.None.ToString(), Properties.Resource.TympTableDynamicSideBoth);
            // bothValue is passed once before the three options and again among them, after Left
            // and Right.
            enumSetting.Initialize(EAR_SETTING_KEY, Properties.Resource.TympTableDynamicSideName, Properties.Resource.TympTableDynamicDescription, bothValue, leftValue, rightValue, bothValue);
            editorDefinitionRegistrator.RegisterSettingsEditor(enumSetting);

            var intSetting = _intSettingEditorFactory.CreateInstance();
            // The row editor gets DEFAULT_MAX_ROWS followed by 1 and 100.
            intSetting.Initialize(MAX_NUMBER_OF_ROW_SETTING_KEY, Properties.Resource.TympTableDynamicMaxRowsName, Properties.Resource.TympTableDynamicMaxRowsDescription, DEFAULT_MAX_ROWS, 1, 100);
            editorDefinitionRegistrator.RegisterSettingsEditor(intSetting);

        }


    }
}
