/*
 * Looks up the tone audiogram whose descriptor key equals a given date, resolving the tone
 * repository lazily through ILazyResolve. It also relays storage resets of tone data as a
 * ReferencedAudiogramChangedEvent. The constructor subscribes for this, so the relay runs from the
 * moment the singleton is created.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    [RegisterType(typeof(IReferencedAudiogramSupplier))]
    public class ReferencedAudiogramSupplier : IReferencedAudiogramSupplier, IGlobalSingletonDependency
    {
        private readonly ILazyResolve _lazyResolve;
        private readonly IMessenger _messenger;

        private IToneRepository _toneRepository;
        /// <summary>
        /// Resolves the repository on first use and caches it for later calls.
        /// </summary>
        private IToneRepository ToneRepository
        {
            get
            {
                if(_toneRepository == null)
                {
                    _toneRepository = _lazyResolve.Resolve<IToneRepository>();
                    
                }
                return _toneRepository;
            }
        }
        

        public ReferencedAudiogramSupplier(IMessenger messenger, ILazyResolve lazyResolve)
        {
            _messenger = messenger;
		    _lazyResolve = lazyResolve;

            // Every StorageResetEvent for ToneId is forwarded as a parameterless
            // ReferencedAudiogramChangedEvent, so listeners know only that the tone data was
            // reset.
            _messenger.Register<StorageResetEvent<ToneId>>(this, AudiogramChanged);

        }

        private void AudiogramChanged(StorageResetEvent<ToneId> ev)
        {
            _messenger.Send(new ReferencedAudiogramChangedEvent());
        }


        /// <summary>
        /// Null comes back for a null date, a date with no descriptor, or a descriptor whose read
        /// model is null. Otherwise the result is that model's Audiogram.
        /// </summary>
        public Tone GetReferencedAudiogram(DateTime? audiogramDataId)
        {
            var modelId = GetReferencedModelId(audiogramDataId);

            if (modelId == null)
            {
                return null;
            }


            return ToneRepository.GetReadModel(modelId)?.Audiogram;
        }

        public ToneId GetReferencedModelId(DateTime? audiogramDataId)
        {
            if (audiogramDataId == null)
            {
                return null;
            }

            var audiogramGraphModel = audiogramDataId.Value;

            // Resolves the repository directly here instead of through the cached ToneRepository
            // property.
            var audiograms = _lazyResolve.Resolve<IToneRepository>().GetDescriptors();

            // Descriptors are keyed by the audiogram date and map to the tone model id. A null
            // descriptor map is treated like a missing key.
            if (audiograms != null && audiograms.ContainsKey(audiogramGraphModel))
            {
                return audiograms[audiogramGraphModel];
            }

            return null;
        }
    }
}
