/*
 * Stores one DP curve: its list of DpPoint entries, overall result, meatal response, timestamp,
 * comment, norm name and the DpMeasurementSetup used. Through ICurve the setup is exposed only as
 * IMeasurementSetup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    /// <summary>
    /// DataContractSerializer needs these to accept a DpGramMeasurementSetup or
    /// DpIoMeasurementSetup in the DpMeasurementSetup-typed MeasurementSetup member.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DpGramMeasurementSetup))]
    [KnownType(typeof(DpIoMeasurementSetup))]
    public class DpCurve : ICurve
    {
        /// <summary>
        /// These initializers give objects built with new empty strings and an empty list.
        /// DataContractSerializer does not run them, so members missing from the data stay null.
        /// </summary>
        private string normName = string.Empty;
        private List<DpPoint> dpPoints = new List<DpPoint>();
        private MeatalResponse meatalResponse;
        private DateTime timestamp;
        private string comment = string.Empty;
        private DpMeasurementSetup measurementSetup;
        
        [DataMember]
        public string NormName
        {
            get { return normName; }
            set { normName = value; }
        }

        [DataMember]
        public MeasurementResult DpResult { get; set; }

        [DataMember]
        public List<DpPoint> DpPoints
        {
            get { return dpPoints; }
            set { dpPoints = value; }
        }

        [DataMember]
        public MeatalResponse MeatalResponse
        {
            get { return meatalResponse; }
            set { meatalResponse = value; }
        }

        [DataMember]
        public DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        [DataMember]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        IMeasurementSetup ICurve.MeasurementSetup
        {
            get { return MeasurementSetup; }
        }

        [DataMember]
        public DpMeasurementSetup MeasurementSetup
        {
            get
            {
                return measurementSetup;
            }
            set
            {
                measurementSetup = value;
            }
        }
    }
}
