/*
 * Defines a controller contract, generic over an aggregate identifier type, that exposes a
 * controller Guid and the current speech mapping test data, plus an abstract class that implements
 * it with default values.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingPresentation.Interface
{
    public interface ICurrentSpeechMappingController<T> : ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }
        SpeechMappingTest CurrentSpeechMappingData { get; }
    }

    /// <summary>
    /// Both getters return defaults, default(Guid) and null, so this class yields no real mapping
    /// data.
    /// </summary>
    abstract class ICurrentSpeechMappingControllerContract<T> : ICurrentSpeechMappingController<T> where T : AggregateId
    {
        public System.Guid ControllerId
        {
            get { return default(System.Guid); }
        }

        public IxbeVel.Pmm.SpeechMappingModel.Interface.SpeechMappingTest CurrentSpeechMappingData
        {
            get { return null; }
        }
    }
}
