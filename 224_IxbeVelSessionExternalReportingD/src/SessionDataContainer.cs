/*
 * An immutable holder for one session's Actors data, keyed by a date that serves as both its data
 * id and its measurement date.
 */
using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.MeasurementMetaData.Interface;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    public class SessionDataContainer : ISuppliedData<DateTime>
    {
        public SessionDataContainer( Actors content, DateTime dataId )
        {
            Content = content;
            DataId  = dataId;

            // Both properties share the date. The supplier replaces entries by DataId, and the
            // store reads the same value as the measurement date.
            DateOfMeasurement = dataId;
        }


        /// <summary>
        /// SessionParser reads the Client and user fields of this object to build the Session.
        /// </summary>
        public Actors Content { get; private set; }

        public DateTime DataId { get; private set; }
        public DateTime DateOfMeasurement { get; private set; }
    }
}
