/*
 * Code Contracts companion for IApplicationInformationRepository, excluded from coverage; its
 * explicit implementation states no conditions and returns null so it compiles.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof (IApplicationInformationRepository))]
    internal abstract class ApplicationInformationRepositoryContract : IApplicationInformationRepository
    {
        IApplicationInformation IApplicationInformationRepository.GetApplicationInformation(ApplicationInformationId id)
        {
            return null;
        }
    }
}
