/*
 * Looks up application information by identifier; marked IGlobalSingletonDependency, with
 * ApplicationInformationRepositoryContract as its Code Contracts companion.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClass(typeof(ApplicationInformationRepositoryContract))]
    public interface IApplicationInformationRepository : IGlobalSingletonDependency
    {
        IApplicationInformation GetApplicationInformation(ApplicationInformationId id);
    }
}
