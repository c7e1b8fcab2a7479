using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    /// <summary>
    /// A definition provider whose elements can span several report pages (367 MultiPageElementCoordinator asks for it).
    /// </summary>
    [ContractClass(typeof(IMultipageElementDefinitionProviderContract))]
    public interface IMultipageElementDefinitionProvider : IReportElementDefinitionProvider
    {
    }
}
