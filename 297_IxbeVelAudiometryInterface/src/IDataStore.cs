/*
 * A store contract over AggregateId subtype T: GetDescriptors lists id and session-start pairs,
 * and Restore takes one model id.
 */
using System.Collections.Generic;


using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Audiometry.Interface
{
    public interface IDataStore<T> : Jalvetro.Framework.DI.Interface.Register.ICompositionDependency where T : AggregateId
    {
        IEnumerable<Descriptor<T>> GetDescriptors();
        void Restore(T modelId);
    }
}
