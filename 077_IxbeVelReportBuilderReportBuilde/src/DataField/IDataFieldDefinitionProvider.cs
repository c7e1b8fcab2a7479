/*
 * Supplies data field definitions and a value object for them, plus the element type, version and
 * settings editors inherited from IReportElementSettingsProvider.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField
{
    public interface IDataFieldDefinitionProvider : ICompositionDependency, IReportElementSettingsProvider
    {
        IEnumerable<DataFieldDefinition> GetDefinitions();

        IDataFieldValue GetDataFieldValue();
    }
}
