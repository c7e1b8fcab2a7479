/*
 * Describes the ETFP graph element to the report builder and creates its view model through an
 * injected factory. It declares the default settings, which are side Right and a pressure scale of
 * 0 to 450. It also registers two choice editors, one for side and one for pressure scale, on top
 * of the show-only-if-content editor that the base class registers. The pressure scale choices
 * come from four fixed ranges. Each choice is shown as a "lower to upper daPa" label and carries
 * its own Range object as the value. The setting keys declared here as constants are the same keys
 * the graph view model reads back when its settings change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

using Resource = IxbeVel.Immittance.Reporting.Properties.Resource;

namespace IxbeVel.Immittance.Reporting.Etfp
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ETFPGraphReportDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<ETFPGraphReportVM> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorDefinitionFactory;
        /// <summary>
        /// The default side is stored as the enum name string, the same string form used by the
        /// side editor's values.
        /// </summary>
        private readonly string _defSide = ReportingCommon.ImmittanceReportSide.Right.ToString();
        /// <summary>
        /// Label format for pressure ranges; for example, GetRangeString(-450, 0) produces "-450 to
        /// 0 daPa".
        /// </summary>
        public const string RangeDispalyFormat = "{0} to {1} daPa";

        public ETFPGraphReportDefinitionProvider(IObjectFactory<ETFPGraphReportVM> factory,
                                                IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorDefinitionFactory,
                                                IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
           : base(Resource.ETFPGraphElementName,
                  boolSettingEditorDefinitionFactory,
                  Resource.ShowOnlyIfContent_DisplayName,
                  Resource.ShowOnlyIfContent_Description)
        {
            _factory = factory;
            _enumSettingEditorDefinitionFactory = enumSettingEditorDefinitionFactory;
        }

        public override string ElementType => ElementTypeName;

        public override int ElementVersion => 1;

        public override string Tag => Resource.ImmittanceCategoryName;

        public const string ElementTypeName = "EtfpGraphReportElement";

        /// <summary>
        /// Hides the base class member of the same name with `new`. SettingKey returns this value,
        /// and the view model uses it to read the boolean setting.
        /// </summary>
        public new const string ShowOnlyIfContent = "ShowOnlyIfContent";
        public const string SideKey = "SideKey";
        public const string PressureScalesKey = "PressureScales";

        public override string SettingKey => ShowOnlyIfContent;

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // The default scale is stored as a complex XML setting holding a Range. The view model
            // later widens it into the graph's Y limits.
            return new ReportElementSettingsVO(ElementTypeName, ElementVersion)
                        .SetStringSetting(SideKey, _defSide)
                        .SetComplexXmlSetting(PressureScalesKey, new Range(0,450))
                        ;
        }

        public override void RegisterSettingsEditors(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition.IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class registers its show-only-if-content boolean editor first, and the two
            // editors below follow it.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            var sideEditor = _enumSettingEditorDefinitionFactory.CreateInstance();
            var s = this.GetPossibleSides();
            // The editor's initial value is the first list entry, which is Left. This is separate
            // from the Right default stored in GetElementDefinitions.
            sideEditor.Initialize(SideKey,
                                  Resource.SideName,
                                  Resource.SideDescription,
                                  s.First(),
                                  s.ToArray()
                                  );
            editorDefinitionRegistrator.RegisterSettingsEditor(sideEditor);

            var prScaleEditor = this._enumSettingEditorDefinitionFactory.CreateInstance();
            var pr = this.GetValidRangeValues();
            // The first range in the list, 0 to 450, becomes this editor's initial value, so the
            // order of GetAllPossibleRages matters.
            prScaleEditor.Initialize(PressureScalesKey, 
                                    Resource.EtfpGraphPressureScale,
                                    Resource.EtfpGraphPressureScaleDescription,
                                    pr.First(),
                                    pr.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(prScaleEditor);

        }


        private List<EnumSettingValueVO> GetPossibleSides()
        {
            return new List<EnumSettingValueVO>()
            {  
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Left.ToString(),
                                        Resource.SideLeft),
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Right.ToString(),
                                        Resource.SideRight)
            };

        }

        private List<EnumSettingValueVO> GetValidRangeValues()
        {
            // Each range becomes a choice whose key and display text are the same label, with a
            // new Range boxed as the value. For example, Range(-600, 450) becomes "-600 to 450
            // daPa" for both key and display text.
            return GetAllPossibleRages().Select(x => new EnumSettingValueVO(GetRangeString(x.LowerBound,x.UpperBound),
                                                                          GetRangeString(x.LowerBound,x.UpperBound),
                                                                          new Range(x.LowerBound, x.UpperBound) as object)).ToList();
        }

        public string GetRangeString(int lower, int higher)
        {
            return String.Format(RangeDispalyFormat, lower, higher);
        }

        private List<Range> GetAllPossibleRages()
        {
            // The order here is the order the choices appear in the editor, and the first entry is
            // the one preselected.
            return new List<Range>()
            {
                new Range(0,450),
                new Range(-450,0),
                new Range(-450,450),
                new Range(-600,450)
            };
        }
    }
}
