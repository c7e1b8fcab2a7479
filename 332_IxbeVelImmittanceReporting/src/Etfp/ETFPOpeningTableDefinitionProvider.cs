/*
 * Describes the ETFP opening table report element to the report builder and creates its view model
 * through an injected factory. The three public key constants are the setting names that
 * ETFPOpeningTableVM reads back in SettingsUpdated. GetDefinitions extends the base definitions
 * with one entry whose table type is EtfpOpeningTable. GetElementDefinitions seeds the side
 * setting with Right. RegisterSettingsEditors adds a Left/Right side editor after the base
 * editors. The base is given the show-only-if-content strings and a bool editor factory, and
 * SettingKey points it at the ShowOnlyIfContent key.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ResourceStrings = IxbeVel.Immittance.Reporting.Properties.Resource;

namespace IxbeVel.Immittance.Reporting.Etfp
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ETFPOpeningTableDefinitionProvider : ElementDefinitionProviderBase, IReportElementDefinitionProvider
    {
        private readonly IObjectFactory<ETFPOpeningTableVM> _etfpOpeningTableFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumEditorFactory;

        /// <summary>
        /// Setting keys shared with ETFPOpeningTableVM. Renaming one without the other makes the
        /// view model fall back to its defaults: Right, false and EtfpOpeningTable.
        /// </summary>
        public const string SideKey = "SideKey";
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";
        public const string EtfpOpeningTableTypeKey = "EtfpOpeningTableType";

        public ETFPOpeningTableDefinitionProvider(
            IObjectFactory<ETFPOpeningTableVM> etfpOpeningTableFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(ResourceStrings.OtoflexETFPOpeningTableElementName, boolSettingEditorDefinitionFactory,
                ResourceStrings.ShowOnlyIfContent_DisplayName, ResourceStrings.ShowOnlyIfContent_Description)
        {
            _etfpOpeningTableFactory = etfpOpeningTableFactory;
            _enumEditorFactory = enumEditorFactory;
        }

        public override string ElementType => "IxbeVel.Immittance.Reporting.Etfp.ETFPOpeningTable";

        /// <summary>
        /// Matches the version literal passed to ReportElementSettingsVO in GetElementDefinitions.
        /// </summary>
        public override int ElementVersion => 1;

        public override string Tag => ResourceStrings.ImmittanceOtoflexCategoryName;

        public override string SettingKey => ShowOnlyIfContent;

        public override IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // Copies the base definitions first, then appends one entry whose settings carry the
            // table type. ETFPOpeningTableVM parses that type to choose its display name.
            return new List<ReportElementDefinition>(base.GetDefinitions())
            {
                new ReportElementDefinition(
                    ResourceStrings.ETFPOpeningTableElementName,
                    ElementType,
                    GetElementDefinitions().SetStringSetting(EtfpOpeningTableTypeKey, EtfpOpeningTableType.EtfpOpeningTable.ToString()),
                    new List<string> { ResourceStrings.ImmittanceCategoryName }),
            };
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // New elements start on the right side. A saved value that converts to NotSet also
            // falls back to Right in the view model.
            return new ReportElementSettingsVO(ElementType, 1)
                .SetStringSetting(SideKey, ReportingCommon.ImmittanceReportSide.Right.ToString());
        }

        public override IReportElement CreateElement()
        {
            // Each call yields a view model from the injected factory.
            return _etfpOpeningTableFactory.CreateInstance();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            var sideEditor = _enumEditorFactory.CreateInstance();
            var possibleSides = GetPossibleSides();
            // The editor's default argument is the first list entry, Left. Reordering
            // GetPossibleSides changes that default.
            sideEditor.Initialize(
                    SideKey,
                    ResourceStrings.TableSideName,
                    ResourceStrings.TableSideDescription,
                    possibleSides.First(),
                    possibleSides.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(sideEditor);
        }

        /// <summary>
        /// Values are the enum names as text, which is the form ReportingCommon.StringToEar
        /// converts back in the view model.
        /// </summary>
        private List<EnumSettingValueVO> GetPossibleSides()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Left.ToString(), ResourceStrings.SideLeft),
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Right.ToString(), ResourceStrings.SideRight)
            };
        }
    }
}
