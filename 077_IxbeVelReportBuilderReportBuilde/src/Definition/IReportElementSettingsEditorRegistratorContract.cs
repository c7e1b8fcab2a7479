/*
 * Code Contracts conditions for IReportElementSettingsEditorRegistrator: the element id must be
 * non-blank, and both registration overloads need a non-null editor definition.
 */
using System;
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition
{
    [ContractClassFor(typeof(IReportElementSettingsEditorRegistrator))]
    abstract class IReportElementSettingsEditorRegistratorContract : IReportElementSettingsEditorRegistrator
    {
        public string ElementDefinitionId
        {
            get
            {
                Contract.Ensures(!String.IsNullOrWhiteSpace(Contract.Result<string>()));
                return default(string);
            }
        }

        void IReportElementSettingsEditorRegistrator.RegisterSettingsEditor(IReportElementSettingsEditorDefinition editorDefinition)
        {
            Contract.Requires(editorDefinition != null);
        }
        
        void IReportElementSettingsEditorRegistrator.RegisterSettingsEditor ( 
            IReportElementSettingsEditorDefinition editorDefinition, int orderNumber )
        {
            Contract.Requires ( editorDefinition != null );
            // Order numbers start at zero; a negative value such as -1 breaks this precondition,
            // while 0 is allowed.
            Contract.Requires ( orderNumber >= 0 );
        }
    }
}
