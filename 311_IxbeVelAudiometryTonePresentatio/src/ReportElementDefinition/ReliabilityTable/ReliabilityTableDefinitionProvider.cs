/*
 * Describes the reliability table report element: it supplies the element's name and tag, builds
 * its view model through an injected factory and reports an element type and version. Unlike the
 * PTA table provider, it registers no editors of its own, and its element definition holds only
 * type and version with no default values. The element name, show-only texts and bool editor
 * factory go straight to the base constructor. Display text is read through the nested Lang class,
 * which throws if a resource key is missing.
 */
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ReliabilityTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;


namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ReliabilityTable
{
    /// <summary>
    /// The four keys declared here are exactly the four keys the Lang methods below pass to
    /// GetString.
    /// </summary>
    [GenerateLangText("ReliabilityTable", "Reliability Table")]
    [GenerateLangText("ReliabilityTableTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ReliabilityTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Returned by ElementType and stamped, with ELEMENT_VERSION, into the object
        /// GetElementDefinitions returns.
        /// </summary>
        private const string TONE_RELIABILITY_TABLE_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ReliabilityTableElement";
        private readonly IObjectFactory<IReliabilityTableViewModel> _factory;
        /// <summary>
        /// Assigned in the constructor and held for the lifetime of the provider.
        /// </summary>
        private readonly IToneReportElementSettingsProvider _toneReportElementSettingsProvider;

        /// <summary>
        /// The bool editor factory type is written out in full because its namespace is not
        /// imported in this file.
        /// </summary>
        public ReliabilityTableDefinitionProvider(IObjectFactory<IReliabilityTableViewModel> factory, IToneReportElementSettingsProvider toneReportElementSettingsProvider, IObjectFactory<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors.IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.ReliabilityTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
            _factory = factory;
        }

        /// <summary>
        /// A new settings object on each call, holding only type and version and no setting values.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        /// <summary>
        /// Creates a new view model per call and returns it as the IReportElement.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override string Tag
        {
            get { return Lang.ReliabilityTableTag_Audiometry(); }
        }

        public override string ElementType
        {
            get { return TONE_RELIABILITY_TABLE_TYPE; }
        }

        /// <summary>
        /// Always true; neither argument is read.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// The same key string PtaTableDefinitionProvider returns for its show-only option.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        public override int ElementVersion { get { return ELEMENT_VERSION; } }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string ReliabilityTable() { return GetString(@"ReliabilityTable"); }
            public static string ReliabilityTableTag_Audiometry(){return GetString(@"ReliabilityTableTag_Audiometry");}
            public static string ShowOnlyDisplayName() { return GetString(@"ShowOnlyDisplayName"); }
            public static string ShowOnlyDescription() { return GetString(@"ShowOnlyDescription"); }

            /// <summary>
            /// A missing resource becomes an InvalidOperationException naming the key instead of a
            /// null string.
            /// </summary>
            private static string GetString(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ReliabilityTable.ReliabilityTableDefinitionProvider", typeof(ReliabilityTableDefinitionProvider).Assembly);
        }
    }
}
