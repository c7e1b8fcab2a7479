/*
 * Carries no data; only its type argument T tells these events apart.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    public class TeSeStorageResetEvent<T> where T : AggregateId
    {
    }
}
