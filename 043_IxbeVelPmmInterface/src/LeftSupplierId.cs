namespace IxbeVel.Pmm.Interface
{
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// The Id of the Pmm LeftSupplier
    /// </summary>
    [DataContract]
    public class LeftSupplierId : AggregateId
    {
    }
}
