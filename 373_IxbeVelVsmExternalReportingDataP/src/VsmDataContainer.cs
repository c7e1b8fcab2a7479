/*
 * Holds one ear's recorded FFT data together with the date-time id of the action it came from and,
 * when one was referenced, the referenced audiogram action's date-time. Private setters leave
 * assignment to the constructor only.
 */
using NorsaVel.DataStorage.Interface;
using System;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    public class VsmDataContainer : ISuppliedData<DateTime>
    {
        public VsmDataContainer(RecordedFftDataOneEar content, DateTime dataId, DateTime? referencedAudiogramDataId)
        {
            Content = content;
            DataId = dataId;
            ReferencedAudiogramDataId = referencedAudiogramDataId;
        }

        public RecordedFftDataOneEar Content { get; private set; }
        public DateTime DataId { get; private set; }
        public DateTime? ReferencedAudiogramDataId { get; private set; }
    }
}
