/*
 * Pairs a stored Record with the timestamp that identifies it and the timestamp of the audiogram
 * it references, if there is one. All three values are fixed at construction.
 */
using System;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class PmmDataContainer : NorsaVel.DataStorage.Interface.ISuppliedData<DateTime>
    {
        public PmmDataContainer(Record content, DateTime dataId, DateTime? referencedAudiogramDataId)
        {
            Content = content;
            DataId = dataId;
            ReferencedAudiogramDataId = referencedAudiogramDataId;
        }

        public Record Content { get; private set; }
        public DateTime DataId { get; private set; }
        /// <summary>
        /// Null when the record refers to no audiogram.
        /// </summary>
        public DateTime? ReferencedAudiogramDataId { get; private set; }
    }
}
