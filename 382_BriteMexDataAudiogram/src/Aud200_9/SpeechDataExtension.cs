/*
 * Describes an extra speech measurement entry: a description, an index, an SNR, a reference to
 * another measurement by type and index, and two extended signal types. Identity rests only on the
 * reference pair. GetHashCode folds ReferenceType and ReferenceIndex into one number, and both
 * Equals and CompareTo are built on that number.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BS = NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    public class SpeechDataExtension : ICloneable, IComparable<SpeechDataExtension>, IEquatable<SpeechDataExtension>
    {
        [ConstantString(0, CharSet.Auto)]
        public string Description { get; set; }
        public Int16 Index { get; set; }

        /// <summary>
        /// SNR starts at Helper.NaValShort, which matches its DefaultValue attribute, so
        /// XmlSerializer leaves an untouched value out of the output.
        /// </summary>
        private Int16 snr = Helper.NaValShort;
        /// <summary>
        /// Получает или задает SNR
        /// </summary>
        [XmlAttribute, DefaultValue(Helper.NaValShort)]
        public Int16 SNR
        {
            get { return snr; }
            set { snr = value; }
        }
        public SpeechMeasurementType ReferenceType { get; set; }
        public int ReferenceIndex { get; set; }

        private TSignalType signalType1Ext = TSignalType.Undefined;
        [XmlAttribute, DefaultValue(TSignalType.Undefined)]
        public TSignalType SignalType1Ext
        {
            get { return signalType1Ext; }
            set { signalType1Ext = value; }
        }

        private TSignalType signalType2Ext = TSignalType.Undefined;
        [XmlAttribute, DefaultValue(TSignalType.Undefined)]
        public TSignalType SignalType2Ext
        {
            get { return signalType2Ext; }
            set { signalType2Ext = value; }
        }

        /// <summary>
        /// Every settable property is copied into a new instance, and all of them are value types
        /// or a string.
        /// </summary>
        public object Clone()
        {
            return new SpeechDataExtension()
            {
                Description = Description,
                Index = Index,
                SNR = SNR,
                ReferenceType = ReferenceType,
                ReferenceIndex = ReferenceIndex,
                SignalType1Ext = SignalType1Ext,
                SignalType2Ext = SignalType2Ext
            };
        }

        /// <summary>
        /// Orders by the difference of the two reference codes. For example, 2005 against 2003
        /// gives 2, so this entry sorts after the other. other must not be null.
        /// </summary>
        public int CompareTo(SpeechDataExtension other)
        {
            return GetHashCode() - other.GetHashCode();
        }


        /// <summary>
        /// Description, Index, SNR and the signal types play no part here; only ReferenceType and
        /// ReferenceIndex decide equality.
        /// </summary>
        public bool Equals(SpeechDataExtension other)
        {
            return other != null && GetHashCode() == other.GetHashCode();
        }

        /// <summary>
        /// With ReferenceType at enum value 2 and ReferenceIndex 5, the code is 2*1000+5 = 2005.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)ReferenceType * 1000 + ReferenceIndex;
        }
    }
}
