/*
 * Declares two dependency-registered services: one that turns a Solnotia action record into a
 * LoudnessScalingSession, and a storage data supplier, generic over an AggregateId type, that
 * lists loudness scaling actions.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ActionDeserializer.Interface
{
    public interface ILoudnessScalingActionDeserializer : IDependency
    {
        LoudnessScalingSession Deserialize(ISolnotiaActionData action);
    }    

    /// <summary>
    /// Registered as a global singleton, it adds GetLoudnessScalingActions to the inherited
    /// supplier members.
    /// </summary>
    public interface ISolnotiaLoudnessScalingActionSupplier<TModelId> : IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency where TModelId : AggregateId
    {
        IEnumerable<ISolnotiaActionData> GetLoudnessScalingActions();
    }
}
