/*
 * Describes a lip-read result table report element, and the DI container registers it as both its
 * definition provider and its settings provider. The constructor passes three localized strings
 * and the injected bool editor factory to ElementDefinitionProviderBase: the element name, the
 * show-if-content display name and its description. CreateElement then builds each new element as
 * a view model from the injected factory. All user-visible strings are read through the nested
 * Lang class, so a missing resource key makes construction throw.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.LipReadResultTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.LipReadResultTable
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]

    [GenerateLangText("LipRead_Tag", "Audiometry Speech")]
    [GenerateLangText("LipReadResultTable", "LipRead Result Table")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    public class LipReadResultTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Supplies a new view model on each CreateElement call; the provider keeps no reference to
        /// what it creates.
        /// </summary>
        private readonly IObjectFactory<ILipReadResultTableViewModel> _factory;

        public LipReadResultTableDefinitionProvider(IObjectFactory<ILipReadResultTableViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.LipReadResultTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // The settings carry only the element type and version; no default is written for the
            // show-if-content key.
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always true, so creation of this element is never vetoed here.
            return true;
        }

        public override string Tag
        {
            get { return Lang.LipRead_Tag(); }
        }

        public override string ElementType
        {
            // A fixed literal rather than one derived from the type name, so renaming the
            // namespace does not change the element type.
            get { return "IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.LipReadResultTable"; }
        }

        public override int ElementVersion
        {
            get { return 1; }
        }

        public override string SettingKey
        {
            // Reuses the view model's constant, so this provider and the view model it creates
            // name the same setting.
            get { return LipReadResultTableViewModel.LIPREAD_RESULT_SHOWIFCONTENT_KEY; }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match the embedded resource for this class; GetString then looks
            /// keys up for the current UI culture.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.LipReadResultTable.LipReadResultTableDefinitionProvider", typeof(LipReadResultTableDefinitionProvider).Assembly);

            public static string LipRead_Tag()
            {
                return GetText("LipRead_Tag");
            }

            public static string LipReadResultTable()
            {
                return GetText("LipReadResultTable");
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
                // A missing key throws instead of returning null, so a missing resource shows up
                // at the first lookup rather than as an empty label.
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
