/*
 * Holds measurement setup values shared by two setup kinds; TeMeasurementSetup adds stimulus
 * settings and acceptance criteria, and SeMeasurementSetup adds a measurement mode. Acceptance
 * criteria are kept for five bands from 1 kHz to 4 kHz and can be reached by named property, by
 * position 0 to 4, by TeSeBand value, or by enumeration. All classes are data contracts, so every
 * DataMember property takes part in serialization.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    /// <summary>
    /// Only members marked DataMember are serialized, so calibrationDate travels through the
    /// CalibrationDate property.
    /// </summary>
    [DataContract]
    public class TeSeMeasurementSetupCommon : IMeasurementSetup
    {
        private DateTime calibrationDate;

        [DataMember]
        public TeSeStimulusCorrection StimulusCorrection
        {
            get;
            set;
        }

        [DataMember]
        public int MaxLevelCorrection
        {
            get;
            set;
        }

        [DataMember]
        public double ArtifactRejectLevel
        {
            get;
            set;
        }

        [DataMember]
        public double StimulusLevel
        {
            get;
            set;
        }

        [DataMember]
        public int NoOfAcceptedSweeps
        {
            get;
            set;
        }

        [DataMember]
        public bool TimeoutEnabled
        {
            get;
            set;
        }

        [DataMember]
        public int Timeout
        {
            get;
            set;
        }

        [DataMember]
        public double SweepRate
        {
            get;
            set;
        }

        [DataMember]
        public int StimulusDuration
        {
            get;
            set;
        }

        /// <summary>
        /// DataContractSerializer does not run field initializers, so after deserialization title
        /// is null if the data lacks it; the same holds for acceptanceCriteria and the band fields.
        /// </summary>
        private string title = string.Empty;
        [DataMember]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        [DataMember]
        public int DeviceSerialNo
        {
            get;
            set;
        }

        [DataMember]
        public DateTime CalibrationDate
        {
            get { return calibrationDate; }
            set { calibrationDate = value; }
        }

        [DataMember]
        public double MeasurementRefreshRate
        {
            get;
            set;
        }
    }

    [DataContract]
    public class TeMeasurementSetup : TeSeMeasurementSetupCommon
    {
        [DataMember]
        public bool NonLinearStimulus
        {
            get;
            set;
        }

        [DataMember]
        public StimulusType StimulusType
        {
            get;
            set;
        }

        [DataMember]
        public int Frequency
        {
            get;
            set;
        }

        /// <summary>
        /// A new setup starts with five default band criteria: Selected false and zero thresholds.
        /// </summary>
        private TeSeAcceptanceCriteria acceptanceCriteria = new TeSeAcceptanceCriteria();
        [DataMember]
        public TeSeAcceptanceCriteria AcceptanceCriteria
        {
            get { return acceptanceCriteria; }
            set { acceptanceCriteria = value; }
        }
    }

    [DataContract]
    public class SeMeasurementSetup : TeSeMeasurementSetupCommon
    {
        [DataMember]
        public SpontaneousMeasurementMode MeasurementMode
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The named properties, both indexers and the enumerator all reach the same five objects, so a
    /// change made through one shows through the others.
    /// </summary>
    [DataContract]
    public class TeSeAcceptanceCriteria
    {
        private TeAcceptanceCriteriaPerBand band1000 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band1500 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band2000 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band3000 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band4000 = new TeAcceptanceCriteriaPerBand();

        [DataMember]
        public TeAcceptanceCriteriaPerBand Band1000
        {
            get
            {
                return band1000;
            }
            set { band1000 = value; }
        }

        [DataMember]
        public TeAcceptanceCriteriaPerBand Band1500
        {
            get
            {
                return band1500;
            }
            set { band1500 = value; }
        }

        [DataMember]
        public TeAcceptanceCriteriaPerBand Band2000
        {
            get
            {
                return band2000;
            }
            set { band2000 = value; }
        }

        [DataMember]
        public TeAcceptanceCriteriaPerBand Band3000
        {
            get
            {
                return band3000;
            }
            set { band3000 = value; }
        }

        [DataMember]
        public TeAcceptanceCriteriaPerBand Band4000
        {
            get
            {
                return band4000;
            }
            set { band4000 = value; }
        }

        [DataMember]
        public bool StopWhenAccepted
        { get; set; }

        /// <summary>
        /// Positions 0 to 4 map to the bands in rising frequency, and any other value throws
        /// IndexOutOfRangeException. Browsable(false) and XmlIgnore keep this indexer out of
        /// property grids and XML serialization.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public TeAcceptanceCriteriaPerBand this[int ix]
        {
            get
            {
                switch (ix)
                {
                    case 0: return Band1000;
                    case 1: return Band1500;
                    case 2: return Band2000;
                    case 3: return Band3000;
                    case 4: return Band4000;
                    default: throw new IndexOutOfRangeException("Only 0 .. 4 accepted");
                }
            }
        }

        /// <summary>
        /// Only the five frequency bands map; any other TeSeBand, such as Overall, throws
        /// IndexOutOfRangeException.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public TeAcceptanceCriteriaPerBand this[TeSeBand band]
        {
            get
            {
                switch (band)
                {
                    case TeSeBand.f1kHz: return Band1000;
                    case TeSeBand.f1_5kHz: return Band1500;
                    case TeSeBand.f2kHz: return Band2000;
                    case TeSeBand.f3kHz: return Band3000;
                    case TeSeBand.f4kHz: return Band4000;
                    default: throw new IndexOutOfRangeException("Only TeSeBand.f1kHz .. TeSeBand.f4kHz accepted");
                }
            }
        }

        /// <summary>
        /// Fixed at 5 to match the band properties; GetEnumerator loops up to this count, so adding
        /// a band means updating both this count and the position indexer.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get { return 5; }
        }

        #region IEnumerable Members

        /// <summary>
        /// The class declares no IEnumerable interface, but this public method still lets foreach
        /// walk it; items come back typed as object, in band order 1000 to 4000.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the thresholds for one band, MinimumCrossCorrelation and SNRatio, plus a Selected
    /// flag; all default to false or 0.
    /// </summary>
    [DataContract]
    public class TeAcceptanceCriteriaPerBand
    {
        [DataMember]
        public bool Selected
        {
            get;
            set;
        }

        [DataMember]
        public double MinimumCrossCorrelation
        {
            get;
            set;
        }

        [DataMember]
        public double SNRatio
        {
            get;
            set;
        }
    }
}
