/*
 * Describes a QuickSIN result table report element and is registered as both its definition
 * provider and its settings provider. Its localized name and show-if-content texts go to
 * ElementDefinitionProviderBase, and CreateElement returns a new view model from the injected
 * factory. The element type and version live in constants. GetElementDefinitions builds its
 * settings through GetDefaultSettings, which stores only those two values. Strings come from the
 * nested Lang class, which throws on any missing resource key, including keys read during
 * construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinResultTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.QuickSinResultTable
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]

    [GenerateLangText("QuickSinResultTable", "QuickSIN Result Table")]
    [GenerateLangText("QuickSinResultTableTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    public class QuickSinResultTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Reported through ElementVersion and written into every settings value object this class
        /// builds.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// A fixed literal, so renaming the namespace leaves the element type unchanged.
        /// </summary>
        private const string QUICK_SIN_TYPE = "IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.QuickSinResultTable";

        private readonly IObjectFactory<IQuickSinResultTableViewModel> _factory;

        public QuickSinResultTableDefinitionProvider(IObjectFactory<IQuickSinResultTableViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.QuickSinResultTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
        }

        public override string Tag
        {
            get { return Lang.QuickSinResultTableTag_Audiometry(); }
        }

        public override string ElementType
        {
            get { return QUICK_SIN_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always true: this provider checks nothing before an element is created.
            return true;
        }

        public override string SettingKey
        {
            // The literal equals LipReadResultTableViewModel.LIPREAD_RESULT_SHOWIFCONTENT_KEY but
            // is not tied to it, so changing one does not change the other.
            get { return "ShowIfContentKey"; }
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Builds a new object on each call, so callers never share one settings instance.
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match this class's embedded resource; lookups use the current UI
            /// culture.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.QuickSinResultTable.QuickSinResultTableDefinitionProvider", typeof(QuickSinResultTableDefinitionProvider).Assembly);

            public static string QuickSinResultTable()
            {
                return GetText("QuickSinResultTable");
            }

            public static string QuickSinResultTableTag_Audiometry()
            {
                return GetText("QuickSinResultTableTag_Audiometry");
            }

            public static string ShowOnlyDisplayName()
            {
                return GetText("ShowOnlyDisplayName");
            }

            public static string ShowOnlyDescription()
            {
                return GetText("ShowOnlyDescription");
            }

            private static string GetText(string key)
            {
                // A null result means the key was not found after culture fallback; it is turned
                // into an exception that names the key.
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
