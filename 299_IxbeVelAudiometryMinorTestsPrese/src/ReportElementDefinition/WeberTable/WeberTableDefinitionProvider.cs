/*
 * Describes the Weber table report element to the report builder. It is registered both as a
 * definition provider and as a settings provider, and it supplies a fixed element type string and
 * version. Each element it builds is a Weber table view model obtained from an injected factory.
 * The localized name, the tag and the show-only-if-content labels come from the assembly's
 * resources through the nested Lang helper. The setting key it exposes is the view model's own
 * constant, so the boolean the settings editor writes is the one the view model reads back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.WeberTable;
using IxbeVel.ReportBuilder.ReportBuilderModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.WeberTable
{
    /// <summary>
    /// Defines the ReportElement corresponding to the Weber Table.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("WeberTable", "Weber Table")]
    [GenerateLangText("WeberTableTag_Audiometry", "Audiometry Other")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    public class WeberTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Source of the view model returned by CreateElement; each CreateElement call returns
        /// whatever this factory's CreateInstance yields.
        /// </summary>
        private readonly IObjectFactory<IWeberTableViewModel> _factory;

        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Element kind identifier, paired with ELEMENT_VERSION in GetElementDefinitions; changing
        /// either changes what the created settings values carry.
        /// </summary>
        private const String ELEMENT_TYPE = "IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.WeberTable";

        #region Overrides
        public override string Tag
        {
            get
            {
                // Resolved from resources on every read, so a missing key throws
                // InvalidOperationException when the tag is read, not at construction.
                return Lang.WeberTableTag_Audiometry();
            }
        }

        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => ELEMENT_VERSION;
        #endregion

        /// <summary>
        /// The element name and both show-only labels are read here, so a missing resource key
        /// makes construction throw; the bool editor factory is handed to the base class together
        /// with those labels.
        /// </summary>
        public WeberTableDefinitionProvider(IObjectFactory<IWeberTableViewModel> factory,
                                            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.WeberTable(),
                   boolSettingEditorDefinitionFactory,
                   Lang.ShowOnlyDisplayName(), 
                   Lang.ShowOnlyDescription())
        {
            _factory = factory;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Builds a fresh settings value carrying only the element type and version; no setting
            // values are added here.
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        public override IReportElement CreateElement()
        {
            return this._factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Accepts the request unconditionally; neither the definition nor the settings updater
            // is read.
            return true;
        }

        #region ShowOnlyDisplayName
        public override String SettingKey
        {
            get
            {
                // Uses the Weber table view model's constant, so the key the editor stores is the
                // one the view model looks up.
                return WeberTableViewModel.SHOWIFCONTENT_KEY;
            }
        }
        #endregion


        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks strings up in the resource set named after this class inside the same
            /// assembly.
            /// </summary>
            private static ResourceManager _rm =
                new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.WeberTable.WeberTableDefinitionProvider",
                           typeof(WeberTableDefinitionProvider).Assembly);

            public static string WeberTable()
            {
                // Each accessor throws InvalidOperationException when the key has no string,
                // instead of returning null.
                string str = _rm.GetString("WeberTable");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "WeberTable");
                return str;
            }

            public static string WeberTableTag_Audiometry()
            {
                string str = _rm.GetString("WeberTableTag_Audiometry");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "WeberTableTag_Audiometry");
                return str;
            }

            public static string ShowOnlyDisplayName()
            {
                string str = _rm.GetString("ShowOnlyDisplayName");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "ShowOnlyDisplayName");
                return str;
            }

            public static string ShowOnlyDescription()
            {
                string str = _rm.GetString("ShowOnlyDescription");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "ShowOnlyDescription");
                return str;
            }
        } // Lang
    } // class
}
