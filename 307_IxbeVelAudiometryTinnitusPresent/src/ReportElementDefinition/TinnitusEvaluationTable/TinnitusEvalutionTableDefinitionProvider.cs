/*
 * Describes the tinnitus evaluation table as a report element and creates instances of it. The
 * constructor passes the base class a localized title, a factory for bool setting editors, and the
 * localized name and description of the "show only if content" option. GetElementDefinitions
 * reports the fixed type string and version. CreateElement asks the injected factory for a new
 * view model, which is returned as the report element. The nested Lang class reads each label from
 * the assembly's resources and throws when a key is missing, so construction fails if any of these
 * labels is absent.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Audiometry.TinnitusPresentation.ReportElementDefinition.TinnitusEvaluationTable
{
    [GenerateLangText(key: "TinnitusEvaluationTable", value: "Tinnitus Evaluation Table")]
    [GenerateLangText(key: "TinnitusTag_Audiometry", value: "Audiometry Other")]
    [GenerateLangText(key: "ShowOnlyDisplayName", value: "Show Only If content")]
    [GenerateLangText(key: "ShowOnlyDescription", value: "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class TinnitusEvalutionTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Source of the view model that serves as the element; each CreateElement call asks it for
        /// a new instance.
        /// </summary>
        private IObjectFactory<ITinnitusEvaluationTableViewModel> _factory;
        /// <summary>
        /// Type and version are the only values placed in the definition returned by
        /// GetElementDefinitions, so changing either changes the identity this element reports.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.TinnitusPresentation.ReportElementDefinition.TinnitusEvaluationTable";

        /// <summary>
        /// Looked up on every read, so each access goes through the resource lookup in Lang.
        /// </summary>
        public override string Tag => Lang.TinnitusTag_Audiometry();

        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => ELEMENT_VERSION;
        

        /// <summary>
        /// The Lang calls run before the body, so a missing resource throws
        /// InvalidOperationException here and no provider is created.
        /// </summary>
        public TinnitusEvalutionTableDefinitionProvider(IObjectFactory<ITinnitusEvaluationTableViewModel> factory,IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) 
            : base(Lang.TinnitusEvaluationTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
        }
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);

        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Ignores both arguments and always returns true, so nothing here ever stops an element
        /// from being created.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }


        /// <summary>
        /// Returns the same fixed key on every read, with no link to ElementType.
        /// </summary>
        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is this class's full name, so the resources must be embedded under
            /// that name in the same assembly; GetString(string) resolves against the current UI
            /// culture.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.TinnitusPresentation.ReportElementDefinition.TinnitusEvaluationTable.TinnitusEvalutionTableDefinitionProvider", typeof (TinnitusEvalutionTableDefinitionProvider).Assembly);
            public static string TinnitusEvaluationTable()
            {
                    string localized = _rm.GetString("TinnitusEvaluationTable");
                    if (localized == null)
                    {
                        throw new System.InvalidOperationException("Could not find string resource with key: TinnitusEvaluationTable");
                    }
                    return localized;
            }
            public static string TinnitusTag_Audiometry()
            {
                    string localized = _rm.GetString("TinnitusTag_Audiometry");
                    if (localized == null)
                    {
                        throw new System.InvalidOperationException("Could not find string resource with key: TinnitusTag_Audiometry");
                    }
                    return localized;
            }
            public static string ShowOnlyDisplayName()
            {
                    string localized = _rm.GetString("ShowOnlyDisplayName");
                    if (localized == null)
                    {
                        throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                    }
                    return localized;
            }
            public static string ShowOnlyDescription()
            {
                    string localized = _rm.GetString("ShowOnlyDescription");
                    if (localized == null)
                    {
                        throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                    }
                    return localized;
            }
        }
    }
}
