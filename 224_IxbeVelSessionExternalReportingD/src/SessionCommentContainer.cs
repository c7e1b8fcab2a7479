/*
 * An immutable holder for one session comment's text, keyed by a date that serves as both its data
 * id and its measurement date.
 */
using System;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    public class SessionCommentContainer : ISuppliedData<DateTime>
    {
        public SessionCommentContainer( string comment, DateTime dataId )
        {
            Content = comment;
            DataId  = dataId;

            // The same date fills both properties, so the supplier's lookup by DataId and the
            // store's measurement date always agree.
            DateOfMeasurement = dataId;
        }


        public string Content { get; private set; }

        public DateTime DataId { get; private set; }
        public DateTime DateOfMeasurement { get; private set; }
    }
}
