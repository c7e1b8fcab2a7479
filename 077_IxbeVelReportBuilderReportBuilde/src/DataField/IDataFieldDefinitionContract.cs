/*
 * Declares Code Contracts conditions for IDataFieldDefinitionProvider: GetDefinitions and
 * GetDataFieldValue must return non-null results, ElementType must be non-blank, ElementVersion
 * must be positive, and RegisterSettingsEditors needs a non-null registrator. The method bodies
 * only have to compile; the Contract calls carry the rules.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField
{
    [ContractClassFor(typeof(IDataFieldDefinitionProvider))]
    abstract class IDataFieldDefinitionContract : IDataFieldDefinitionProvider
    {
        IEnumerable<DataFieldDefinition> IDataFieldDefinitionProvider.GetDefinitions()
        {
            Contract.Ensures(Contract.Result<IEnumerable<DataFieldDefinition>>() != null);

            // The default value returned here only satisfies the compiler; Code Contracts reads
            // the Ensures call above it.
            return default(IEnumerable<DataFieldDefinition>);
        }

        IDataFieldValue IDataFieldDefinitionProvider.GetDataFieldValue()
        {
            Contract.Ensures(Contract.Result<IDataFieldValue>() != null);

            return default(IDataFieldValue);
        }

        public string ElementType
        {
            get
            {
                Contract.Ensures(!string.IsNullOrWhiteSpace(Contract.Result<string>()));
                return default(string);
            }
        }

        public int ElementVersion
        {
            get
            {
                // Zero and negative versions are ruled out, so 1 is the lowest version an element
                // can declare.
                Contract.Ensures(Contract.Result<int>() > 0);
                return default(int);
            }
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            Contract.Requires(editorDefinitionRegistrator != null);
        }
    }
}
