/*
 * Describes the tympanogram compare element to the report builder. It supplies one definition in
 * the immittance category with default settings, a factory hook for new elements and a settings
 * editor for the ear side. The dependency-injection attributes register this one class under three
 * provider interfaces. The SideKey setting links it to the element view model, which reads that
 * key in SettingsUpdated to pick the ear whose tests are shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.Immittance.Utility;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Immittance.Reporting.TympCompare
{
    [ExcludeFromCodeCoverage]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class TympCompareDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        private readonly IObjectFactory<ITympCompareReportElementVm> _reportElementFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumEditorFactory;
        /// <summary>
        /// Setting name also read by TympCompareReportElementVm.SettingsUpdated, so both classes
        /// use this one constant.
        /// </summary>
        internal const string SideKey = "SideKey";
        /// <summary>
        /// Stamped into the default settings and returned by ElementVersion, so both report the
        /// same version.
        /// </summary>
        private const int ELEMENT_VERSION = 1;

        public TympCompareDefinitionProvider(IObjectFactory<ITympCompareReportElementVm> reportElementFactory, 
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumEditorFactory)
        {
            _reportElementFactory = reportElementFactory;
            _enumEditorFactory = enumEditorFactory;
        }

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var categoryList = new List<String> { Resource.ImmittanceCategoryName };

            // The definition and its default settings carry the same ElementType string.
            var elementDefinition = new ReportElementDefinition(Resource.TympCompareElementName, ElementType, GetDefaultSettings(), categoryList);
            var listToReturn = new List<ReportElementDefinition> { elementDefinition};

            return listToReturn;
        }
        
        private ReportElementSettingsVO GetDefaultSettings()
        {
            var settings = new ReportElementSettingsVO(ElementType, ELEMENT_VERSION);
            // Default side is Right, stored as the enum's name text.
            return settings.SetStringSetting(SideKey, ReportingCommon.ImmittanceReportSide.Right.ToString());
        }

        public IReportElement CreateElement()
        {
            var element = _reportElementFactory.CreateInstance();

            // Outside the host named by IsInUseByZalrivio there is no measurement data at
            // creation, so the element starts in its empty look.
            if(!AppInfoUtil.IsInUseByZalrivio)
            {
                element.ShowMyselfAsEmpty();
            }
            
            return element;
        }

        /// <summary>
        /// Always returns true without reading the definition or touching the settings.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var editor = _enumEditorFactory.CreateInstance();
            var possibleSides = GetPossibleSides();
            // The editor offers Left and Right under SideKey, with the list's first entry, Left,
            // passed ahead of the full list of options.
            editor.Initialize(SideKey, Resource.TableSideName, Resource.TableSideDescription, possibleSides.First(), possibleSides.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(editor);
        }

        /// <summary>
        /// Each option pairs the enum name used as the stored value with a display text from the
        /// resources.
        /// </summary>
        private List<EnumSettingValueVO> GetPossibleSides()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Left.ToString(), Resource.SideLeft), 
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Right.ToString(), Resource.SideRight)
            };
        }

        /// <summary>
        /// Constant identifier, also placed inside every definition and settings object this
        /// provider builds.
        /// </summary>
        public string ElementType { get { return "IxbeVel.Immittance.Reporting.TympCompare.ReportElement"; } }
        public int ElementVersion { get { return ELEMENT_VERSION; } }
    }
}
