/*
 * Registers the group element type. It builds GroupElementVM instances, each with its own box
 * format settings from the factory. It offers no definitions and no setting editors, and
 * PrepareCreateElement returns false.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class GroupElementDefinitionProvider : IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        public const string ELEMENT_TYPE = "JalvetroReportBuilder.ElementDefinitions.GroupElement";
        public const int ELEMENT_VERSION = 1;
        private readonly IObjectFactory<IBoxFormatSettings> _boxSettingsFactory;

        public int ElementVersion { get { return ELEMENT_VERSION; } }
        public string ElementType { get { return ELEMENT_TYPE; } }

        public GroupElementDefinitionProvider(IObjectFactory<IBoxFormatSettings> boxSettingsFactory)
        {
            _boxSettingsFactory = boxSettingsFactory;
        }

        /// <summary>
        /// Returns an empty list, unlike the flow area provider, which returns one definition.
        /// </summary>
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            return new List<ReportElementDefinition>();
        }

        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Returns false for every definition without touching the settings.
            return false;
        }

        /// <summary>
        /// Each element gets a new box settings instance, so groups do not share formatting state.
        /// </summary>
        public IReportElement CreateElement()
        {
            return new GroupElementVM(_boxSettingsFactory.CreateInstance());
        }

        /// <summary>
        /// No editors are registered for this element type.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }
    }
}
