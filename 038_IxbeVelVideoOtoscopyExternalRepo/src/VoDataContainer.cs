/*
 * Wraps one VideoOtoscopyData record with the DateTime that identifies it, so the supplier can
 * pass it to the storage base as date-keyed supplied data.
 */
using NorsaVel.DataStorage.Interface;
using BriteMex.Plugin.Cam.Common;
using System;

namespace IxbeVel.VideoOtoscopy.ExternalReportingDataProvider
{
    /// <summary>
    /// Provides prepared data for consumption by VoDataStorageBase.
    /// </summary>
    public class VoDataContainer : ISuppliedData<DateTime>
    {
        public VoDataContainer(VideoOtoscopyData content, DateTime dataId)
        {
            Content = content;
            DataId = dataId;
        }

        #region ISuppliedData<DateTime> Members

        public VideoOtoscopyData Content { get; private set; }
        public DateTime DataId { get; private set; }

        #endregion
    }
}
