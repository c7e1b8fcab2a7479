/*
 * Collects the settings editors that settings providers register for a given element type. Each
 * query walks every provider, creates one registrator when it meets the first match, and lets each
 * matching provider add its editors to it. The registrator is passed back through the out
 * parameter together with the list. One method returns only the editor definitions, and the other
 * keeps each editor paired with its order number. Nothing is cached, so every call builds a fresh
 * registrator and runs the providers' registration again.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    [RegisterType(typeof(IReportElementSettingsEditorRepository))]
    public class ReportElementSettingsEditorRepository : IReportElementSettingsEditorRepository, IGlobalSingletonDependency
    {
        /// <summary>
        /// Kept as injected; only read by the two query methods.
        /// </summary>
        private readonly IReportElementSettingsProvider[] _reportElementSettingsProviders;

        public ReportElementSettingsEditorRepository(IReportElementSettingsProvider[] reportElementSettingsProviders)
        {
            _reportElementSettingsProviders = reportElementSettingsProviders;
        }

        public IList<IReportElementSettingsEditorDefinition> GetAllRegisteredSettingsEditors(string elementType, out IReportElementSettingsEditorRegistrator EditorRegistrator)
        {
            var registrator = (ReportElementSettingsEditorRegistrator)null;
            // Stays null when no provider matches, so callers can tell an unknown type from a
            // known type whose providers registered no editors, which yields a non-null
            // registrator and an empty list.
            EditorRegistrator = null;

            // Every matching provider registers into the same registrator, so when several
            // providers share an element type the editors of all of them are returned.
            foreach (var provider in _reportElementSettingsProviders)
            {
                if (provider.ElementType == elementType)
                {
                    // The match means provider.ElementType equals elementType, so the
                    // registrator's ElementDefinitionId is always the requested type.
                    registrator = registrator ?? new ReportElementSettingsEditorRegistrator(provider.ElementType);
                    provider.RegisterSettingsEditors(registrator);
                }
            }

            if (registrator == null)
            {
                return new List<IReportElementSettingsEditorDefinition>();
            }

            EditorRegistrator = registrator;
            // Registration order is kept; order numbers are dropped here, not used for sorting.
            return registrator.GetAllRegisteredSettingsEditors().Select(x=>x.SettingEditor).ToList();
        }

        public IList<IReportElementSettingsEditorOrderDefinition> GetAllRegisteredSettingsEditorsWithOrderNumber(string elementType, out IReportElementSettingsEditorRegistrator EditorRegistrator)
        {
            var registrator = (ReportElementSettingsEditorRegistrator)null;
            EditorRegistrator = null;

            foreach (var provider in _reportElementSettingsProviders)
            {
                if (provider.ElementType == elementType)
                {
                    // Same lazy creation as above: the first matching provider creates the
                    // registrator and later matches append to it.
                    registrator = registrator ?? new ReportElementSettingsEditorRegistrator(provider.ElementType);
                    provider.RegisterSettingsEditors(registrator);
                }
            }

            if (registrator == null)
            {
                return new List<IReportElementSettingsEditorOrderDefinition>();
            }

            EditorRegistrator = registrator;
            // Returns the registrator's own list, not a copy, so changes the caller makes also
            // show up through the registrator passed out.
            return registrator.GetAllRegisteredSettingsEditors();
        }

        //Метод регистрирует Вид, используемый для редактирования настроек, которые будет использоваться для редактирования элементов типа reportElementDefinitionId
        private class ReportElementSettingsEditorRegistrator : IReportElementSettingsEditorRegistrator
        {
            /// <summary>
            /// Entries are appended in call order and never removed.
            /// </summary>
            private readonly List<IReportElementSettingsEditorOrderDefinition> _editorDefinitions;

            public string ElementDefinitionId { get; private set; }

            public ReportElementSettingsEditorRegistrator(string elementDefinitionId)
            {
                ElementDefinitionId = elementDefinitionId;
                _editorDefinitions = new List<IReportElementSettingsEditorOrderDefinition>();
            }

            public IList<IReportElementSettingsEditorOrderDefinition> GetAllRegisteredSettingsEditors()
            {
                return _editorDefinitions;
            }

            //Регистрация вида для редактирования настроек
            public void RegisterSettingsEditor(IReportElementSettingsEditorDefinition editorDefinition)
            {
                // Editors registered without a number get int.MaxValue, which puts them after
                // every numbered editor when sorted ascending by OrderNumber.
                RegisterSettingsEditor(editorDefinition, int.MaxValue);
            }

            //Регистрация вида для редактирования настроек
            public void RegisterSettingsEditor(IReportElementSettingsEditorDefinition editorDefinition,int orderNumber)
            {
                _editorDefinitions.Add(new ReportElementSettingsEditorOrderDefinition(editorDefinition, orderNumber));
            }
        }
    }

    /// <summary>
    /// Pairs an editor definition with its order number; both properties are set only in the
    /// constructor.
    /// </summary>
    class ReportElementSettingsEditorOrderDefinition: IReportElementSettingsEditorOrderDefinition
    {
        public int OrderNumber { get; private set; }

        public IReportElementSettingsEditorDefinition SettingEditor { get; private set; }

        public ReportElementSettingsEditorOrderDefinition(IReportElementSettingsEditorDefinition settingEditor, int orderNumber)
        {
            SettingEditor = settingEditor;
            OrderNumber = orderNumber;
        }
    }
}
