/*
 * Extends the base measurement condition with speech fields: description, SNR, index, two extended
 * signal types and the speech measurement type. Each field defaults to a not-available or
 * undefined value. Two factory methods build a condition from a plain TMeasCond or a TWRSMeasCond:
 * they copy base data through Helper.CopyElements and then set the speech fields. Equality and
 * ordering rest on GetHashCode, which packs occlusion, output, measurement type and Index into one
 * integer; Equals also compares the two extended signal types.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_4XML;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    public class TSpeechMeasCond : TMeasCond, IEquatable<TSpeechMeasCond>, ICloneable
    {
        [XmlAttribute("CommonDescr"), DefaultValue("")]
        [ConstantString(0, CharSet.Auto)]
        public string Description { get; set; }


        /// <summary>
        /// These defaults match the DefaultValue attributes. Untouched values are therefore omitted
        /// from XML, and IsValid treats them as unset.
        /// </summary>
        private Int16 sNR = Helper.NaValShort;
        /// <summary>
        /// Получает или задает SNR
        /// </summary>
        [XmlAttribute, System.ComponentModel.DefaultValue(Helper.NaValShort)]
        public Int16 SNR
        {
            get { return sNR; }
            set { sNR = value; }
        }

        private short index = Helper.NaValShort;
        [XmlAttribute, DefaultValue(Helper.NaValShort)]
        public short Index
        {
            get { return index; }
            set { index = value; }
        }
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

        private SpeechMeasurementType speechMeasurementType = SpeechMeasurementType.High50;
        [XmlAttribute, DefaultValue(SpeechMeasurementType.High50)]
        public SpeechMeasurementType SpeechMeasurementType
        {
            get
            {
                return speechMeasurementType;
            }
            set
            {
                speechMeasurementType = value;
            }
        }

        /// <summary>
        /// The condition counts as holding data when the base does, or when any speech field
        /// differs from its initial default. For example, a condition with only SNR set is valid.
        /// </summary>
        internal override bool IsValid()
        {
            return base.IsValid() || !string.IsNullOrEmpty(Description) ||
                SNR != Helper.NaValShort || index != Helper.NaValShort ||
                SpeechMeasurementType != SpeechMeasurementType.High50 ||
                SignalType1Ext != TSignalType.Undefined || SignalType2Ext != TSignalType.Undefined;
        }
        public static TSpeechMeasCond FromTMeasCond(TMeasCond measCond)
        {
            TSpeechMeasCond res = new TSpeechMeasCond();
            Helper.CopyElements(res, measCond, typeof(TMeasCond));

            // A plain TMeasCond has no speech fields, so SNR, Index and Description are reset to
            // their unset values. The base signal types are written straight into the backing
            // fields of the extended ones.
            res.SNR = Helper.NaValShort;
            res.Index = Helper.NaValShort;
            res.Description = "";

            res.signalType1Ext = measCond.SignalType1;
            res.signalType2Ext = measCond.SignalType2;
            return res;
        }

        public static TSpeechMeasCond FromTWRSMeasCond(TWRSMeasCond measCond)
        {
            TSpeechMeasCond res = new TSpeechMeasCond();
            Helper.CopyElements(res, measCond, typeof(TMeasCond));
            // Unlike FromTMeasCond, this carries over the WRS condition's SNR, its index and its
            // CommonDescr text.
            res.SNR = measCond.SNR;
            res.Index = measCond.Index;
            res.Description = measCond.CommonDescr;

            res.signalType1Ext = measCond.SignalType1;
            res.signalType2Ext = measCond.SignalType2;
            return res;
        }

        public bool Equals(TSpeechMeasCond other)
        {
            if (other == null)
            {
                return false;
            }

            // Matching hash codes are not enough on their own. Conditions that differ only in
            // SignalType1Ext or SignalType2Ext, which the hash ignores, compare unequal here.
            return GetHashCode() == other.GetHashCode() && SignalType1Ext == other.SignalType1Ext && SignalType2Ext == other.SignalType2Ext;
        }

        public override int GetHashCode()
        {
            // cc ranges over 0 to 2; any condition other than the two occluded ones stays 0.
            int cc = 0;
            if (Condition1 == THICondition.UnAidedContralateralOccluded) cc = 1;
            if (Condition1 == THICondition.EarplugContralateralOccluded) cc = 2;

            int routing = 0;
            int transducer = 0;

            // Transducer: free field, insert phone, air conduction; routing: both, right, left.
            // Outputs not listed keep transducer 0 and routing 0, the same as both-channel free
            // field.
            switch (SignalOutput1)
            {
                case TSignalOutput.so_FFBin:
                    {
                        transducer = 0;
                        routing = 0;
                        break;
                    }
                case TSignalOutput.so_FFR:
                    {
                        transducer = 0;
                        routing = 1;
                        break;
                    }
                case TSignalOutput.so_FFL:
                    {
                        transducer = 0;
                        routing = 2;
                        break;
                    }
                case TSignalOutput.so_IPBin:
                    {
                        transducer = 1;
                        routing = 0;
                        break;
                    }
                case TSignalOutput.so_IPR:
                    {
                        transducer = 1;
                        routing = 1;
                        break;
                    }
                case TSignalOutput.so_IPL:
                    {
                        transducer = 1;
                        routing = 2;
                        break;
                    }
                case TSignalOutput.so_ACBin:
                    {
                        transducer = 2;
                        routing = 0;
                        break;
                    }
                case TSignalOutput.so_ACR:
                    {
                        transducer = 2;
                        routing = 1;
                        break;
                    }
                case TSignalOutput.so_ACL:
                    {
                        transducer = 2;
                        routing = 2;
                        break;
                    }
            }
            int sm = (int)speechMeasurementType;
            // When an SNR is set, Above50 moves up one step, so the same type with and without an
            // SNR yields different codes.
            if (speechMeasurementType == SpeechMeasurementType.Above50 && SNR != Helper.NaValShort)
                sm++;

            // Worked example: cc 1, so_IPR (transducer 1, routing 1), sm 2 and Index 7 give
            // ((1*3+1)*3+1) = 13, then 13*6+2 = 80, then 80*200+7 = 16007. The multipliers leave
            // room for sm values from 0 to 5 and Index values from 0 to 199.
            return (((cc * 3 + routing) * 3 + transducer) * 6 + sm) * 200 + Index;
        }

        public object Clone()
        {
            // A shallow copy is enough for the fields declared here, because they are value types
            // and a string.
            return MemberwiseClone();
        }
    }
}
