/*
 * Describes one transducer as a set of properties that the constructor fills once; Type is the
 * only one with a public setter. Three integer arguments become enums through the ToNorm,
 * ToBasicAudiometerType and ToSpeakerAngle extension methods, and CouplerTypeString maps the
 * numeric coupler type to a label. Every property except SpeakerAngle carries XmlIgnore, so
 * XmlSerializer skips them.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public class TransducerInfo
    {
        public TransducerInfo(
            TTransType type, 
            String customName,
            String name, 
            TransducerStatus status, 
            int minFreq, 
            int maxFreq, 
            DateTime calibrationDate,
            bool externalAmplified,
            String serialNumber,
            String calibratedBy,
            int couplerType,
            int ffeqFilter,
            int norm,
            int speakerAngle)
        {
            this.Type = type;
            this.CustomName = customName;
            this.Name = name;
            this.Status = status;
            this.MinFreq = minFreq;
            this.MaxFreq = maxFreq;
            this.CalibrationDate = calibrationDate;
            this.ExternalAmplified = externalAmplified;
            this.SerialNumber = serialNumber;
            this.CalibratedBy = calibratedBy;
            this.CouplerType = couplerType;
            // norm, ffeqFilter and speakerAngle are not stored as given: each int goes through an
            // extension method, and ffeqFilter is what becomes BasicAudiometerType, with no
            // property keeping the raw int.
            this.Norm = norm.ToNorm();
            this.BasicAudiometerType = ffeqFilter.ToBasicAudiometerType();
            this.SpeakerAngle = speakerAngle.ToSpeakerAngle();
        }

        /// <summary>
        /// The one property with a public setter, so it can change after construction.
        /// </summary>
        [XmlIgnore]
        public TTransType Type
        {
            get;
            set;
        }

        [XmlIgnore]
        public String CustomName
        {
            get;
            private set;
        }

        [XmlIgnore]
        public String Name
        {
            get;
            private set;
        }

        [XmlIgnore]
        public TransducerStatus Status
        {
            get;
            private set;
        }

        /// <summary>
        /// Lower-case alias that returns Status; the Obsolete attribute makes the compiler warn at
        /// each use.
        /// </summary>
        [XmlIgnore, Obsolete("Use Status instead")]
        public TransducerStatus status
        {
            get { return this.Status; }
        }

        [XmlIgnore]
        public int MinFreq
        {
            get;
            private set;
        }

        [XmlIgnore]
        public int MaxFreq
        {
            get;
            private set;
        }

        [XmlIgnore]
        public DateTime CalibrationDate
        {
            get;
            private set;
        }

        [XmlIgnore]
        public bool ExternalAmplified
        {
            get;
            private set;
        }

        /// <summary>
        /// Lower-case alias that returns ExternalAmplified, also marked Obsolete.
        /// </summary>
        [XmlIgnore, Obsolete("Use ExternalAmplified instead")]
        public bool externalAmplified
        { 
            get { return ExternalAmplified; } 
        }

        [XmlIgnore]
        public String SerialNumber
        {
            get;
            private set;
        }

        [XmlIgnore]
        public String CalibratedBy
        {
            get;
            private set;
        }

        [XmlIgnore]
        public int CouplerType
        {
            get;
            private set;
        }

        [XmlIgnore]
        public String CouplerTypeString
        {
            get
            {
                // Unknown codes, negative ones included, give na instead of throwing: CouplerType
                // 2 yields HA-2 2cc, and 7 yields na.
                switch (CouplerType)
                {
                    case 0:
                        return "303 6cc";
                    case 1:
                        return "IEC 318";
                    case 2:
                        return "HA-2 2cc";
                    case 3:
                        return "711 OES";
                    default:
                        return "na";
                }
            }
        }

        [XmlIgnore]
        public RetSplStandard Norm
        {
            get;
            private set;
        }

        [XmlIgnore]
        public BasicAudiometerType BasicAudiometerType
        {
            get;
            private set;
        }

        /// <summary>
        /// The only property here without XmlIgnore; its private setter means only the constructor
        /// assigns it.
        /// </summary>
        public SpeakerAngle SpeakerAngle
        {
            get;
            private set;
        }
    }
}
